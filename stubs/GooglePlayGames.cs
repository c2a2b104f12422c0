// Stand-in for the Google Play Games plug-in over the engine's local user (Social.cs): sign-out,
// incremental achievement steps kept, and the achievement and leaderboard screens printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void SignOut()
        {
            Social.localUser.authenticated = false;
        }

        public void IncrementAchievement(string achievementID, int stepsToIncrement, Action<bool> callback)
        {
            steps.TryGetValue(achievementID, out int done);
            steps[achievementID] = done + stepsToIncrement;
            callback(true);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[play games] achievement steps: " + string.Join(", ", steps.Select(s => s.Key + " " + s.Value)));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("[play games] leaderboards of " + Social.localUser.userName);
        }
    }
}
