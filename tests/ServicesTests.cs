/*
 * Checks the ad, purchase and sign-in wrappers against the stubbed services. These are AdsManager
 * callbacks and banner positions, IAPManager prices, restore and purchases through the
 * UnityPurchasing stub, GameServices scores and achievements around sign-out, and the settings
 * screen's sign-in and save-reset buttons. Stub switches such as viewerSkips, approvesPurchases
 * and refusesSignIn are static, and each test that needs one sets it.
 */
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests : GameTest
{
    [Fact]
    public void AdsCallBackWhenTheyEndAndBannersShowWhereAsked()
    {
        Launch();
        int viewed = 0, rewarded = 0, interrupted = 0;
        AdsManager.ShowInterstitial(() => viewed++);
        AdsManager.WatchRewardedVideo(() => rewarded++, () => interrupted++);
        // viewerSkips makes the second rewarded video end unfinished, so each of the three
        // counters ends at 1.
        HZIncentivizedAd.viewerSkips = true;
        AdsManager.WatchRewardedVideo(() => rewarded++, () => interrupted++);
        Assert.Equal((1, 1, 1), (viewed, rewarded, interrupted));

        Assert.Equal("bottom", HZBannerAd.shownPosition);
        Singleton<AdsManager>.Instance.ShowBannerTop();
        Assert.Equal("top", HZBannerAd.shownPosition);
        AdsManager.HideBanner();
        Assert.Null(HZBannerAd.shownPosition);
    }

    [Fact]
    public void APurchaseIsRefusedUnlessTheStoreApprovesThenAdsAreRemoved()
    {
        IAPManager iap = Singleton<IAPManager>.Instance;
        // Before Launch the store is not initialised, and the price reads as a dash.
        Assert.Equal("-", iap.GetLocalizedPrice("iap_removead"));
        Launch();
        // $1.99 comes from the catalog file through the stub, and an ID that was never configured
        // also gives a dash.
        Assert.Equal(("$1.99", "-"), (iap.GetLocalizedPrice("iap_removead"), iap.GetLocalizedPrice("iap_unknown")));
        bool? restored = null;
        iap.onRestoreResult = result => restored = result;
        iap.RestorePurchases();
        // The restore callback has already run with false when RestorePurchases returns.
        Assert.False(restored);

        // approvesPurchases is still false here, so the stub declines the purchase and no receipt
        // is made.
        Assert.Contains("OnPurchaseFailed", Log(() => IAPManager.Purchase("iap_removead")));
        Assert.False(iap.GetNumberBought("iap_removead"));

        bool? purchased = null;
        iap.onInAppPuchased = result => purchased = result;
        UnityPurchasing.approvesPurchases = true;
        IAPManager.Purchase("iap_removead");
        // Once purchases are approved, the stub stores a receipt and calls ProcessPurchase, and
        // the callback has reported true before Purchase returns.
        Assert.True(purchased);

        Host.LoadScene("Gameplay");
        Host.Play(0.2f);
        Assert.True(Singleton<GameData>.Instance.AdRemoved);
        Assert.Null(HZBannerAd.shownPosition);
        Host.LoadScene("Gameplay");
        // A second load, with no Play, already hides the remove-ads button.
        Assert.False(Find<TalviZa.JumpyVoxel.MainMenuScreen>().removeAdsButton.activeSelf);
    }

    [Fact]
    public void ScoresAndAchievementsAreKeptOnlyWhileSignedIn()
    {
        Launch();
        Assert.True(Social.localUser.authenticated);
        GameServices.UnlockAchievement("first_jump");
        GameServices.IncrementAchievement("hundred_jumps", 2);
        GameServices.AddScoreToLeaderboard("best", 7);
        GameServices.SingOut();
        // The score sent after SingOut is dropped, so only 7 appears in the board output.
        GameServices.AddScoreToLeaderboard("best", 9);

        string shown = Log(() =>
        {
            GameServices.ShowAchievementsUI();
            GameServices.ShowLeaderboardsUI();
        });
        // The unlocked achievement shows as 100% and the incremented one as its count of 2.
        Assert.Contains("first_jump 100%", shown);
        Assert.Contains("hundred_jumps 2", shown);
        Assert.Contains("best 7", shown);
        Assert.DoesNotContain("best 9", shown);
    }

    [Fact]
    public void AFailedSignInReachesTheSettingsLog()
    {
        Launch();
        int signIns = 0;
        GameServices.OnSingIn = () => signIns++;
        Social.localUser.refusesSignIn = true;
        Find<TalviZa.JumpyVoxel.MainMenuScreen>().OpenConfig();

        string log = Log(() =>
        {
            Find<BasicSetup>().InitGPS();
            Host.Play(0.1f);
        });

        Assert.Contains("FAILED TO LOGIN GPS", log);
        // The sign-in callback never runs, and the user stays signed out.
        Assert.Equal(0, signIns);
        Assert.False(Social.localUser.authenticated);
    }

    [Fact]
    public void ResetSaveDeletesTheSaveAndQuits()
    {
        Launch();
        Singleton<GameData>.Instance.AddCoins(3);
        Find<TalviZa.JumpyVoxel.MainMenuScreen>().OpenConfig();

        Find<BasicSetup>().ResetSave();

        // QuitRequested is set by the Application.Quit stub, so ResetSave reached a quit; coins
        // and FirstOpen both read 0 afterwards.
        Assert.True(Host.QuitRequested);
        Assert.Equal((0, 0), (Singleton<GameData>.Instance.GetCoin(), Singleton<GameData>.Instance.FirstOpen));
    }
}
