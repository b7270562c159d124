/*
 * Sells a single full-content unlock through the in-app purchase manager and mirrors its state in
 * GameOptions. The lazily created single instance marks purchases unavailable, subscribes to the
 * connect and purchase events, then initializes billing. When the connection finishes, purchases
 * become available and content unlocks if already bought; each finished purchase shows a
 * translated result message.
 */
namespace Configuration
{
    public class InAppManager
    {
        private const string UnlockFullVersion = "unlock_full_version";

        private static InAppManager _instance;
        private InAppManager()
        {
            GameOptions.AreInAppsAvailable = false;
            UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
            UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
            SA_Singleton<UM_InAppPurchaseManager>.instance.Init();
        }

        public static InAppManager Instance
        {
            get
            {
                // The first access runs the constructor, which starts billing initialization.
                if (_instance == null)
                    _instance = new InAppManager();

                return _instance;
            }
        }

        private void OnBillingConnectFinishedAction(UM_BillingConnectionResult obj)
        {
            // Unsubscribing makes this run once, so later connect events leave GameOptions alone.
            UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
            GameOptions.AreInAppsAvailable = true;
            // The OR keeps an existing unlock, so a false purchase check never relocks content.
            GameOptions.IsFreemiumContentUnlocked = GameOptions.IsFreemiumContentUnlocked ||
                                                    IsContentUnlockPurchased();
        }

        private bool IsContentUnlockPurchased()
        {
            return SA_Singleton<UM_InAppPurchaseManager>.Instance.IsProductPurchased(UnlockFullVersion);
        }

        public void PurchaseFullContentUnlock()
        {
            SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(UnlockFullVersion);
        }

        public string GetFullContentUnlockPrice()
        {
            return
                SA_Singleton<UM_InAppPurchaseManager>.Instance.GetProductByAndroidId(UnlockFullVersion).ActualPrice;
        }

        private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
        {
            if (result.isSuccess)
            {
                Singleton<UIManager>.Instance._HideProcessingWindow();
                Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("PURCHASE_SUCCESSFUL"));
                // Only success sets the flag; a failed purchase leaves it unchanged.
                GameOptions.IsFreemiumContentUnlocked = true;
            }
            else
            {
                Singleton<UIManager>.Instance._HideProcessingWindow();
                Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("PURCHASE_FAILED"));
            }
        }
    }
}
