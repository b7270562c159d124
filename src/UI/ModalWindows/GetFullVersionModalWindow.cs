/*
 * Offers the full-content unlock, either through an in-app purchase or by entering a code. Show
 * fills in the title and a bulleted list of what the unlock includes, and puts the price on the
 * purchase button when the store has one. ProcessCode checks the entered text against the lines of
 * a configured key list, sets GameOptions.IsFreemiumContentUnlocked from the result and reports
 * success or failure in a message window.
 */
using System.Linq;
using Assets.Scripts;
using Campaign.Logic;
using Configuration;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace UI.ModalWindows
{
    public class GetFullVersionModalWindow : ModalWindowView
    {
        public Button PurchaseButton;
        public Button CloseButton;
        public Button CodeButton;
        public Text TitleText;
        public Text BulletPointsText;
        public Text PurchaseButtonText;
        public GameObject CodeDialog;
        public InputField Code;

        public override void Show()
        {
            base.Show();
            TitleText.text = Translate.GetTranslate("PURCHASE_DIALOG_FREEMIUM");
            CodeButton.gameObject.SetActive(true);
            // The summary is followed by five items, each on a new line that starts with an
            // asterisk and a tab.
            var summary = Translate.GetTranslate("PURCHASE_DIALOG_SUMMARY");
            summary += "\n";
            summary += "* \t" + Translate.GetTranslate("PURCHASE_DIALOG_LOCAL");
            summary += "\n";
            summary += "* \t" + Translate.GetTranslate("PURCHASE_DIALOG_AVATARS");
            summary += "\n";
            summary += "* \t" + Translate.GetTranslate("PURCHASE_DIALOG_CAMPAIGN");
            summary += "\n";
            summary += "* \t" + Translate.GetTranslate("PURCHASE_DIALOG_MULTIPLAYER");
            summary += "\n";
            summary += "* \t" + Translate.GetTranslate("PURCHASE_DIALOG_ALL_FUTURE_DLC");
            BulletPointsText.text = summary;
            var price = InAppManager.Instance.GetFullContentUnlockPrice();
            // With a null or empty price the button keeps whatever text it had.
            if (!string.IsNullOrEmpty(price))
            {
                PurchaseButtonText.text = Translate.GetTranslate("PURCHASE") +  ": " + price;
            }
        }


        public void TryPurchase()
        {
            InAppManager.Instance.PurchaseFullContentUnlock();
            // The window closes right after the purchase call, without waiting for its outcome.
            Hide();
        }

        public void PasteCode()
        {
            // Each press flips the code dialog between shown and hidden.
            CodeDialog.SetActive(!CodeDialog.activeSelf);
        }

        public void ProcessCode()
        {
            Singleton<UIManager>.Instance._ShowProcessingWindow();
            // One candidate per line. Each is trimmed before comparing, so a line ending in \r
            // from CRLF text still matches.
            var codes = Singleton<GameConfiguration>.Instance.AndroidKeys.text.Split('\n');
            var enteredCode = (Code.text ?? string.Empty).Trim();
            // An empty entry never matches, even if the key list has blank lines. The comparison
            // is ordinal, so " abc " trims to "abc" and matches a line "abc" but not "ABC".
            if (enteredCode.Length > 0 && codes.Any(x => string.Equals(x.Trim(), enteredCode, System.StringComparison.Ordinal)))
            {
                GameOptions.IsFreemiumContentUnlocked = true;
                Singleton<UIManager>.Instance._HideProcessingWindow();
                Singleton<UIManager>.Instance._ShowMessageWindow( Translate.GetTranslate("PURCHASE_SUCCESSFUL"));
                Hide();
                return;
            }
            // A failed code also clears the unlock flag.
            GameOptions.IsFreemiumContentUnlocked = false;
            Singleton<UIManager>.Instance._HideProcessingWindow();
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("PURCHASE_FAILED"));

        }
    }
}
