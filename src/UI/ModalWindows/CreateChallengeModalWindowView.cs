using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKitNamespace;
using PlayFab.ClientModels;
using System.Collections.Generic;
using System.Linq;
using System;

namespace UI.ModalWindows
{
    public class CreateChallengeModalWindowView : ModalWindowView
    {
        public Image BackgroundIcon;

        public Image AvatarImage;        
        public Image OpponentAvatarImage;

        public Text OpponentsNameText;

        private string _playersAvatarId = string.Empty;
        private string _backgroundId = string.Empty;
        private string _opponentPlayFabId = string.Empty;

        /// <summary>
        /// Each opening resets the background, opponent and avatar. Observers are added here and
        /// removed in Hide, so Show and Hide must stay paired or handlers would be registered
        /// twice.
        /// </summary>
        public override void Show()
        {
            base.Show();

            OnBackgroundSelected(AddonManager.Instance.GetDefaultBackgroundId());
            OpponentsNameText.text = string.Empty;
            OpponentAvatarImage.gameObject.SetActive(false);
            _opponentPlayFabId = string.Empty;

            // An avatar id below zero means none is stored, so the default avatar is used.
            // Otherwise the id is built as "avatar_" plus the number, for example 3 gives
            // "avatar_3".
            if (GOTNetworkManager.PlayerAccount.AvatarId > -1 )
            {
                // Called before the observers are registered, so this selection does not depend on
                // the message.
                OnAvatarSelected(0, "avatar_" + GOTNetworkManager.PlayerAccount.AvatarId);
            }
            else
            {
                OnAvatarSelected(0, AddonManager.Instance.GetDefaultAvatarId());
            }
            MessageKit<string>.addObserver(1043, OnFriendSelected);
            MessageKit<int, string>.addObserver(59, OnAvatarSelected);
            MessageKit<string>.addObserver(71, OnBackgroundSelected);
            MessageKit.addObserver(48, OnChallengeCreated);
			MessageKit.addObserver(47, OnChallengeExist);
            MessageKit<List<FriendInfo>>.addObserver(42, OnFriendsRecieved);
            
        }

        public override void Hide()
        {
            base.Hide();
            MessageKit<string>.removeObserver(1043, OnFriendSelected);
            MessageKit<int, string>.removeObserver(59, OnAvatarSelected);
            MessageKit<string>.removeObserver(71, OnBackgroundSelected);
            MessageKit.removeObserver(48, OnChallengeCreated);
			MessageKit.removeObserver(47, OnChallengeExist);
            MessageKit<List<FriendInfo>>.removeObserver(42, OnFriendsRecieved);
        }

        /// <summary>
        /// The friend list itself is unused; receiving it only opens the picker.
        /// </summary>
        private static void OnFriendsRecieved(List<FriendInfo> friends)
        {
            UIManager.Instance._HideProcessingWindow();
            UIManager.Instance._ShowModalWindow(ModalWindowType.FriendPicker, 0);
        }

        public void SelectPlayer()
        {
            // Friends already fetched open the picker at once. Otherwise a fetch is started, and
            // the picker opens later when the friends message arrives.
            if ( GOTNetworkManager.PlayerAccount.IsFriendsFetched == true)
            {
                UIManager.Instance._ShowModalWindow(ModalWindowType.FriendPicker, 0);
            }
            else
            {
                GOTNetworkManager.PlayerAccount.GetFriendList(true, true); // To refetch list of friends of a player
            }            
        }

        public void SelectAvatar()
        {
            UIManager.Instance._ShowModalWindow(ModalWindowType.ModalAvatarIconPicker, 0);
        }

        public void SelectBackground()
        {
            UIManager.Instance._ShowModalWindow(ModalWindowType.Backgrounds, 0);
        }

        public void CreateChallenge()
        {
            StartCoroutine(ProcessNewChallengeCreation());
        }

        /// <summary>
        /// Each step waits a frame so the message or processing window can render before the
        /// network call starts.
        /// </summary>
        private IEnumerator ProcessNewChallengeCreation()
        {
            yield return new WaitForEndOfFrame();
            // No opponent chosen yet, so only a prompt is shown and no challenge is sent.
            if (_opponentPlayFabId == string.Empty )
            {

                UIManager.Instance._ShowMessageWindow(Translate.GetTranslate("SELECTPLAYER"));
                yield return new WaitForEndOfFrame();

            }
            else
            {
                yield return new WaitForEndOfFrame();
				UIManager.Instance._ShowProcessingWindow();
                yield return new WaitForEndOfFrame();
				GOTNetworkManager.ChallangeManager.CreateChallange(_opponentPlayFabId, new string[0], _playersAvatarId, _backgroundId, false);
                yield return new WaitForEndOfFrame();
            }
             
        }

        private void OnBackgroundSelected(string obj)
        {
            _backgroundId = obj;
            BackgroundIcon.sprite = AddonManager.Instance.Items.Find(i => i.Id == obj).IconSprite;
        }

        private void OnFriendSelected(string obj)
        {
            _opponentPlayFabId = obj;
            OpponentAvatarImage.gameObject.SetActive(true);
            // First throws if the id is not in the fetched friend list. The opponent always shows
            // the default avatar, not the friend's own.
            FriendInfo selectedFriend = GOTNetworkManager.PlayerAccount.Friends.First(x => x.FriendPlayFabId == obj);
            OpponentsNameText.text = selectedFriend.TitleDisplayName;
            OpponentAvatarImage.sprite = AddonManager.Instance.Items.Find(x => x.Id == AddonManager.Instance.GetDefaultAvatarId()).IconSprite;
        }
    
        private void OnAvatarSelected(int arg1, string arg2)
        {
            // Re-selecting the current avatar is ignored, so the account id is not rewritten.
            if (_playersAvatarId == arg2) return;
            _playersAvatarId = arg2;
            AvatarImage.sprite = AddonManager.Instance.Items.Find(i => i.Id == arg2).IconSprite;

            int nAvatarId;
            // The text after the first underscore is parsed as the account avatar id, for example
            // "avatar_12" gives 12. If the id has no underscore, the whole string is parsed; if
            // parsing fails, the account is left unchanged.
            if (int.TryParse(arg2.Substring(arg2.IndexOf('_') + 1), out nAvatarId))
            {
                GOTNetworkManager.PlayerAccount.AvatarId = nAvatarId;
            }
        }

        /// <summary>
        /// On success the processing window closes and this window hides, which also removes its
        /// observers.
        /// </summary>
        void OnChallengeCreated()
        {
			UIManager.Instance._HideProcessingWindow();
            UIManager.Instance._ShowMessageWindow(Translate.GetTranslate("CHALLENGESEND"));
            Hide();
        }

        /// <summary>
        /// The window stays open so the player can pick another opponent.
        /// </summary>
        private void OnChallengeExist()
        {
            UIManager.Instance._HideProcessingWindow();
            UIManager.Instance._ShowMessageWindow(Translate.GetTranslate("CHALLENGE_ALREADY_EXIST"));
        }

    }
}
