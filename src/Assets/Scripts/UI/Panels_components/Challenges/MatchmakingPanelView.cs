/*
 * A modal where the player picks an avatar and a background, switches whether they accept
 * matchmaking challenges, and starts a matchmaking search. Show applies the default background and
 * the stored or default avatar, then subscribes to the picker and matchmaking-found messages; Hide
 * unsubscribes. The choices are kept in _playersAvatarId and _backgroundId and passed to
 * SearchMatchmakingPlayer. A found-player message closes the processing window, shows a message
 * and hides the modal.
 */
using System.Collections;
using Prime31.MessageKit;
using UI.ModalWindows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Panels_components.Challenges
{
    public class MatchmakingPanelView : ModalWindowView
    {
        public Image BackgroundIcon;
        public Image AvatarImage;
        public Image MatchmakingAcceptedCheck;
        public Button StartChallenge;
        private readonly bool dlcAvailable;

        private string _playersAvatarId = string.Empty;
        private string _backgroundId = string.Empty;

        public string PlayFabId { get; set; }

        public override void Show()
        {
            base.Show();
            OnBackgroundSelected(Singleton<AddonManager>.Instance.GetDefaultBackgroundId()); 
            // A stored AvatarId of 0 or more becomes an item id, for example 3 becomes "avatar_3",
            // which OnAvatarSelected parses back and stores again.
            if (GOTNetworkManager.PlayerAccount.AvatarId > -1)
            {
                OnAvatarSelected(0, "avatar_" + GOTNetworkManager.PlayerAccount.AvatarId);
            }
            else
            {
                OnAvatarSelected(0, Singleton<AddonManager>.Instance.GetDefaultAvatarId());
            }
            MatchmakingAcceptedCheck.enabled = GameOptions.IsMatchmakingEnabled;
            MessageKit<int, string>.addObserver(MessageTypes.OnAvatarSelected, OnAvatarSelected);
            MessageKit<string>.addObserver(MessageTypes.OnBackgroundSelected, OnBackgroundSelected);
            MessageKit<string>.addObserver(MessageTypes.OnPlayerFoundInMatchmaking, OnPlayerFoundInMatchmaking);
            UIManager._ShowFade();
        }

        public override void Hide()
        {
            base.Hide();
            UIManager._HideFade();
            MessageKit<string>.removeObserver(MessageTypes.OnPlayerFoundInMatchmaking, OnPlayerFoundInMatchmaking);
            MessageKit<int, string>.removeObserver(MessageTypes.OnAvatarSelected, OnAvatarSelected);
            MessageKit<string>.removeObserver(MessageTypes.OnBackgroundSelected, OnBackgroundSelected);
        }

        public void SelectAvatar()
        {
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.ModalAvatarIconPicker);
        }

        public void SelectBackground()
        {
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.Backgrounds);
        }

        public void CreateChallenge()
        {
            // A search starts only while the player accepts matchmaking; otherwise a message
            // explains why nothing happens.
            if(GameOptions.IsMatchmakingEnabled)
                StartCoroutine(ProcessNewChallengeCreation());
            else
                Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("ACCEPT_MATCHMAKING_CHALLENGES"));
        }

        /// <summary>
        /// Switches the server-side matchmaking membership and the local GameOptions flag together,
        /// then updates the check mark to match.
        /// </summary>
        public void MatchmakingAcceptPressed()
        {
            if (GameOptions.IsMatchmakingEnabled)
            {
                GOTNetworkManager.ChallangeManager.RemoveFromMatchmaking();
                GameOptions.IsMatchmakingEnabled = false;
            }
            else
            {
                GOTNetworkManager.ChallangeManager.AddToMatchmaking();
                GameOptions.IsMatchmakingEnabled = true;
                Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("ACCEPTING_MATCHMAKING_CHALLENGES_DESC"));
            }
            MatchmakingAcceptedCheck.enabled = GameOptions.IsMatchmakingEnabled;
        }

        /// <summary>
        /// The processing window opened here stays until OnPlayerFoundInMatchmaking hides it.
        /// </summary>
        private IEnumerator ProcessNewChallengeCreation()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Singleton<UIManager>.Instance._ShowProcessingWindow();
            yield return new WaitForEndOfFrame();
            GOTNetworkManager.ChallangeManager.SearchMatchmakingPlayer(_playersAvatarId, _backgroundId, new string[0]);
            yield return new WaitForEndOfFrame();
        }

        private void OnBackgroundSelected(string backgroundId)
        {
            _backgroundId = backgroundId;
            // The id must match an item in AddonManager's Items for its icon to be read.
            BackgroundIcon.sprite = Singleton<AddonManager>.Instance.Items.Find(i => i.Id == backgroundId).IconSprite;
        }

        private void OnAvatarSelected(int playerId, string avatarId)
        {
            // Choosing the same avatar again returns at once. Because _playersAvatarId starts
            // empty, the first selection after the modal is created always applies.
            if(_playersAvatarId == avatarId)
                return;
            _playersAvatarId = avatarId;
            AvatarImage.sprite =
                Singleton<AddonManager>.Instance.Items.Find(
                    i => i.Id == avatarId).IconSprite;
            int result;
            // The digits after the first underscore are stored: "avatar_12" gives 12. With no
            // underscore, IndexOf returns -1 and the whole id is parsed, so a non-numeric id
            // leaves AvatarId unchanged.
            if (int.TryParse(avatarId.Substring(avatarId.IndexOf('_')+1), out result))
            {
                GOTNetworkManager.PlayerAccount.AvatarId = result;
            }
        }

        private void OnPlayerFoundInMatchmaking(string result)
        {
            Singleton<UIManager>.Instance._HideProcessingWindow();
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("MATCHMAKING_CHALLENGE_FOUND"));
            // Hide also removes this observer, so a later match found after the modal closes does
            // not reach it.
            Hide();   
        }
    }
}
