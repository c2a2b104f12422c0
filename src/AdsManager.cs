/*
 * Wraps an ad SDK behind static calls that each forward to the one AdsManager instance.
 * Initialization is lazy and guarded by hasInitialized, so it runs once: it starts the SDK,
 * reports consent as granted and preloads a rewarded and an interstitial ad. Each show method
 * initializes first if needed, returns silently when no ad is loaded, then registers a display
 * listener before showing. Caller callbacks run only from that listener, depending on the state
 * string it receives.
 */
using System;

public class AdsManager : Singleton<AdsManager> 
{
	/// <summary>
	/// Set on the first InitAds call and never cleared, so later Init calls do nothing.
	/// </summary>
	private bool hasInitialized;
	
	public static void Init()
	{
		Singleton<AdsManager>.Instance.InitAds();
	}

	public static void HideBanner()
	{
		Singleton<AdsManager>.Instance.InstanceHideBanner();
	}

	public static void WatchRewardedVideo(Action rewardCallback, Action interruptedCallback = null)
	{
		Singleton<AdsManager>.Instance.OnWatchRewardedVideo(rewardCallback, interruptedCallback);
	}

	public static void ShowInterstitial(Action viewedCallback)
	{
		Singleton<AdsManager>.Instance.OnShowInterstitial(viewedCallback);
	}
	
	public static void ShowMediationSuite()
	{
		Singleton<AdsManager>.Instance.OnShowMediationSuite();
	}

	void InitAds ()
	{
		if(hasInitialized)
		{
			return;
		}
		
		hasInitialized = true;
		
		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
		Heyzap.HeyzapAds.SetGdprConsent(true);
		// Preloads both ad types; the show methods only check IsAvailable and do not fetch again.
		Fetch();
	}

	void Fetch()
	{
		Heyzap.HZIncentivizedAd.Fetch();
		Heyzap.HZInterstitialAd.Fetch();
	}

	void OnShowInterstitial(Action viewedCallback)
	{
		if(!hasInitialized)
		{
			InitAds();
		}

		// When nothing is loaded, viewedCallback is never called, so callers get no signal.
		if(!Heyzap.HZInterstitialAd.IsAvailable())
		{
			return;
		}
			
		Heyzap.HZInterstitialAd.AdDisplayListener listener = delegate(string adState, string adTag) 
		{
			// Fires only on the "hide" state, so the callback runs after the interstitial closes
			// and not when it opens.
			if (adState.Equals("hide"))
			{
				viewedCallback();
			}
		};
		// Optional
         
		Heyzap.HZInterstitialAd.SetDisplayListener( listener );
		Heyzap.HZInterstitialAd.Show();
	} 
	
	void InstanceHideBanner()
	{
		Heyzap.HZBannerAd.Hide();
	}

	void OnWatchRewardedVideo(Action rewardCallback, Action interruptedCallback)
	{
		if(!hasInitialized)
		{
			InitAds();
		}

		if(!Heyzap.HZIncentivizedAd.IsAvailable())
		{
			return;
		}
		
		Heyzap.HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
			// A "complete" result pays the reward, an "incomplete" one calls interruptedCallback
			// only if it was given, and every other state is ignored.
			if (adState.Equals("incentivized_result_complete")) {
				
				rewardCallback();
			
			} 
			
			if (adState.Equals("incentivized_result_incomplete")) {
				
				if(interruptedCallback != null)
				{
					interruptedCallback();
				}
			}
		};
		// Optional
         
		Heyzap.HZIncentivizedAd.SetDisplayListener( listener );
		Heyzap.HZIncentivizedAd.Show();
	}

	void OnShowMediationSuite()
	{
		if(!hasInitialized)
		{
			InitAds();
		}
		
		Heyzap.HeyzapAds.ShowMediationTestSuite();
	}

	/// <summary>
	/// Unlike the other ad calls, this is an instance method and does not initialize the SDK first.
	/// </summary>
	public void ShowBannerBottom()
	{
		Heyzap.HZBannerShowOptions showOptions = new Heyzap.HZBannerShowOptions();
		showOptions.Position = "bottom";
		Heyzap.HZBannerAd.ShowWithOptions(showOptions);		
	}

	public void ShowBannerTop()
	{
		Heyzap.HZBannerShowOptions showOptions = new Heyzap.HZBannerShowOptions();
		showOptions.Position = "top";
		Heyzap.HZBannerAd.ShowWithOptions(showOptions);		
	}
}
