/*
 * Public handlers that forward to game services, in-app purchases or a save reset.
 */
using UnityEngine;

public class BasicSetup : MonoBehaviour 
{

    public void ResetSave()
    {
        // Wipes every PlayerPrefs key before quitting, so the next launch starts with no saved
        // data.
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }

    public void ShowLeaderboard()
    {
        GameServices.ShowLeaderboardsUI();
    }

    public void ShowAchivements()
    {
        GameServices.ShowAchievementsUI();
    }

    public void InitIAP()
    {
        IAPManager.Init();
    }

    public void InitGPS()
    {
        GameServices.SingIn();
        GameServices.OnSignInFailed += FailedGPS;
    }

    public void FailedGPS()
    {
        Debug.LogError("FAILED TO LOGIN GPS");
    }
}
