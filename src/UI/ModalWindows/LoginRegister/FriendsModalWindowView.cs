/*
 * A modal window that lists the player's friends, adds and removes them, sends email invites, and
 * shows and answers challenges, driven by MessageKit notifications registered in Start. Show opens
 * the friends tab when the network manager reports online, and otherwise opens the login window.
 * The friends, invite and challenge tabs share two content containers that ClearContents empties
 * before each rebuild. Friend rows are built from GOTNetworkManager.PlayerAccount.Friends, and a
 * clicked row's position is kept in clickedFriendID and used later to index that same list.
 * Confirmation flags set by ShowDialog and ShowChallengeDialog decide what the matching answer
 * method does, and each answer method clears its flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using GameBoard.Logic.LoadAndSave;
using PlayFab;
using PlayFab.ClientModels;
using Prime31.MessageKit;
using GameBoard.Logic;
using System.Linq;

namespace UI.ModalWindows.LoginRegister
{
    public class FriendsModalWindowView : ModalWindowView
    {
        public GameObject btnInvite;
        public GameObject btnFrindsList;
        public GameObject btnMainMenu;
        public Text txtTitle;
        public Text txtConsole;
        public Text txtDialog;

        public Transform friendsContents;
        public RectTransform FriendLabelPrefab;

        public RectTransform addFriendContents;
        public RectTransform actionsPopup;

        public RectTransform challengesContents;
        public RectTransform btnChallengeList;
        public RectTransform challengeActions;

        /// <summary>
        /// Position in PlayerAccount.Friends of the last clicked row, set through the handler added
        /// by AddListener. It points at the right friend only while the list keeps the order it had
        /// when the rows were built.
        /// </summary>
        private int clickedFriendID;
        /// <summary>
        /// Set by ShowDialog for a removal. OnDialogClicked reads it to choose between removing and
        /// challenging, then clears it.
        /// </summary>
        private bool removeConfirmation;
        private bool challengeConfirmation;
        private bool acceptConfirmation;
        private bool declineConfirmation;

        private List<ChallangeRequest> challengeRequests;
        /// <summary>
        /// The pending challenge chosen in ShowChallengeOptions, which ShowChallengeDialog and
        /// ChallengeDialogAnswer act on.
        /// </summary>
        private ChallangeRequest currRequest;
        /// <summary>
        /// Online state per friend PlayFab id, filled by the online and offline observers; LoadFriends
        /// only colours a row when its id has an entry here.
        /// </summary>
        private Dictionary<string, bool> friendsStatus;

        protected override void Start()
        {
            friendsStatus = new Dictionary<string, bool>();
            MessageKit.addObserver(MessageTypes.OnFriendAddSuccessfull, OnFriendAddSuccessful);
            MessageKit<List<FriendInfo>>.addObserver(MessageTypes.OnFirendListRecieved, OnFriendListRecieved);
            MessageKit.addObserver(MessageTypes.OnFriendRemoveSuccessful, OnFriendRemoveSucccessful);
            MessageKit.addObserver(MessageTypes.OnChallangeCreated, OnChallengeSuccessful);
            MessageKit.addObserver(MessageTypes.OnChallangeExist, OnChallengeExists);
            MessageKit<string>.addObserver(MessageTypes.OnPlayerIsOnline, OnPlayerIsOnline);
            MessageKit<string>.addObserver(MessageTypes.OnPlayerIsOffline, OnPlayerIsOffline);
            // Every PlayFab error broadcast on this channel is shown in a message window with its
            // own text.
            MessageKit<PlayFabError>.addObserver(MessageTypes.OnPlayFabError, OnPlayFabErrorHandler);
            base.Start();
        }

        void OnPlayFabErrorHandler(PlayFabError playFabError)
        {
            UIManager.Instance._ShowMessageWindow(playFabError.ErrorMessage);
        }

        public override void Show()
        {
            // Players who are not online get the login/register window, and this window is not
            // shown.
            if (GOTNetworkManager.IsOnline)
            {
                base.Show();    
                // The window opens on the friends tab each time it is shown.
                OnFrindsListPressed();
            }
            else
            {
                UIManager.Instance._ShowModalWindow(ModalWindowType.LoginRegister, 0);
            }
        }

        public override void Hide()
        {
            base.Hide();
            // Rows are destroyed on hide, so the next Show rebuilds them from current data.
            ClearContents();
            addFriendContents.gameObject.SetActive(false);
        }

        void LoadFriends()
        {
            // index follows the position in Friends, so row n's button later looks up Friends[n].
            // An empty or null list leaves the container as the caller cleared it.
            int index = 0;
            if (GOTNetworkManager.PlayerAccount.Friends == null || GOTNetworkManager.PlayerAccount.Friends.Count == 0)
                return;
            foreach (FriendInfo fInfo in GOTNetworkManager.PlayerAccount.Friends)
            {
                RectTransform label = Instantiate(FriendLabelPrefab, Vector3.zero, Quaternion.identity);
                label.SetParent(friendsContents);
                label.localScale = new Vector3(1, 1, 1);
                // After parenting, the row is placed at the container's own local x and y with z
                // set to 0.
                label.localPosition = new Vector3(friendsContents.localPosition.x, friendsContents.localPosition.y, 0);
                // Child 1 of the row prefab holds the name text.
                label.GetChild(1).GetComponent<Text>().text = fInfo.TitleDisplayName;
                // A friend with a true entry is coloured green and one with a false entry red. A
                // friend with no entry keeps the prefab's colour.
                if (friendsStatus.ContainsKey(fInfo.FriendPlayFabId))
                {
                    if (friendsStatus[fInfo.FriendPlayFabId])
                    {
                        label.GetChild(1).GetComponent<Text>().color = Color.green;
                    }
                    else
                    {
                        label.GetChild(1).GetComponent<Text>().color = Color.red;
                    }
                }
                AddListener(label.GetComponent<Button>(), index);
                index++;
            }
        }

        /// <summary>
        /// Passing index as a parameter gives each lambda its own copy. Capturing the shared loop
        /// counter directly would leave every button holding the final count.
        /// </summary>
        void AddListener(Button b, int value)
        {
            b.onClick.AddListener(() => { ShowFriendOptions(value); });
        }

        public void OnInvitePressed()
        {
            txtTitle.text = "Invite Friends";
            ClearContents();
            addFriendContents.gameObject.SetActive(true);
            // Each status check answers later through OnPlayerIsOnline or OnPlayerIsOffline, so the
            // colours only show on the next rebuild of the list.
            // The list is null until the friends are received, as LoadFriends allows.
            if (GOTNetworkManager.PlayerAccount.Friends != null)
                foreach (FriendInfo fInfo in GOTNetworkManager.PlayerAccount.Friends)
                {
                    GOTNetworkManager.CheckUserOnlineStatus(fInfo.FriendPlayFabId);
                }
        }

        /// <summary>
        /// Friends tab: clears both containers, rebuilds the friend rows, and closes the invite
        /// panel and the action popup.
        /// </summary>
        public void OnFrindsListPressed()
        {
            txtTitle.text = "Friends";
            ClearContents();
            LoadFriends();
            addFriendContents.gameObject.SetActive(false);
            actionsPopup.gameObject.SetActive(false);
        }

        /// <summary>
        /// Children are copied into an array and then destroyed. Unity's Destroy takes effect at
        /// the end of the frame, so the old rows still count as children until then.
        /// </summary>
        void ClearContents()
        {
            Transform[] all = new Transform[friendsContents.childCount];
            for (int i = 0; i < all.Length; i++)
            {
                all[i] = friendsContents.GetChild(i);
            }
            for (int i = 0; i < all.Length; i++)
            {
                Destroy(all[i].gameObject);
            }

            all = new Transform[challengesContents.childCount];
            for (int i = 0; i < all.Length; i++)
            {
                all[i] = challengesContents.GetChild(i);
            }
            for (int i = 0; i < all.Length; i++)
            {
                Destroy(all[i].gameObject);
            }
            // Child 0 of the friend popup holds the action buttons and child 1 the confirmation
            // dialog. Closing both, and both challenge panels, keeps any dialog from staying open
            // across tabs.
            actionsPopup.GetChild(1).gameObject.SetActive(false);
            actionsPopup.GetChild(0).gameObject.SetActive(false);
            challengeActions.GetChild(0).gameObject.SetActive(false);
            challengeActions.GetChild(1).gameObject.SetActive(false);
        }

        public void AddFriend(InputField i)
        {
            if (i.text.Any(c => c == '@'))
            {
                GOTNetworkManager.PlayerAccount.AddFriend(string.Empty, string.Empty, i.text, string.Empty);
            }
            else
            {
                GOTNetworkManager.PlayerAccount.AddFriend(string.Empty, i.text, string.Empty, string.Empty);
            }
            i.text = string.Empty;
        }

        public void InviteToGoT(InputField i)
        {
            // Only the presence of '@' is checked. "name@" is passed on to Send, while "name"
            // shows the not-recognised message.
            if (i.text.Any(c => c == '@'))
            {
                Tools.SendMail.Send(Translate.GetTranslate("_MAIL.MAIL_TITLE"), Translate.GetTranslate("_MAIL.MAIL_CONTENT"), i.text);
            }
            else
            {
                ConsoleShow(Translate.GetTranslate("_LOBBY.EMAIL_NOT_RECONGINZED"));
            }
            i.text = string.Empty;
        }

        void OnFriendAddSuccessful()
        {
            // The list is fetched again; the reply arrives in OnFriendListRecieved, which rebuilds
            // the rows.
            GOTNetworkManager.PlayerAccount.GetFriendList(true, true);
            ConsoleShow("Friend added sucesfully.");
        }
        void ConsoleShow(string msg)
        {
            txtConsole.text = msg;
            StartCoroutine(ConsoleFadeOut());
        }

        /// <summary>
        /// Sets the text to opaque white, holds it for 3 seconds, then lowers alpha by 0.1 every
        /// 0.1 seconds. It takes about ten steps, roughly one second, to become transparent.
        /// </summary>
        IEnumerator ConsoleFadeOut()
        {
            txtConsole.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(3f);
            while (txtConsole.color.a > 0f)
            {
                txtConsole.color = new Color(1f, 1f, 1f, txtConsole.color.a - 0.1f);
                yield return new WaitForSeconds(0.1f);
            }
        }

        void OnFriendRemoveSucccessful()
        {
            GOTNetworkManager.PlayerAccount.GetFriendList(true, true);
            ConsoleShow("Friend removed sucesfully.");
        }

        /// <summary>
        /// Rebuilds the friends tab unless the invite panel is open. Rows come from
        /// PlayerAccount.Friends, not from the friends argument.
        /// </summary>
        void OnFriendListRecieved(List<FriendInfo> friends)
        {
            btnMainMenu.SetActive(true);
            if (!addFriendContents.gameObject.activeSelf)
                OnFrindsListPressed();
            foreach (FriendInfo fInfo in friends)
            {
                // A newly seen friend gets a false entry, so its row shows red until a status
                // reply arrives and a later rebuild runs.
                if (!friendsStatus.ContainsKey(fInfo.FriendPlayFabId))
                    friendsStatus.Add(fInfo.FriendPlayFabId, false);
                GOTNetworkManager.CheckUserOnlineStatus(fInfo.FriendPlayFabId);
            }
        }

        void ShowFriendOptions(int id)
        {
            // id is the row position captured by AddListener. Showing child 0 opens the popup on
            // its action buttons.
            clickedFriendID = id;
            actionsPopup.gameObject.SetActive(true);
            actionsPopup.GetChild(0).gameObject.SetActive(true);
        }

        /// <summary>
        /// A true answer removes the friend if removeConfirmation is set and otherwise sends a
        /// challenge, then closes both popup panels. A false answer goes back to the action
        /// buttons. Both flags are cleared either way, so the next dialog starts fresh.
        /// </summary>
        public void OnDialogClicked(bool val)
        {
            if (val)
            {
                if (removeConfirmation)
                {
                    RemoveFriend();
                }
                else
                {
                    // Runs for every confirmation that is not a removal. It challenges the clicked
                    // friend and passes an empty string array.
                    GOTNetworkManager.ChallangeManager.CreateChallange(GOTNetworkManager.PlayerAccount.Friends[clickedFriendID].FriendPlayFabId, new string[0]);
                }
                actionsPopup.GetChild(1).gameObject.SetActive(false);
                actionsPopup.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                actionsPopup.GetChild(1).gameObject.SetActive(false);
                actionsPopup.GetChild(0).gameObject.SetActive(true);
            }
            removeConfirmation = false;
            challengeConfirmation = false;
        }

        /// <summary>
        /// Switches the popup from the action buttons to the dialog. It records which action a
        /// later true answer in OnDialogClicked should carry out.
        /// </summary>
        public void ShowDialog(bool isRemoval)
        {
            actionsPopup.GetChild(0).gameObject.SetActive(false);
            actionsPopup.GetChild(1).gameObject.SetActive(true);
            if (isRemoval)
            {
                txtDialog.text = "Remove " + GOTNetworkManager.PlayerAccount.Friends[clickedFriendID].TitleDisplayName + " from friends?";
                removeConfirmation = true;
            }
            else
            {
                txtDialog.text = "Challenge " + GOTNetworkManager.PlayerAccount.Friends[clickedFriendID].TitleDisplayName + "?";
                challengeConfirmation = true;
            }

        }

        public void RemoveFriend()
        {
            // Uses the row position saved in clickedFriendID. The success notification then
            // triggers a fresh list fetch.
            GOTNetworkManager.PlayerAccount.RemoveFriend(GOTNetworkManager.PlayerAccount.Friends[clickedFriendID].FriendPlayFabId);
        }

        void OnChallengeSuccessful()
        {
            ConsoleShow("Challenge request sent!");
        }

        void OnChallengeExists()
        {
            ConsoleShow("This friend is Challenged already!");
        }

        /// <summary>
        /// Challenges tab: clears the containers, closes the friend panels, lists the challenges
        /// and asks for each friend's online status.
        /// </summary>
        public void OnChallangesPressed()
        {
            txtTitle.text = "Challenges";
            ClearContents();
            addFriendContents.gameObject.SetActive(false);
            actionsPopup.gameObject.SetActive(false);
            ShowChallenges();
            // The list is null until the friends are received, as LoadFriends allows.
            if (GOTNetworkManager.PlayerAccount.Friends != null)
                foreach (FriendInfo fInfo in GOTNetworkManager.PlayerAccount.Friends)
                {
                    GOTNetworkManager.CheckUserOnlineStatus(fInfo.FriendPlayFabId);
                }
        }

        /// <summary>
        /// Outgoing challenges are labelled "To:" with the name from Players[1]. Incoming ones are
        /// labelled "From:" with Players[0], and only incoming rows get a click handler.
        /// </summary>
        void ShowChallenges()
        {
            foreach (ChallangeRequest challenge in GOTNetworkManager.ChallangeManager.GetChallangeWhereIAmChallanger(ChallangeStatus.Declined, true))
            {
                RectTransform btn = Instantiate(btnChallengeList, Vector3.zero, Quaternion.identity);
                btn.SetParent(challengesContents);
                btn.localScale = new Vector3(1, 1, 1);
                btn.GetChild(1).GetComponent<Text>().text = "To: " + GOTNetworkManager.PlayerAccount.PlayfabIDToFriendName(challenge.Players[1].PlayFabId) + "\n Status: " + challenge.Status;
            }
            foreach (ChallangeRequest challenge in GOTNetworkManager.ChallangeManager.GetChallangeWhereIWasChallanged(ChallangeStatus.Declined, true))
            {
                RectTransform btn = Instantiate(btnChallengeList, Vector3.zero, Quaternion.identity);
                btn.SetParent(challengesContents);
                btn.localScale = new Vector3(1, 1, 1);
                btn.GetChild(1).GetComponent<Text>().text = "From: " + GOTNetworkManager.PlayerAccount.PlayfabIDToFriendName(challenge.Players[0].PlayFabId) + "\n Status: " + challenge.Status;
                AddChallengeListener(btn.GetComponent<Button>(), challenge);
            }
        }

        /// <summary>
        /// As with AddListener, the parameter gives each button its own request.
        /// </summary>
        void AddChallengeListener(Button b, ChallangeRequest request)
        {
            b.onClick.AddListener(() => { ShowChallengeOptions(request); });
        }

        void ShowChallengeOptions(ChallangeRequest request)
        {
            // The status string picks the branch. "Accepted" loads and launches the game,
            // "Pendding" opens the accept/decline buttons, and any other status only shows a
            // message.
            switch (request.Status)
            {
                case "Accepted":
                    ConsoleShow("Loading game...");
                    // The stored save string is unzipped and parsed as a SaveDataTemplate. If
                    // parsing yields null, config is null and LaunchGame receives null.
                    var template = JsonUtility.FromJson<SaveDataTemplate>(SaveData.Zipper.UnzipStringToString(request.SaveDataToSave));
                    var config = template != null ? template.CreateGamePlayConfiguration() : null;
                    request.SaveData = template;
                    GOTNetworkManager.ChallangeManager.LaunchGame(config, request);
                    break;
                case "Pendding":
                    challengeActions.gameObject.SetActive(true);
                    challengeActions.GetChild(0).gameObject.SetActive(true);
                    challengeActions.GetChild(1).gameObject.SetActive(false);
                    currRequest = request;
                    break;
                default:
                    ConsoleShow("You already answered this Challenge.");

                    break;
            }
        }

        /// <summary>
        /// Replaces the accept/decline buttons with the dialog and names the challenger from
        /// Players[0]. isAccept decides which flag a later answer in ChallengeDialogAnswer acts on.
        /// </summary>
        public void ShowChallengeDialog(bool isAccept)
        {
            challengeActions.GetChild(1).gameObject.SetActive(true);
            challengeActions.GetChild(0).gameObject.SetActive(false);
            if (isAccept)
            {
                challengeActions.GetChild(1).GetChild(1).GetComponent<Text>().text = "Accept " + GOTNetworkManager.PlayerAccount.PlayfabIDToFriendName(currRequest.Players[0].PlayFabId) + "'s Challenge?";
                acceptConfirmation = true;
            }
            else
            {
                challengeActions.GetChild(1).GetChild(1).GetComponent<Text>().text = "Decline " + GOTNetworkManager.PlayerAccount.PlayfabIDToFriendName(currRequest.Players[0].PlayFabId) + "'s Challenge?";
                declineConfirmation = true;
            }
        }

        /// <summary>
        /// A yes answer sends the status chosen by the set flag, closes both panels and rebuilds
        /// the tab. A no answer returns to the accept/decline buttons. In both cases the flags are
        /// cleared and a timed refresh starts.
        /// </summary>
        public void ChallengeDialogAnswer(bool isPositive)
        {
            if (isPositive)
            {
                if (acceptConfirmation)
                {
                    GOTNetworkManager.ChallangeManager.SyncChallengeStatus(currRequest, ChallangeStatus.Accepted);
                }
                else if (declineConfirmation)
                {
                    GOTNetworkManager.ChallangeManager.SyncChallengeStatus(currRequest, ChallangeStatus.Declined);
                }
                challengeActions.GetChild(0).gameObject.SetActive(false);
                challengeActions.GetChild(1).gameObject.SetActive(false);

                OnChallangesPressed();
            }
            else
            {
                challengeActions.GetChild(0).gameObject.SetActive(true);
                challengeActions.GetChild(1).gameObject.SetActive(false);
            }
            declineConfirmation = false;
            acceptConfirmation = false;
            StartCoroutine(RefreshChallenges());
        }

        /// <summary>
        /// Makes six passes one second apart, about six seconds in all. Each pass rebuilds the
        /// challenges tab only when it currently has rows, so status changes that arrive in that
        /// time appear without another click.
        /// </summary>
        IEnumerator RefreshChallenges()
        {
            int tries = 6;
            int current = 0;
            while (current < tries)
            {
                if (challengesContents.childCount > 0)
                {
                    OnChallangesPressed();
                }
                yield return new WaitForSeconds(1);
                current++;
            }
        }

        /// <summary>
        /// Adds the id or overwrites its entry. The row colour changes only on the next
        /// LoadFriends.
        /// </summary>
        void OnPlayerIsOffline(string playfabID)
        {
            if (friendsStatus.ContainsKey(playfabID))
            {
                friendsStatus[playfabID] = false;
            }
            else
            {
                friendsStatus.Add(playfabID, false);
            }
        }

        /// <summary>
        /// Same as OnPlayerIsOffline with true. A friend marked online turns green on the next
        /// rebuild.
        /// </summary>
        void OnPlayerIsOnline(string playfabID)
        {
            if (friendsStatus.ContainsKey(playfabID))
            {
                friendsStatus[playfabID] = true;
            }
            else
            {
                friendsStatus.Add(playfabID, true);
            }
        }
    }
}
