/*
 * Displays one challenge in the challenges list and runs the remove, load or accept action the
 * player confirms on it. Assigning ChallangeRequest finds the opponent's id, asks for that
 * opponent's presence, and derives GameStatus from the request's status and current player, which
 * switches the row's icons. Presence messages, observed while the row is enabled, change the
 * online label only when they name that opponent. Actions go through a confirmation window that
 * calls PlayerConfirmed back; the row then waits for a reward-ad result before running the chosen
 * action in a coroutine, and accepting continues further in OnAvatarSelected once the avatar
 * picker reports a choice.
 */
using System;
using System.Collections;
using System.Linq;
using Prime31.MessageKit;
using UI.ModalWindows;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Panels_components.Challenges
{
    /// <summary>
    /// Implements IConfirmation so the confirmation window can call PlayerConfirmed or
    /// PlayerCanceled on this row; _dialogMode tells which action that confirmation belongs to.
    /// </summary>
    public class ChallengeRowView : ExtendedMonoBehaviour, IConfirmation
    {
        private ChallangeRequest _challangeRequest;
        public Image ChallengeImage;
        public GameObject Container;
        /// <summary>
        /// Set by RemoveChallenge or PlayChallenge just before the confirmation window opens, and
        /// read when the confirmed action runs.
        /// </summary>
        private DialogMode _dialogMode = DialogMode.REMOVE;
        private Enums.NetworkGameStatus _gameStatus;
        /// <summary>
        /// The opponent's id, filled by CheckIfOnline. Presence messages are matched against it,
        /// and SetStatus compares it with the challenger's id to learn who issued the challenge.
        /// </summary>
        private string _playFabId;
        /// <summary>
        /// The row whose acceptance waits for an avatar from the picker.
        /// </summary>
        private static ChallengeRowView _rowAwaitingAvatar;
        public Text OnlineText;
        public Image OpponentAvatarImage;
        public Text StatusText;
        public Image UpdateImage;
        public Text UserNameText;
        public Image WaitingImage;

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
        /// Two statuses mean the local player must act and show the active icons; the other two
        /// show the waiting icon. Any other value is still stored in _gameStatus before the
        /// exception is thrown.
        /// </summary>
        public Enums.NetworkGameStatus GameStatus
        {
            get { return _gameStatus; }
            set
            {
                _gameStatus = value;
                switch (value)
                {
                    case Enums.NetworkGameStatus.PendingPlayerAcceptance:
                        SetChallengeActive();
                        break;
                    case Enums.NetworkGameStatus.PendingOpponentAcceptance:
                        SetChallengeWaiting();
                        break;
                    case Enums.NetworkGameStatus.PlayersTurn:
                        SetChallengeActive();
                        break;
                    case Enums.NetworkGameStatus.OpponentsTurn:
                        SetChallengeWaiting();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("value", value, null);
                }
            }
        }

        public ChallangeRequest ChallangeRequest
        {
            get { return _challangeRequest; }
            set
            {
                _challangeRequest = value;
                // CheckIfOnline must run first, because SetStatus reads the _playFabId it fills.
                CheckIfOnline();
                SetStatus();
            }
        }

        public void PlayerConfirmed()
        {
            // The observer is added before the ad is requested, so a result posted during
            // ShowAddToProceed is still received.
            MessageKit<bool>.addObserver(MessageTypes.RewardAdsActionPerformed, StartPlayerConfirmationProcessing);
            Configuration.AccessConfiguration.ShowAddToProceed();
        }

        private void StartPlayerConfirmationProcessing(bool isAllowed)
        {
            // The observer removes itself on the first result, so each confirmation handles one ad
            // outcome; a refused ad (false) ends the action with nothing done.
            MessageKit<bool>.removeObserver(MessageTypes.RewardAdsActionPerformed, StartPlayerConfirmationProcessing);
            if (!isAllowed) return;
            StartCoroutine(ProcessPlayerConfirmation());
        }

        /// <summary>
        /// Cancelling changes nothing; _dialogMode keeps its value until the next RemoveChallenge
        /// or PlayChallenge call overwrites it.
        /// </summary>
        public void PlayerCanceled()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            MessageKit<string>.addObserver(MessageTypes.OnPlayerIsOnline, OnPlayerIsOnline);
            MessageKit<string>.addObserver(MessageTypes.OnPlayerIsOffline, OnPlayerIsOffline);
        }

        /// <summary>
        /// Unsubscribes on disable and subscribes again on enable, so a row shown again keeps
        /// receiving presence updates.
        /// </summary>
        protected override void OnDisable()
        {
            MessageKit<string>.removeObserver(MessageTypes.OnPlayerIsOnline, OnPlayerIsOnline);
            MessageKit<string>.removeObserver(MessageTypes.OnPlayerIsOffline, OnPlayerIsOffline);
            base.OnDisable();
        }

        /// <summary>
        /// Each step waits for the end of a frame, so the work is spread across frames instead of
        /// running in one call.
        /// </summary>
        private IEnumerator ProcessPlayerConfirmation()
        {
            yield return new WaitForEndOfFrame();

            switch (_dialogMode)
            {
                case DialogMode.REMOVE:
                    yield return new WaitForEndOfFrame();
                    GOTNetworkManager.ChallangeManager.RemoveChallange(ChallangeRequest.Guid);
                    yield return new WaitForEndOfFrame();
                    GOTNetworkManager.ChallangeManager.FetchAllChallanges();
                    yield return new WaitForEndOfFrame();
                    Container.SetActive(false);
                    yield return new WaitForEndOfFrame();
                    break;
                case DialogMode.PLAY:
                    yield return new WaitForEndOfFrame();
                    Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.LaunchingGame);
                    yield return new WaitForEndOfFrame();
                    // The stored save is unzipped to a JSON string and parsed into a
                    // SaveDataTemplate, which is also put back on the request; if parsing gives
                    // null, LaunchGame still runs with a null configuration.
                    var saveData =
                        JsonUtility.FromJson<GameBoard.Logic.LoadAndSave.SaveDataTemplate>(
                            SaveData.Zipper.UnzipStringToString(ChallangeRequest.SaveDataToSave));
                    yield return new WaitForEndOfFrame();
                    ChallangeRequest.SaveData = saveData;
                    var gameConfiguration = saveData != null ? saveData.CreateGamePlayConfiguration() : null;
                    yield return new WaitForEndOfFrame();
                    GOTNetworkManager.ChallangeManager.LaunchGame(gameConfiguration, ChallangeRequest);
                    yield return new WaitForEndOfFrame();
                    break;
                case DialogMode.ACCEPT_CHALLENGE:
                    // Accepting the challenge finishes in OnAvatarSelected, once the player has
                    // chosen an avatar in the picker; a row whose picker was closed unused, even
                    // one a rebuilt list has destroyed since, no longer waits for it.
                    if (!ReferenceEquals(_rowAwaitingAvatar, null))
                        MessageKit<int, string>.removeObserver(MessageTypes.OnAvatarSelected, _rowAwaitingAvatar.OnAvatarSelected);
                    // Because the field is static, only one row waits at a time; accepting on a
                    // second row takes over the pending avatar choice.
                    _rowAwaitingAvatar = this;
                    MessageKit<int, string>.addObserver(MessageTypes.OnAvatarSelected, OnAvatarSelected);
                    Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.ModalAvatarIconPicker);
                    break;
                default:
                    // Only the three DialogMode values are handled; any other value ends the
                    // coroutine with an exception.
                    throw new ArgumentOutOfRangeException();
            }

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Passes this row as the confirmation target, so confirming leads back to PlayerConfirmed
        /// with REMOVE selected.
        /// </summary>
        public void RemoveChallenge()
        {
            _dialogMode = DialogMode.REMOVE;
            Singleton<UIManager>.Instance._ShowConfirmationWindow(this, Translate.GetTranslate("REMOVE_CHALLENGE_TITLE"),
                Translate.GetTranslate("REMOVE_CHALLNGE_DESC"), Translate.GetTranslate("REMOVE"));
        }

        /// <summary>
        /// A challenge waiting for the local player's answer opens the accept dialog. Otherwise an
        /// "Accepted" status opens the load dialog on either player's turn. A pending challenge the
        /// local player sent opens nothing.
        /// </summary>
        public void PlayChallenge()
        {
            if (GameStatus == Enums.NetworkGameStatus.PendingPlayerAcceptance)
            {
                _dialogMode = DialogMode.ACCEPT_CHALLENGE;
                Singleton<UIManager>.Instance._ShowConfirmationWindow(this,
                    Translate.GetTranslate("ACCEPT_CHALLENGE_TITLE"), Translate.GetTranslate("ACCEPT_CHALLENGE_DESC"),
                    Translate.GetTranslate("ACCEPT"));
            }
            else if (_challangeRequest.Status == ChallangeStatus.Accepted.ToString())
            {
                _dialogMode = DialogMode.PLAY;
                Singleton<UIManager>.Instance._ShowConfirmationWindow(this,
                    Translate.GetTranslate("LOAD_CHALLENGE_TITLE"), Translate.GetTranslate("LOAD_CHALLENGE_DESC"),
                    Translate.GetTranslate("PLAY"));
            }
        }

        private void SetStatus()
        {
            var statusText = string.Empty;
            // CurrentPlayer is treated as one-based, with 0 mapped to the first entry: for
            // example, 2 gives Players[1], and both 0 and 1 give Players[0].
            var challangePlayerIndex = ChallangeRequest.CurrentPlayer == 0 ? 0 : ChallangeRequest.CurrentPlayer - 1;
            // A status other than "Accepted" or "Pendding" leaves statusText empty and GameStatus
            // unchanged, so the label shows only the translated STATUS word and a colon.
            switch (ChallangeRequest.Status)
            {
                case "Accepted":
                    if (ChallangeRequest.Players[challangePlayerIndex].PlayFabId ==
                        GOTNetworkManager.PlayerAccount.Remote.PlayFabId)
                    {
                        statusText = Translate.GetTranslate("YOURTURN");
                        GameStatus = Enums.NetworkGameStatus.PlayersTurn;
                    }
                    else
                    {
                        statusText = Translate.GetTranslate("AWAITING");
                        GameStatus = Enums.NetworkGameStatus.OpponentsTurn;
                    }
                    break;
                case "Pendding":
                    // This needs a player flagged IsChallanger; with none, challanger is null and
                    // reading its PlayFabId throws.
                    var challanger = ChallangeRequest.Players.FirstOrDefault(x => x.IsChallanger);
                    // If the challenger is not the opponent, the local player sent the challenge
                    // and is waiting; otherwise the opponent sent it and the local player must
                    // accept.
                    if (challanger.PlayFabId != _playFabId)
                    {
                        statusText = Translate.GetTranslate("STATUS_PENDING").ToLower();
                        GameStatus = Enums.NetworkGameStatus.PendingOpponentAcceptance;
                    }
                    else
                    {
                        statusText = Translate.GetTranslate("STATUS_ACCEPT_CHALLENGE").ToLower();
                        GameStatus = Enums.NetworkGameStatus.PendingPlayerAcceptance;
                    }
                    break;
            }
            StatusText.text = Translate.GetTranslate("STATUS").ToLower() + ": " + statusText;
        }

        private void CheckIfOnline()
        {
            // Picks the first player whose id differs from the local player's; if there is no such
            // player, FirstOrDefault gives null and reading PlayFabId throws.
            _playFabId =
                _challangeRequest.Players.FirstOrDefault(
                    x => x.PlayFabId != GOTNetworkManager.PlayerAccount.Remote.PlayFabId).PlayFabId;
            // The label does not change here; it changes only when an OnPlayerIsOnline or
            // OnPlayerIsOffline message names this id.
            GOTNetworkManager.CheckUserOnlineStatus(_playFabId);
        }

        /// <summary>
        /// Active: the challenge and update icons are shown and the waiting icon is hidden.
        /// SetChallengeWaiting does the reverse.
        /// </summary>
        private void SetChallengeActive()
        {
            ChallengeImage.gameObject.SetActive(true);
            WaitingImage.gameObject.SetActive(false);
            UpdateImage.gameObject.SetActive(true);
        }

        private void SetChallengeWaiting()
        {
            ChallengeImage.gameObject.SetActive(false);
            WaitingImage.gameObject.SetActive(true);
            UpdateImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every row observes the same broadcast, so each one filters on its own opponent's id and
        /// ignores the rest.
        /// </summary>
        protected void OnPlayerIsOffline(string playfabId)
        {
            if (playfabId == _playFabId)
            {
                IsOnline = false;
            }
        }

        protected void OnPlayerIsOnline(string playfabId)
        {
            if (playfabId == _playFabId)
            {
                IsOnline = true;
            }
        }

        /// <summary>
        /// The chosen avatar id is stored on the local player's entry. The row then
        /// shows as waiting, and the accepted status is synced.
        /// </summary>
        private void OnAvatarSelected(int playerId, string avatarId)
        {
            // Removed first, so one picker choice completes one acceptance; _rowAwaitingAvatar
            // still names this row until another accept replaces it.
            MessageKit<int, string>.removeObserver(MessageTypes.OnAvatarSelected, OnAvatarSelected);
            // First throws if the local player is missing from Players.
            ChallangeRequest.Players.First(x => x.PlayFabId == GOTNetworkManager.PlayerAccount.Remote.PlayFabId)
                .AvatarId = avatarId;
            GameStatus = Enums.NetworkGameStatus.OpponentsTurn;
            GOTNetworkManager.ChallangeManager.SyncChallengeStatus(ChallangeRequest, ChallangeStatus.Accepted);
            Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("CHALLENGEANSWER"));
        }

        /// <summary>
        /// Selects which action ProcessPlayerConfirmation performs after the player confirms.
        /// </summary>
        private enum DialogMode
        {
            REMOVE,
            PLAY,
            ACCEPT_CHALLENGE
        }
    }
}
