/*
 * Gathers the choices for a new challenge (the player's avatar, a background and a friend as
 * opponent) and asks the challenge manager to create it. Show resets these to defaults and
 * subscribes to MessageKit messages from the picker windows and the network layer. Hide
 * unsubscribes them, so the handlers react only while the window is open. The Select methods open
 * pickers, which report back through the On...Selected handlers. CreateChallenge only shows a
 * message until a friend is chosen. Success or an existing challenge comes back as messages that
 * close the processing window.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKit;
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

        /// <summary>
        /// Empty until the first avatar selection.
        /// </summary>
        private string _playersAvatarId = string.Empty;
        private string _backgroundId = string.Empty;
        /// <summary>
        /// Empty means no opponent has been chosen; ProcessNewChallengeCreation tests for that.
        /// </summary>
        private string _opponentPlayFabId = string.Empty;

        /// <summary>
        /// Defaults are applied by calling the handlers directly, before the observers exist. An
        /// account AvatarId of 3 becomes "avatar_3", while -1 uses the default avatar.
        /// </summary>
        public override void Show()
        {
            base.Show();

            OnBackgroundSelected(AddonManager.Instance.GetDefaultBackgroundId());
            OpponentsNameText.text = string.Empty;
            OpponentAvatarImage.gameObject.SetActive(false);
            _opponentPlayFabId = string.Empty;

            if (GOTNetworkManager.PlayerAccount.AvatarId > -1 )
            {
                OnAvatarSelected(0, "avatar_" + GOTNetworkManager.PlayerAccount.AvatarId);
            }
            else
            {
                OnAvatarSelected(0, AddonManager.Instance.GetDefaultAvatarId());
            }
            MessageKit<string>.addObserver(MessageTypes.OnFriendSelected, OnFriendSelected);
            MessageKit<int, string>.addObserver(MessageTypes.OnAvatarSelected, OnAvatarSelected);
            MessageKit<string>.addObserver(MessageTypes.OnBackgroundSelected, OnBackgroundSelected);
            MessageKit.addObserver(MessageTypes.OnChallangeCreated, OnChallengeCreated);
			MessageKit.addObserver(MessageTypes.OnChallangeExist, OnChallengeExist);
            MessageKit<List<FriendInfo>>.addObserver(MessageTypes.OnFirendListRecieved, OnFriendsRecieved);
            
        }

        public override void Hide()
        {
            base.Hide();
            MessageKit<string>.removeObserver(MessageTypes.OnFriendSelected, OnFriendSelected);
            MessageKit<int, string>.removeObserver(MessageTypes.OnAvatarSelected, OnAvatarSelected);
            MessageKit<string>.removeObserver(MessageTypes.OnBackgroundSelected, OnBackgroundSelected);
            MessageKit.removeObserver(MessageTypes.OnChallangeCreated, OnChallengeCreated);
			MessageKit.removeObserver(MessageTypes.OnChallangeExist, OnChallengeExist);
            MessageKit<List<FriendInfo>>.removeObserver(MessageTypes.OnFirendListRecieved, OnFriendsRecieved);
        }

        /// <summary>
        /// The friend list itself is unused. Its arrival closes the processing window and opens the
        /// friend picker.
        /// </summary>
        private static void OnFriendsRecieved(List<FriendInfo> friends)
        {
            UIManager.Instance._HideProcessingWindow();
            UIManager.Instance._ShowModalWindow(ModalWindowType.FriendPicker, 0);
        }

        /// <summary>
        /// With friends already fetched the picker opens at once. Otherwise the list is requested,
        /// and the picker opens when the list arrives through OnFriendsRecieved.
        /// </summary>
        public void SelectPlayer()
        {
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
        /// Every step waits for the end of a frame, which spreads the message, the processing
        /// window and the request across frames.
        /// </summary>
        private IEnumerator ProcessNewChallengeCreation()
        {
            yield return new WaitForEndOfFrame();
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
				// The outcome returns as OnChallangeCreated or OnChallangeExist.
				GOTNetworkManager.ChallangeManager.CreateChallange(_opponentPlayFabId, new string[0], _playersAvatarId, _backgroundId, false);
                yield return new WaitForEndOfFrame();
            }
             
        }

        private void OnBackgroundSelected(string backgroundId)
        {
            _backgroundId = backgroundId;
            // The icon is taken from the addon item whose Id matches.
            BackgroundIcon.sprite = AddonManager.Instance.Items.Find(i => i.Id == backgroundId).IconSprite;
        }

        private void OnFriendSelected(string friendPlayFabId)
        {
            _opponentPlayFabId = friendPlayFabId;
            OpponentAvatarImage.gameObject.SetActive(true);
            // First throws if the account's friend list has no entry with this id. The opponent
            // always gets the default avatar icon.
            FriendInfo selectedFriend = GOTNetworkManager.PlayerAccount.Friends.First(x => x.FriendPlayFabId == friendPlayFabId);
            OpponentsNameText.text = selectedFriend.TitleDisplayName;
            OpponentAvatarImage.sprite = AddonManager.Instance.Items.Find(x => x.Id == AddonManager.Instance.GetDefaultAvatarId()).IconSprite;
        }
    
        private void OnAvatarSelected(int playerId, string avatarId)
        {
            // An unchanged id returns early, leaving the sprite and the account untouched.
            if (_playersAvatarId == avatarId) return;
            _playersAvatarId = avatarId;
            AvatarImage.sprite = AddonManager.Instance.Items.Find(i => i.Id == avatarId).IconSprite;

            int nAvatarId;
            // The text after the first '_' is parsed, so "avatar_7" stores 7. Without '_' IndexOf
            // gives -1 and the whole string is parsed; a non-numeric id leaves AvatarId unchanged.
            if (int.TryParse(avatarId.Substring(avatarId.IndexOf('_') + 1), out nAvatarId))
            {
                GOTNetworkManager.PlayerAccount.AvatarId = nAvatarId;
            }
        }

        void OnChallengeCreated()
        {
			UIManager.Instance._HideProcessingWindow();
            UIManager.Instance._ShowMessageWindow(Translate.GetTranslate("CHALLENGESEND"));
            // Hide also removes the observers.
            Hide();
        }

        /// <summary>
        /// The window stays open so another opponent can be picked.
        /// </summary>
        private void OnChallengeExist()
        {
            UIManager.Instance._HideProcessingWindow();
            UIManager.Instance._ShowMessageWindow(Translate.GetTranslate("CHALLENGE_ALREADY_EXIST"));
        }

    }
}
