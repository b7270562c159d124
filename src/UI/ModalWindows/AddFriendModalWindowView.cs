/*
 * A modal window that sends a friend invite by email or by name and reports the result.
 * InviteFriend starts a coroutine that shows the processing window and calls AddFriend. The
 * success message makes the view ask for the friend list. When that list arrives, the processing
 * window is hidden, a success message is shown and the window closes. The friend-list observer is
 * added in Show and removed in Hide and OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKit;

namespace UI.ModalWindows
{
    public class AddFriendModalWindowView : ModalWindowView
    {
        #region Public identifiers

        public Text InputText;

        #endregion

        #region Pubic methods
        protected override void Start()
        {
            base.Start();
            // These observers are added once in Start and removed when the view is destroyed, so
            // any PlayFab error shows a message while this view exists.
            MessageKit<PlayFabError>.addObserver(MessageTypes.OnPlayFabError, OnPlayFabErrorHandler);
            MessageKit.addObserver(MessageTypes.OnFriendAddSuccessfull, OnFriendAddedSuccessfull);
        }

        void OnDestroy()
        {
            MessageKit<PlayFabError>.removeObserver(MessageTypes.OnPlayFabError, OnPlayFabErrorHandler);
            MessageKit.removeObserver(MessageTypes.OnFriendAddSuccessfull, OnFriendAddedSuccessfull);
            MessageKit<List<FriendInfo>>.removeObserver(MessageTypes.OnFirendListRecieved, OnFriendListRecieved);
        }

        public override void Show()
        {
            // The friend-list reply is only handled while the window is open, and it
            // closes the window with the success message.
            MessageKit<List<FriendInfo>>
                .addObserver(MessageTypes.OnFirendListRecieved, OnFriendListRecieved);

            base.Show();
        }

        public override void Hide()
        {
            MessageKit<List<FriendInfo>>.removeObserver(MessageTypes.OnFirendListRecieved, OnFriendListRecieved);
            base.Hide();
        }

        private void OnFriendListRecieved(List<FriendInfo> obj)
        {
            Singleton<UIManager>.Instance._HideProcessingWindow();
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("FRIEND_ADDED_SUCCESSFULY"));
            Hide();
        }

        private void OnFriendAddedSuccessfull()
        {
            // Success is confirmed through a fresh friend list, whose arrival hides the processing
            // window.
            GOTNetworkManager.PlayerAccount.GetFriendList(true, true);
        }

        public void InviteFriend()
        {
            // Empty input does nothing.
            var invitee = InputText.text;

            if (string.IsNullOrEmpty(invitee))
            {
                return;
            }

            StartCoroutine(InviteExecution(invitee));
        }

        private IEnumerator InviteExecution(string invitee)
        {
            // The processing window is shown after one end-of-frame wait, and the request is made
            // after another.
            yield return new WaitForEndOfFrame();
            Singleton<UIManager>.Instance._ShowProcessingWindow();
            yield return new WaitForEndOfFrame();

            // An email address goes in the third AddFriend argument; anything else goes in the
            // fourth.
            if (IsEmail(invitee))
            {
                GOTNetworkManager.PlayerAccount.AddFriend(string.Empty, string.Empty, invitee, string.Empty);
                yield return new WaitForEndOfFrame();
            }
            else
            {
                GOTNetworkManager.PlayerAccount.AddFriend(string.Empty, string.Empty, string.Empty, invitee);
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();
        }

        private bool IsEmail(string input)
        {
            var idx = input.IndexOf("@", StringComparison.Ordinal);
            if (idx > 0 && input.IndexOf(".") > idx)
            {
                return true;
            }

            return false;
        }
       
        private void OnPlayFabErrorHandler(PlayFabError playFabError)
        {
            // Shows the PlayFab error text in a message window.
            Singleton<UIManager>.Instance._ShowMessageWindow(playFabError.ErrorMessage);
        }

        #endregion
    }
}
