/*
 * Static helpers over Unity's Social API and Google Play Games. Sign-in reports its outcome
 * through the OnSingIn or OnSignInFailed delegates, and sign-out raises OnSingOut. Achievement and
 * leaderboard calls discard their results, except for the score report, which only logs its
 * result.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class GameServices
{
    static Action<bool> singInCompleted;
    static Action<bool> logOutCompleted;
    static Action<bool> achievementUpdated;
    static Action<bool> scoreUpdated;
    public static Action OnSingIn;
    public static Action OnSingOut;
    public static Action OnSignInFailed;
    #region SING IN
    public static void SingIn()
    {
        // Authentication is asynchronous and the delegates are read when the result arrives. A
        // handler added right after SingIn is called still runs.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success) OnSingIn?.Invoke();
            else OnSignInFailed?.Invoke();
        });
    }

    public static void SingOut()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        OnSingOut?.Invoke();
    }
    #endregion

    #region ACHIEVEMENTS

    public static void UnlockAchievement(string id)
    {
        // A progress value of 100 reports the achievement as fully unlocked. The result is
        // ignored.
        Social.ReportProgress(id, 100, (bool success) =>
        {
        });
    }

    public static void IncrementAchievement(string id, int stepsToIncrement)
    {
        // Adds stepsToIncrement to an incremental achievement. Failure is not reported.
        GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(id, stepsToIncrement, (bool success) =>
        {
        });
    }


    public static void ShowAchievementsUI()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
        Social.ShowAchievementsUI();
    }

    #endregion

    #region LEADERBOARDS

    public static void AddScoreToLeaderboard(string leaderboardId, int score)
    {
        // When no user is signed in, the score is dropped without any log.
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardId, (bool success) =>
            {

                if (success) Debug.Log("Update Score Success");
                else Debug.Log("Update Score Fail");
            });
        }
    }

    public static void ShowLeaderboardsUI()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
        Social.ShowLeaderboardUI();
    }

    #endregion
}
