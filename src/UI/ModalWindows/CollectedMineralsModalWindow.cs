/*
 * Opens a window showing how many minerals a player collected, together with that player's avatar
 * icon.
 */
using UnityEngine.UI;

namespace UI.ModalWindows
{
    public class CollectedMineralsModalWindow : ModalWindowView
    {
		public Text collectedMineralsCount;
        public Image imgAvatar;
		
        protected override void Start()
        {
            base.Start();
        }
		
		/// <summary>
		/// playerID is 1-based and the avatar source is chosen as in the close-area player view:
		/// the current challenge's players if one exists, otherwise the game configuration.
		/// </summary>
		public void Show(int mineralsCollected, int playerID)
		{
			base.Show();
			
			this.collectedMineralsCount.text = "" + mineralsCollected;
            AddonItem item;
            if ((GOTNetworkManager.ChallangeManager != null) && (GOTNetworkManager.ChallangeManager.CurrentChallange != null))
            {
                item = AddonManager.Instance.Items.Find(it => it.Id == GOTNetworkManager.ChallangeManager.CurrentChallange.Players[playerID - 1].AvatarId);
            }
            else
            {
                item = AddonManager.Instance.Items.Find(it => it.Id == GameWorkflow.Configuration.Players[playerID - 1].AvatarId);
            }

            imgAvatar.sprite = item.IconSprite;
																	
		}
		
    }
}
