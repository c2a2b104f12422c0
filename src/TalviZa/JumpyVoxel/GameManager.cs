using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalviZa.JumpyVoxel
{
    /// <summary>
    /// Runs a game on the gameplay screen: switching the screen on starts it and enables the hero,
    /// and this answers the hero's score, victory and death and the revive.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static bool touchingPlatform;
        public static Platform lastPlatformHit;
        public static int finalScore;
        public static Action onPlayerRevived;

        public JumpyHero hero;
        public Text scoreText;
        public GameObject gameOverPanel;
        public GameObject victoryScreen;

        private void OnEnable()
        {
            finalScore = 0;
            scoreText.text = finalScore.ToString();

            hero.onScore = Score;
            hero.onVictory = Victory;
            hero.onDeath = Death;
            onPlayerRevived += Revive;

            hero.enabled = true;
        }

        private void OnDisable()
        {
            onPlayerRevived -= Revive;
        }

        private void Score()
        {
            finalScore++;
            Singleton<GameData>.Instance.JumpAmount++;
            scoreText.text = finalScore.ToString();
        }

        private void Victory()
        {
            Singleton<GameData>.Instance.CurrentLevel++;
            victoryScreen.SetActive(true);
        }

        /// <summary>
        /// Stopping input also stops the hero's fall check, so one death is counted once.
        /// </summary>
        private void Death()
        {
            hero.enabled = false;
            Singleton<GameData>.Instance.deathCountToAd++;
            gameOverPanel.SetActive(true);
        }

        private void Revive()
        {
            gameOverPanel.SetActive(false);
            hero.enabled = true;
        }

        public void BackToMenu()
        {
            Singleton<TransitionScene>.Instance.LoadSceneWithTransition(SceneManager.GetActiveScene().name);
        }
    }
}
