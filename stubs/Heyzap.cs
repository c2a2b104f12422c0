// Stand-in for the Heyzap ad network: start and consent are kept; an ad is available once fetched
// after the start; an interstitial tells its listener "show" then "hide", a rewarded video "show",
// "incentivized_result_complete" (or "incentivized_result_incomplete" when a test makes the viewer
// skip) and "hide"; a banner is shown at a position or hidden; the mediation suite prints.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        internal static bool started;
        private static bool gdprConsent;

        public static void Start(string publisherId, int options)
        {
            started = true;
            Debug.Log("[heyzap] started");
        }

        public static void SetGdprConsent(bool consent)
        {
            gdprConsent = consent;
            Debug.Log("[heyzap] consent " + consent);
        }

        public static void ShowMediationTestSuite()
        {
            Debug.Log("[heyzap] mediation test suite: started " + started + ", consent " + gdprConsent);
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static AdDisplayListener listener;
        private static bool fetched;

        public static void Fetch() => fetched = HeyzapAds.started;

        public static bool IsAvailable() => fetched;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static void Show()
        {
            Debug.Log("[heyzap] interstitial");
            listener?.Invoke("show", "");
            listener?.Invoke("hide", "");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        private static AdDisplayListener listener;
        private static bool fetched;

        /// <summary>Test switch: the viewer skips the next videos.</summary>
        public static bool viewerSkips;

        public static void Fetch() => fetched = HeyzapAds.started;

        public static bool IsAvailable() => fetched;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static void Show()
        {
            Debug.Log("[heyzap] rewarded video");
            listener?.Invoke("show", "");
            listener?.Invoke(viewerSkips ? "incentivized_result_incomplete" : "incentivized_result_complete", "");
            listener?.Invoke("hide", "");
        }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }

    public static class HZBannerAd
    {
        /// <summary>Where the banner shows, or null while hidden.</summary>
        public static string shownPosition { get; private set; }

        public static void ShowWithOptions(HZBannerShowOptions showOptions)
        {
            shownPosition = showOptions.Position;
            Debug.Log("[heyzap] banner " + shownPosition);
        }

        public static void Hide()
        {
            shownPosition = null;
            Debug.Log("[heyzap] banner hidden");
        }
    }
}
