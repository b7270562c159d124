/*
 * Lists the player's friends as selectable rows in a modal picker. Show subscribes to the
 * friend-list and friend-selected messages, then starts LoadFriends, which rebuilds the rows from
 * GOTNetworkManager.PlayerAccount.Friends one per frame behind a processing window. When a friend
 * list arrives, OnFriendListRecieved resets the online-status map, requests each friend's status
 * and restarts the load. Selecting a friend hides the window and removes both subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Panels_components.Friends;
using PlayFab.ClientModels;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ModalWindows
{
    public class FriendForChallengePickerModalWindowView : ModalWindowView
    {

        #region Public

        public Transform ListGridContainer;
        public RectTransform FriendButtonItemPrefab;

        /// <summary>
        /// Online flag per PlayFab id. It is filled with false for each friend when a list arrives
        /// and read when a row is built.
        /// </summary>
        private Dictionary<string, bool> friendsStatuses;
        #endregion

        /// <summary>
        /// Rows now on screen, kept so Clear can destroy them before a rebuild.
        /// </summary>
        private List<FriendRowView> friendsItems;

        #region Initialization

        public FriendForChallengePickerModalWindowView()
        {
        }

        #endregion

        public override void Show()
        {
            MessageKit<List<FriendInfo>>.addObserver(MessageTypes.OnFirendListRecieved, OnFriendListRecieved);
            MessageKit<string>.addObserver(MessageTypes.OnFriendSelected, Hide);
            base.Show();
            // Started by name, so a list that arrives while it runs starts it anew.
            StopCoroutine("LoadFriends");
            StartCoroutine("LoadFriends");
        }

        /// <summary>
        /// Handler for OnFriendSelected; the string payload is ignored. It unsubscribes itself, and
        /// the parameterless Hide then removes the friend-list observer.
        /// </summary>
        private void Hide(string parameter)
        {
            MessageKit<string>.removeObserver(MessageTypes.OnFriendSelected, Hide);
            Hide();
        }

        public override void Hide()
        {
            MessageKit<List<FriendInfo>>.removeObserver(MessageTypes.OnFirendListRecieved, OnFriendListRecieved);
            base.Hide();
        }

        protected override void Start()
        {
            // LoadFriends, Clear and OnFriendListRecieved all use these collections, so they need
            // Start to have run first.
            friendsStatuses = new Dictionary<string, bool>();
            friendsItems = new List<FriendRowView>();
            base.Start();
        }


        public void Refresh()
        {
            StopCoroutine("LoadFriends");
            StartCoroutine("LoadFriends");
        }

        protected System.Collections.IEnumerator LoadFriends()
        {
            // Each step waits for the end of a frame so the processing window is drawn before the
            // old rows are destroyed and new ones built.
            yield return new WaitForEndOfFrame();
            Singleton<UIManager>.Instance._ShowProcessingWindow();
            yield return new WaitForEndOfFrame();
            Clear();
            yield return new WaitForEndOfFrame();
            // With no friends the list stays empty, and the processing window is closed before
            // stopping.
            if (GOTNetworkManager.PlayerAccount.Friends == null ||
                GOTNetworkManager.PlayerAccount.Friends.Count == 0)
            {
                Singleton<UIManager>.Instance._HideProcessingWindow();
                yield break;
            }
            for (int i = 0; i < GOTNetworkManager.PlayerAccount.Friends.Count; i++)
            {
                // One row per frame, so 30 friends take about 30 frames to build.
                yield return new WaitForEndOfFrame();
                FriendInfo friend = GOTNetworkManager.PlayerAccount.Friends[i];
                RectTransform friendItem = CreateNewFriendItem();

                FriendRowView friendRowView = friendItem.GetComponent<FriendRowView>();

                SetFriendItem(friendRowView, friend);

                friendsItems.Add(friendRowView);
            }

            yield return new WaitForEndOfFrame();
            Singleton<UIManager>.Instance._HideProcessingWindow();
        }

        void Clear()
        {
            // Destroys every row's GameObject, then empties the list so the next load starts from
            // nothing.
            for (int i = 0; i < friendsItems.Count; i++)
            {
                GameObject.Destroy(friendsItems[i].gameObject);
            }
            friendsItems.Clear();
        }

        void SetFriendItem(FriendRowView friendRowView, FriendInfo friend)
        {
            friendRowView.UserNameText.text = friend.TitleDisplayName;
            friendRowView.PlayFabId = friend.FriendPlayFabId;
            friendRowView.AvatarImage.sprite =
                Singleton<AddonManager>.Instance.GetFriendAvatarByPlayFabId(friend.FriendPlayFabId);
            // FirstOrDefault yields a default pair when the id has no entry, so such a friend
            // reads as offline (false).
            friendRowView.IsOnline = friendsStatuses.FirstOrDefault(x => x.Key == friend.FriendPlayFabId).Value;
            friendRowView.ActiveSelectPlayerForPickerWindow();
        }

        #region Creating friend item

        RectTransform CreateNewFriendItem()
        {
            RectTransform item = Instantiate(FriendButtonItemPrefab, Vector3.zero, Quaternion.identity);
            
            // SetParent keeps the world transform, which is why scale and local position are set
            // again afterwards.
            item.SetParent(ListGridContainer);
            item.localScale = new Vector3(1, 1, 1);
            item.localPosition = new Vector3(ListGridContainer.localPosition.x, ListGridContainer.localPosition.y, 0);

            return item;
        }

        #endregion

        private void OnFriendListRecieved(List<FriendInfo> friends)
        {
            // Ids in the list must be distinct, since Add throws on a repeated key. Each friend
            // starts as offline while its status check is requested, and Refresh then rebuilds the
            // rows.
            friendsStatuses.Clear();
            foreach (var friend in friends)
            {
                friendsStatuses.Add(friend.FriendPlayFabId, false);
                GOTNetworkManager.CheckUserOnlineStatus(friend.FriendPlayFabId);
            }
            Refresh();
        }

        private void OnFriendSelected()
        {
            Hide();
        }
    }
}
