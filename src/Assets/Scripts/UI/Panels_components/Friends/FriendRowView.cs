/*
 * Shows a friend in the friends list and, after a confirmation window, either challenges or
 * removes that friend. Challenge and Unfriend record dialogMode and open the window with this row
 * as the IConfirmation target. PlayerConfirmed closes the window and runs ProcessConfirmation,
 * which shows a processing window, subscribes to the result messages and calls the network
 * manager. The result handlers unsubscribe, hide the processing window and report the outcome; a
 * successful removal also hides the row and requests the friend list again.
 */
using System.Collections;
using Prime31.MessageKit;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Panels_components.Friends
{
    public class FriendRowView : ExtendedMonoBehaviour, IConfirmation
    {
        public Text UserNameText;
        public Text OnlineText;
        public Image ChallengeImage;
        public Image WaitingImage;
        public Image UpdateImage;
        public Text GlobalRankText;
        public Text PrivateScoreWonText;
        public Text PrivateScoreLostText;
        public Image AvatarImage;
        public GameObject Container;
        private FriendInfo friendInfo;
        public Color OnlineColor;
        public Color OfflineColor;
        public GameObject ChallengeButton;
        public GameObject ChallengeButtonForSelectPickerWindow;

        /// <summary>
        /// Starts as REMOVE, the first enum value, until Challenge or Unfriend sets it.
        /// </summary>
        private DialogMode dialogMode;
        private string _playFabId;

        public bool IsOnline
        {
            set
            {
                if (!value)
                {
                    OnlineText.color = OfflineColor;
                    OnlineText.text = Translate.GetTranslate("OFFLINE");
                }
                else
                {
                    OnlineText.color = OnlineColor;
                    OnlineText.text = Translate.GetTranslate("ONLINE");
                }
            }
        }

        /// <summary>
        /// Assigning the id also loads that friend's avatar sprite, so the picture follows the id.
        /// </summary>
        public string PlayFabId
        {
            get { return _playFabId; }
            set
            {
                _playFabId = value;
                AvatarImage.sprite = Singleton<AddonManager>.Instance.GetFriendAvatarByPlayFabId(value);
            }
        }

        public string UserName
        {
            set { UserNameText.text = value; }
        }

        protected override void Start()
        {
            base.Start();
        }

        public void Challenge()
        {
            dialogMode = DialogMode.CHALLENGE;
            Singleton<UIManager>.Instance._ShowConfirmationWindow(this, Translate.GetTranslate("CHALLENGE_FRIEND_TITLE"),
                Translate.GetTranslate("CHALLENGE_FRIEND_DESC"), Translate.GetTranslate("CHALLENGE"));
        }

        public void Unfriend()
        {
            dialogMode = DialogMode.REMOVE;
            Singleton<UIManager>.Instance._ShowConfirmationWindow(this, Translate.GetTranslate("REMOVE_FRIEND_TITLE"),
                Translate.GetTranslate("REMOVE_FRIEND_DESC"), Translate.GetTranslate("REMOVE"));
        }

        public void PlayerConfirmed()
        {
            // The confirmation window is closed before the processing window opens in the
            // coroutine.
            Singleton<UIManager>.Instance._HideModalWindow(ModalWindowType.Confirmation);
            StartCoroutine(ProcessConfirmation());
        }

        public void PlayerCanceled()
        {
        }

        private IEnumerator ProcessConfirmation()
        {
            Singleton<UIManager>.Instance._ShowProcessingWindow();
            yield return new WaitForEndOfFrame();

            switch (dialogMode)
            {
                case DialogMode.REMOVE:
                    // The observer is added before the request, so a success posted during
                    // RemoveFriend is still received.
                    MessageKit.addObserver(MessageTypes.OnFriendRemoveSuccessful, OnFriendRemoveSucccessful);
                    GOTNetworkManager.PlayerAccount.RemoveFriend(PlayFabId);
                    yield return new WaitForEndOfFrame();
                    break;
                case DialogMode.CHALLENGE:
                    // Both outcomes are observed, and each handler removes both observers, so
                    // after one answer the other cannot fire later for this row.
                    MessageKit.addObserver(MessageTypes.OnChallangeCreated, OnChallengeSuccessful);
                    MessageKit.addObserver(MessageTypes.OnChallangeExist, OnChallengeExist);
                    GOTNetworkManager.ChallangeManager.CreateChallange(PlayFabId, new string[0]);
                    yield return new WaitForEndOfFrame();
                    break;
            }

            yield return new WaitForEndOfFrame();
        }

        private void OnChallengeSuccessful()
        {
            MessageKit.removeObserver(MessageTypes.OnChallangeCreated, OnChallengeSuccessful);
            MessageKit.removeObserver(MessageTypes.OnChallangeExist, OnChallengeExist);
            Singleton<UIManager>.Instance._HideProcessingWindow();
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("CHALLENGESEND"));
        }

        private void OnChallengeExist()
        {
            MessageKit.removeObserver(MessageTypes.OnChallangeCreated, OnChallengeSuccessful);
            MessageKit.removeObserver(MessageTypes.OnChallangeExist, OnChallengeExist);
            Singleton<UIManager>.Instance._HideProcessingWindow();
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("CHALLENGE_ALREADY_EXIST"));
        }

        private void OnFriendRemoveSucccessful()
        {
            // The row is hidden at once while the friend list is requested again.
            Container.SetActive(false);
            GOTNetworkManager.PlayerAccount.GetFriendList();
            MessageKit.removeObserver(MessageTypes.OnFriendRemoveSuccessful, OnFriendRemoveSucccessful);
            Singleton<UIManager>.Instance._HideProcessingWindow();
        }

        /// <summary>
        /// Used when the row sits in a picker window: the challenge button is swapped for one that
        /// selects the friend.
        /// </summary>
        public void ActiveSelectPlayerForPickerWindow()
        {
            ChallengeButton.SetActive(false);
            ChallengeButtonForSelectPickerWindow.SetActive(true);
        }

        public void SelectPlayer()
        {
            // Broadcasts the id, so whichever window is listening for OnFriendSelected receives
            // the chosen friend.
            MessageKit<string>.post(MessageTypes.OnFriendSelected, PlayFabId);            
        }

        private enum DialogMode
        {
            REMOVE,
            CHALLENGE
        }
    }
}
