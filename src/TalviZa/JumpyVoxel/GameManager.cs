using System;
using UnityEngine;
using UnityEngine.UI;

namespace TalviZa.JumpyVoxel
{
    /// <summary>
    /// Runs a game on the gameplay screen: switching the screen on starts it and enables the hero.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static bool touchingPlatform;
        public static Platform lastPlatformHit;
        public static int finalScore;
        public static Action onPlayerRevived;

        public JumpyHero hero;
        public Text scoreText;

        private void OnEnable()
        {
            finalScore = 0;
            scoreText.text = finalScore.ToString();

            hero.enabled = true;
        }
    }
}
