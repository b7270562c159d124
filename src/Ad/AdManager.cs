/*
 * Holds ad state for the game in static members: DisableAds is loaded from stored options by the
 * static constructor and set for good by DisableAllAds, and banner and interstitial calls return
 * early while it is true. The interstitial event handlers keep IsInterstitialAdReady in step and
 * post MessageKit messages so other code can react. Reward ads go through Unity Advertisements,
 * and each result is turned into a MessageKit message plus an Analytics custom event.
 */
using UnityEngine;
using Prime31.MessageKit;
using Tools;

using GameAnalyticsSDK;
using System;

using UnityEngine.Advertisements;
using UnityEngine.Analytics;

namespace Ad
{
    public class AdManager
    {
        #region Properties

        /// <summary>
        /// Set true by the loaded handler and false by the closed handler; neither handler changes
        /// it while DisableAds is true.
        /// </summary>
        public static bool IsInterstitialAdReady { get; private set; }
        public static bool DisableAds { get; private set; }

        public static bool IsInited = false;
        #endregion

        #region Methods

        /// <summary>
        /// Ads removed before stay removed: the stored choice is read back at the first use.
        /// </summary>
        static AdManager()
        {
            // Only the exact stored string "true" disables ads; any other stored value leaves them
            // on.
            DisableAds = GameOptions.DecryptStringData(OptionKeyType.ADSDisable) == "true";
        }

        private static void InitAdMod()
        {
            RequestInterstitial();
            RequestBanner();

            // Set only after both request calls have returned.
            IsInited = true;
        }

        private static void RequestInterstitial()
        {
        }

        private static void InterstitialAdOnOnAdLoaded(object sender, EventArgs eventArgs)
        {
            if (DisableAds)
                return;

            Tools.GoTrianLog.Log("[AdManager][AdMod]: Interstitial Ad is ready");
            IsInterstitialAdReady = true;
            MessageKit.post(MessageTypes.OnInterstitialReady);
        }

        private static void InterstitialAdOnOnAdClosed(object sender, EventArgs eventArgs)
        {
            if (DisableAds)
                return;

            Tools.GoTrianLog.Log("[AdManager][AdMod]: Interstitial was Opened");
            MessageKit.post(MessageTypes.OnInterstitialClosed);
            // Clearing the flag marks the shown interstitial as used; it becomes true again only
            // when the loaded handler runs.
            IsInterstitialAdReady = false;
        }

        private static void InterstitialAdOnOnAdOpening(object sender, EventArgs eventArgs)
        {
            if (DisableAds)
                return;

            Tools.GoTrianLog.Log("[AdManager][AdMod]: Interstitial was open");
            MessageKit.post(MessageTypes.OnInterstitialShown);
        }

        #region Banner Ad

        private static void RequestBanner()
        {
        }

        #endregion

        /// <summary>
        /// Sets the in-memory flag and also stores "true" under OptionKeyType.ADSDisable, which the
        /// static constructor reads back.
        /// </summary>
        public static void DisableAllAds()
        {
            AdManager.DisableAds = true;
            GameOptions.SaveStringVariable(OptionKeyType.ADSDisable, "true", true);
        }

        public static void ShowBanners()
        {
            if (DisableAds)
                return;

            if (Debug.isDebugBuild)
                GoTrianLog.Log("[AdManager][AdMod]: Show banners");
        }

        public static void HideBanners()
        {
            // Unlike ShowBanners, this has no DisableAds check, so it still logs after ads are
            // removed.
            if (Debug.isDebugBuild)
                GoTrianLog.Log("[AdManager][AdMod]: Hide banners");
        }

        public static void ShowInterstitialAd()
        {
            if (DisableAds)
                return;

            if (Debug.isDebugBuild)
                GoTrianLog.Log("[AdManager][AdMod]: Show interstitial Ad");
        }

        public static bool RewardVideoAdIsAvailable()
        {
            // Returns false in every case; ShowRewardAd does not consult it and asks
            // Advertisement.IsReady instead.
            return false;
        }

        public static void ShowRewardAd()
        {

            // There is no DisableAds check in this method, so reward ads stay available after
            // DisableAllAds. When the service is not ready, nothing is shown and the same
            // not-available message as a failed show is posted.
            if (!Advertisement.IsReady())
            {
                MessageKit.post(MessageTypes.OnRewardAdNotAvailable); // to resume after false report
                return;
            }

            Analytics.CustomEvent("Showing Reward Ad");

            var options = new ShowOptions
            {
                resultCallback = result =>
                {
                    // Each handled outcome posts its own MessageKit message and records a matching
                    // Analytics event; Failed reuses OnRewardAdNotAvailable, the message also sent
                    // when no ad is ready.
                    switch (result)
                    {
                        case ShowResult.Failed:
                            MessageKit.post(MessageTypes.OnRewardAdNotAvailable);
                            GoTrianLog.Log("Add failed");
                            Analytics.CustomEvent("AdRewardFailed");
                            break;
                        case ShowResult.Finished:
                            MessageKit.post(MessageTypes.OnRewardAdFinished);
                            GoTrianLog.Log("Add success");
                            Analytics.CustomEvent("AdRewardSuccess");
                            break;
                        case ShowResult.Skipped:
                            MessageKit.post(MessageTypes.OnRewardAdSkipped);
                            GoTrianLog.Log("Add skipped");
                            Analytics.CustomEvent("AdRewardSkipped");
                            break;
                    }
                }
            };

            Advertisement.Show(options: options);
        }

        #endregion

    }
}
