/*
 * Handles access checks and reward-ad gating through MessageKit messages. ShowAddToProceed either
 * reports success at once when freemium content is unlocked, or subscribes to three ad-outcome
 * messages and starts a reward ad. The first outcome to arrive removes all three observers and
 * posts RewardAdsActionPerformed: true for a finished ad, false for a skipped or unavailable one.
 */
using Configuration;

using GameBoard.Logic;

using Prime31.MessageKit;


using UnityEngine.Analytics;

namespace Configuration
{
    public class AccessConfiguration
    {
        private static bool waitingForRewardAdd = false;
        private static bool _adsResult;

        /// <summary>
        /// Posts AccessDetermined with true for every key; neither key nor showDialog changes what
        /// is sent.
        /// </summary>
        public static void IsAccessAllowedFor(AccessOptionType key, bool showDialog = true)
        {
            var result = false;
            MessageKit<bool>.post(MessageTypes.AccessDetermined, true);
        }

        /// <summary>
        /// Opens the purchase modal and returns false in every case.
        /// </summary>
        public static bool ShowPurchaseDialog(AccessOptionType key)
        {
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.PurchaseDialog, 0);
            return false;
        }

        public static void ShowAddToProceed()
        {
            if (GameOptions.IsFreemiumContentUnlocked)
            {
                MessageKit<bool>.post(MessageTypes.RewardAdsActionPerformed, true);
            }
            else
            {
                // Observers are added before the ad is requested, so an outcome posted while
                // ShowRewardAd is still running is caught.
                SetListeners();
                Ad.AdManager.ShowRewardAd();
            }
        }

        private static void SetListeners()
        {
            MessageKit.addObserver(MessageTypes.OnRewardAdNotAvailable, AddFailed);
            MessageKit.addObserver(MessageTypes.OnRewardAdSkipped, AddSkipped);
            MessageKit.addObserver(MessageTypes.OnRewardAdFinished, AddSucceeded);
        }

        private static void ReleaseListeners()
        {
            MessageKit.removeObserver(MessageTypes.OnRewardAdNotAvailable, AddFailed);
            MessageKit.removeObserver(MessageTypes.OnRewardAdSkipped, AddSkipped);
            MessageKit.removeObserver(MessageTypes.OnRewardAdFinished, AddSucceeded);
            waitingForRewardAdd = false;
        }

        private static void AddSucceeded()
        {
            ReleaseListeners();
            Analytics.CustomEvent("Reward Add Watched", null);
            _adsResult = true;
            MessageKit<bool>.post(MessageTypes.RewardAdsActionPerformed, true);
        }

        private static void AddSkipped()
        {
            ReleaseListeners();
            Analytics.CustomEvent("Reward Add Skipped", null);
            _adsResult = false;
            // Unlike success, the skip and failure paths show a translated message window before
            // posting false.
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("CONFIRUMATION_BUTTON_TRYAGAIN"));
            MessageKit<bool>.post(MessageTypes.RewardAdsActionPerformed, false);
        }

        private static void AddFailed()
        {
            ReleaseListeners();
            Analytics.CustomEvent("Reward Add Failed", null);
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("UNABLE_CONNECT_SERVER"));
            _adsResult = false;
            MessageKit<bool>.post(MessageTypes.RewardAdsActionPerformed, false);
        }
    }
}
