/*
 * Runs the main menu. On enable it refreshes the level and jump texts, shows the bottom banner
 * unless ads are removed, and plays an interstitial once enough deaths have built up. Start waits
 * briefly, applies a bought remove-ads purchase and plays the menu song; after a victory it goes
 * straight into gameplay.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

namespace TalviZa.JumpyVoxel
{
    using UnityEngine;

    public class MainMenuScreen : MonoBehaviour
    {
        public GameObject gameplayScreen;
        public GameObject heroPurchaseScreen;
        public GameObject gameConfiguration;
        public PlatformManager platformManager;

        public GameLevel[] levels;
        public Text levelText;
        public Text nextCharacterText;
        public Text coinCounter;
        public GameObject removeAdsButton;

        public AudioClip menuSong;

        private IEnumerator Start()
        {
            yield return new WaitForSeconds(.1f);
            if (Singleton<IAPManager>.Instance.GetNumberBought("iap_removead"))
            {
                DisableAds();
            }

            AudioManager.PlayBGS(menuSong);

            if (Singleton<GameData>.Instance.isLastMatchVictory)
            {
                // The flag is cleared before StartGame, so only the match right after a win skips
                // the menu.
                Singleton<GameData>.Instance.isLastMatchVictory = false;
                StartGame();
            }
        }

        public void OnEnable()
        {
            SetupTexts();

            if (!Singleton<GameData>.Instance.AdRemoved)
            {
                Singleton<AdsManager>.Instance.ShowBannerBottom();
            }
            else
            {
                removeAdsButton.SetActive(false);
            }

            CheckAndPlayDeathVideo();
        }

        public void StartGame()
        {
            gameplayScreen.SetActive(true);

            gameObject.SetActive(false);
        }

        public void OpenConfig()
        {
            gameConfiguration.SetActive(true);
        }

        public void OpenHeroPurchase()
        {
            heroPurchaseScreen.SetActive(true);
        }

        public void SetupTexts()
        {
            levelText.text = "Level " + Singleton<GameData>.Instance.CurrentLevel.ToString();
            // Counts down to 100 jumps: a JumpAmount of 30 shows 70 Jumps Left.
            nextCharacterText.text = (100 - Singleton<GameData>.Instance.JumpAmount) + " Jumps Left";
        }

        public void DisableAds()
        {
            Singleton<GameData>.Instance.RemoveAd();
            AdsManager.HideBanner();
        }

        public void CheckAndPlayDeathVideo()
        {
            // Fires from the fourth death on, and the counter resets to 0 whether or not an ad is
            // shown.
            if (Singleton<GameData>.Instance.deathCountToAd > 3)
            {
                if (!Singleton<GameData>.Instance.AdRemoved)
                {
                    AdsManager.ShowInterstitial(AdEnded);
                }

                Singleton<GameData>.Instance.deathCountToAd = 0;
            }
        }

        private void AdEnded()
        {
        }

        private void Update()
        {
            // The counter is rewritten every frame, so coin changes appear without an explicit
            // refresh.
            coinCounter.text = Singleton<GameData>.Instance.GetCoin().ToString();
        }
    }

    /// <summary>
    /// A plain data pair of a resource name and a display name.
    /// </summary>
    public class GameLevel
    {
        public string resourceName;
        public string levelDisplayName;
    }
}
