/*
 * Checks a first launch and a relaunch: Loading moves on to Gameplay and saves the defaults, and
 * after Host.Reset the saved level and sound settings come back from PlayerPrefs.
 */
using System.Linq;
using TalviZa.JumpyVoxel;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchSavesTheDefaultsOnceAndGoesToGameplay()
    {
        Launch();

        GameData data = Singleton<GameData>.Instance;
        Assert.Equal("Gameplay", Host.ActiveScene);
        Assert.Equal((1, 1, 1, 1, 1), (data.FirstOpen, data.SFXEnabled, data.BGSEnabled, data.CurrentLevel, data.CurrentLevelThemeCount));
        Assert.Equal((LevelTheme.City, 0, "JumpyMax", 2), (data.CurrentTheme, data.SelectedHero, data.SelectedHeroResource, data.SelectedJump));
        Assert.Equal(1, PlayerPrefs.GetInt("Character0"));

        data.CurrentLevel = 3;
        data.SFXEnabled = 0;
        Host.Reset();
        Launch();

        Assert.Equal(3, Singleton<GameData>.Instance.CurrentLevel);
        AudioSource[] channels = Find<AudioManager>().GetComponents<AudioSource>();
        // SFXEnabled 0 mutes only the first AudioSource; the second stays on.
        Assert.Equal(new[] { true, false }, channels.Select(c => c.mute));
    }
}
