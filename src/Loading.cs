/*
 * Runs once at startup as a coroutine: caps the frame rate, resets the ad death counter, seeds
 * saved defaults on first launch and applies the stored mute flags. After two short waits it
 * initialises the ad and purchase managers, grants ad consent, authenticates, and loads the
 * Gameplay scene through TransitionScene.
 */
using System.Collections;
using System.Collections.Generic;
using Heyzap;
using TalviZa.JumpyVoxel;
using UnityEngine;

public class Loading : MonoBehaviour
{
    private IEnumerator Start()
    {
        Application.targetFrameRate = 60;

        Singleton<GameData>.Instance.deathCountToAd = 0;

        // First-launch defaults run once, because FirstOpen is set to 1 at the end of the block,
        // so later launches keep the player's saved choices.
        if (Singleton<GameData>.Instance.FirstOpen == 0)
        {
            Singleton<GameData>.Instance.SFXEnabled = 1;
            Singleton<GameData>.Instance.BGSEnabled = 1;

            Singleton<GameData>.Instance.CurrentTheme = LevelTheme.City;
            Singleton<GameData>.Instance.CurrentLevel = 1;
            Singleton<GameData>.Instance.CurrentLevelThemeCount = 1;
            
            Singleton<GameData>.Instance.SelectedHero = 0;
            Singleton<GameData>.Instance.SelectedHeroResource = "JumpyMax";
            Singleton<GameData>.Instance.UnlockCharacter(0);
            
            Singleton<GameData>.Instance.SelectedJump = 2;
            
            Singleton<GameData>.Instance.FirstOpen = 1;
        }


        if (Singleton<GameData>.Instance.SFXEnabled == 0)
        {
            AudioManager.MuteSFX();
        }

        if (Singleton<GameData>.Instance.BGSEnabled == 0)
        {
            AudioManager.MuteBGS();
        }


        yield return new WaitForSeconds(0.1f);

        InitPlugins();

        HeyzapAds.SetGdprConsent(true);

        // Needs a StartGoogleServices component in this scene, since FindObjectOfType returns null
        // when there is none.
        FindObjectOfType<StartGoogleServices>().Autenticate();

        yield return new WaitForSeconds(0.1f);
        LoadScene();
    }

    private void InitPlugins()
    {
        AdsManager.Init();
        IAPManager.Init();
    }

    private void LoadScene()
    {
        Singleton<TransitionScene>.Instance.LoadSceneWithTransition("Gameplay");
    }
}
