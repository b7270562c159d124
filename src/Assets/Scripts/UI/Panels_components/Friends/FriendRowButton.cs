/*
 * Shows one friend's name and online state in a selectable row; SelectPlayer broadcasts the
 * friend's PlayFabId in an OnFriendSelected message, so whichever window is listening can pick
 * that friend.
 */
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Panels_components.Friends
{
    public class FriendRowButton : ExtendedMonoBehaviour
    {
        public Text UserNameText;
        public Text OnlineText;
        public Text GlobalRankText;
        public Text PrivateScoreWonText;
        public Text PrivateScoreLostText;
        public Image AvatarImage;
        public GameObject Container;

        public bool IsOnline
        {
            set
            {
                if (!value)
                {
                    OnlineText.color = new Color(0.62352943f, 0.5529412f, 0.48235294f);
                    OnlineText.text = Translate.GetTranslate("OFFLINE");
                }
                else
                {
                    OnlineText.color = new Color(0.5019608f, 1f, 0f);
                    OnlineText.text = Translate.GetTranslate("ONLINE");
                }
            }
        }

        /// <summary>
        /// Must be set before SelectPlayer, which posts whatever value it holds, null included.
        /// </summary>
        public string PlayFabId { get; set; }

        public string UserName
        {
            set { UserNameText.text = value; }
        }

        public void SelectPlayer()
        {
            MessageKit<string>.post(MessageTypes.OnFriendSelected, PlayFabId);
        }
    }
}
