// Stand-in for the Unity engine's Social API over a local user who signs in on this machine. Sign-in
// answers on the next frame, as the service answers later; progress and scores are kept, and the
// Show...UI calls print what is kept. Only a test may make sign-in fail.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = progress;
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores[board] = score;
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("[social] achievements: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%")));
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[social] leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
        }

        internal static void Reset()
        {
            localUser.authenticated = false;
            localUser.refusesSignIn = false;
            achievements.Clear();
            scores.Clear();
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        /// <summary>Test switch: the next sign-ins fail.</summary>
        public bool refusesSignIn;

        public bool authenticated { get; internal set; }

        public string userName => Environment.UserName;

        public void Authenticate(Action<bool> callback)
        {
            int frame = Time.frameCount;
            Host.EachFrame(() =>
            {
                if (Time.frameCount == frame)
                {
                    return true;
                }

                authenticated = !refusesSignIn;
                Debug.Log(authenticated ? "[social] signed in as " + userName : "[social] sign-in failed");
                callback(authenticated);
                return false;
            });
        }
    }
}
