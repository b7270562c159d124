/*
 * Shows one player's slot in the close-area window: an optional emissary line and the player's
 * avatar icon.
 */
using UI;
using UnityEngine.UI;

namespace UI.ModalWindows.CloseArea
{
    public class CloseAreaPlayerView : ExtendedMonoBehaviour
    {
        public int PlayerId;
        public Text EmissaryCountText;
        public Image myImage;

      
        /// <summary>
        /// PlayerId is 1-based: lists are indexed at PlayerId - 1, so PlayerId 1 reads element 0.
        /// While a challenge is active the avatar comes from the challenge's players, otherwise
        /// from the local game configuration.
        /// </summary>
        public void Show(int emissaryCount,bool showEmissaryCount = true)
        {
            // With showEmissaryCount false the text keeps whatever it held before.
            if (showEmissaryCount) EmissaryCountText.text = "Emissaries: " + emissaryCount;

            AddonItem item;
            if ((GOTNetworkManager.ChallangeManager != null) && (GOTNetworkManager.ChallangeManager.CurrentChallange != null))
            {
                item =  AddonManager.Instance.Items.Find(it => it.Id == GOTNetworkManager.ChallangeManager.CurrentChallange.Players[PlayerId-1].AvatarId);
            }
            else
            {
                item = AddonManager.Instance.Items.Find(it => it.Id == GameWorkflow.Configuration.Players[PlayerId - 1].AvatarId);
            }
            myImage.sprite = item.IconSprite;
            gameObject.SetActive(true);       
        }

        public void Hide()
        {
            EmissaryCountText.text = string.Empty;       
            gameObject.SetActive(false);
        }
    }
}
