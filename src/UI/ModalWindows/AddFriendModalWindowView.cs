using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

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
            // any PlayFab error on message 20 shows a message while this view exists.
            Prime31.MessageKitNamespace.MessageKit<PlayFabError>.addObserver(20, OnPlayFabErrorHandler);
            Prime31.MessageKitNamespace.MessageKit.addObserver(40, OnFriendAddedSuccessfull);
        }

        void OnDestroy()
        {
            Prime31.MessageKitNamespace.MessageKit<PlayFabError>.removeObserver(20, OnPlayFabErrorHandler);
            Prime31.MessageKitNamespace.MessageKit.removeObserver(40, OnFriendAddedSuccessfull);
            Prime31.MessageKitNamespace.MessageKit<List<FriendInfo>>.removeObserver(42, OnFriendListRecieved);
        }

        public override void Show()
        {
            // The friend-list reply on message 42 is only handled while the window is open, and it
            // closes the window with the success message.
            Prime31.MessageKitNamespace.MessageKit<List<FriendInfo>>
                .addObserver(42, OnFriendListRecieved);

            base.Show();
        }

        public override void Hide()
        {
            Prime31.MessageKitNamespace.MessageKit<List<FriendInfo>>.removeObserver(42, OnFriendListRecieved);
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
            // Success is confirmed through a fresh friend list, whose arrival on message 42 hides
            // the processing window.
            GOTNetworkManager.PlayerAccount.GetFriendList(true, true);
        }

        public void InviteFriend()
        {
            var invitee = InputText.text;

            if (string.IsNullOrEmpty(invitee))
            {
                return;
            }

            StartCoroutine(InviteExecution(invitee));
        }

        private IEnumerator InviteExecution(string invitee)
        {
            // Waiting a frame before and after showing the processing window lets it render before
            // the request starts.
            yield return new WaitForEndOfFrame();
            Singleton<UIManager>.Instance._ShowProcessingWindow();
            yield return new WaitForEndOfFrame();

            // The input goes into the e-mail slot when it looks like an e-mail, otherwise into the
            // last slot.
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
            Singleton<UIManager>.Instance._ShowMessageWindow(playFabError.ErrorMessage);
        }

        #endregion
    }
}
