/*
 * Every property reads or writes PlayerPrefs on each access, with no cached copy, so a key that
 * was never set reads as 0 or an empty string. Only deathCountToAd, isLastMatchVictory and
 * onHeroChanged live in memory, and they are lost with the object.
 */
using System;
using UnityEngine;

/// <summary>
/// The saved game, kept in PlayerPrefs under the property names, and the counters that last one
/// session.
/// </summary>
public class GameData : Singleton<GameData>
{
    public int deathCountToAd;
    public bool isLastMatchVictory;
    public Action<string, PlayerJumpType> onHeroChanged;

    public int FirstOpen
    {
        get => PlayerPrefs.GetInt("FirstOpen");
        set => PlayerPrefs.SetInt("FirstOpen", value);
    }

    public int SFXEnabled
    {
        get => PlayerPrefs.GetInt("SFXEnabled");
        set => PlayerPrefs.SetInt("SFXEnabled", value);
    }

    public int BGSEnabled
    {
        get => PlayerPrefs.GetInt("BGSEnabled");
        set => PlayerPrefs.SetInt("BGSEnabled", value);
    }

    public LevelTheme CurrentTheme
    {
        get => (LevelTheme)PlayerPrefs.GetInt("CurrentTheme");
        set => PlayerPrefs.SetInt("CurrentTheme", (int)value);
    }

    public int CurrentLevel
    {
        get => PlayerPrefs.GetInt("CurrentLevel");
        set => PlayerPrefs.SetInt("CurrentLevel", value);
    }

    public int CurrentLevelThemeCount
    {
        get => PlayerPrefs.GetInt("CurrentLevelThemeCount");
        set => PlayerPrefs.SetInt("CurrentLevelThemeCount", value);
    }

    public int SelectedHero
    {
        get => PlayerPrefs.GetInt("SelectedHero");
        set => PlayerPrefs.SetInt("SelectedHero", value);
    }

    /// <summary>
    /// The hero's name in the "Characters" meshes; a change sets up the hero again.
    /// </summary>
    public string SelectedHeroResource
    {
        get => PlayerPrefs.GetString("SelectedHeroResource");
        set
        {
            // The new name is compared with the stored one before writing, so setting the same
            // name again does not call onHeroChanged. SelectedJump is read at that moment, so set
            // it first if the new hero should get the new pose.
            bool changed = value != SelectedHeroResource;
            PlayerPrefs.SetString("SelectedHeroResource", value);

            if (changed)
            {
                onHeroChanged?.Invoke(value, (PlayerJumpType)SelectedJump);
            }
        }
    }

    public int SelectedJump
    {
        get => PlayerPrefs.GetInt("SelectedJump");
        set => PlayerPrefs.SetInt("SelectedJump", value);
    }

    public int JumpAmount
    {
        get => PlayerPrefs.GetInt("JumpAmount");
        set => PlayerPrefs.SetInt("JumpAmount", value);
    }

    /// <summary>
    /// True only when the stored value is exactly 1, which is what RemoveAd writes.
    /// </summary>
    public bool AdRemoved => PlayerPrefs.GetInt("AdRemoved") == 1;

    public void RemoveAd()
    {
        PlayerPrefs.SetInt("AdRemoved", 1);
    }

    public int GetCoin()
    {
        return PlayerPrefs.GetInt("Coins");
    }

    public void AddCoins(int amount)
    {
        // Reads the count, adds and writes it back; a negative amount lowers the stored count.
        PlayerPrefs.SetInt("Coins", GetCoin() + amount);
    }

    public void UnlockCharacter(int id)
    {
        // Each hero has its own key set to 1, for example Character3 for id 3.
        PlayerPrefs.SetInt("Character" + id, 1);
    }
}
