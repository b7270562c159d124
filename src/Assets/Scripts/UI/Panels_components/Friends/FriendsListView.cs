/*
 * Keeps a list of friend rows in step with the logged-in player's friends and their online flags,
 * driven by MessageKit events. Show either sends a logged-out player to the login window or asks
 * the account to fetch friends. The friend-list message resets every known friend to offline, asks
 * the network manager for each friend's status, then rebuilds the rows in a coroutine. Online and
 * offline messages write into friendsStatuses, which outlives the rows, so a row built after a
 * status reply still picks up the right flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Panels_components.Friends
{
    public class FriendsListView : PanelView
    {
        public Transform ParentGrid;
        public RectTransform FriendItemPrefab;

        /// <summary>
        /// Online flag for each friend PlayFab id. It is kept across rebuilds so LoadFriends can
        /// apply statuses that arrived earlier.
        /// </summary>
        private Dictionary<string, bool> friendsStatuses;
        /// <summary>
        /// Rows currently in ParentGrid. Clear destroys exactly these, and SetFriendItemStatus
        /// searches them by PlayFabId.
        /// </summary>
        private List<FriendRowView> friendsItems;
        protected override void Start()
        {
            friendsStatuses = new Dictionary<string, bool>();
            friendsItems = new List<FriendRowView>();
            base.Start();
        }

        void OnEnable()
        {
            // Each subscription is paired with a removal in OnDisable, so a disabled panel
            // receives no list or status messages.
            MessageKit<List<FriendInfo>>.addObserver(MessageTypes.OnFirendListRecieved, OnFriendListRecieved);
            MessageKit.addObserver(MessageTypes.OnFriendsListRecievedSuccessful, OnFirendListRecievedSuccessful);

            MessageKit<string>.addObserver(MessageTypes.OnPlayerIsOnline, OnPlayerIsOnline);
            MessageKit<string>.addObserver(MessageTypes.OnPlayerIsOffline, OnPlayerIsOffline);
        }

        void OnDisable()
        {
            MessageKit<List<FriendInfo>>.removeObserver(MessageTypes.OnFirendListRecieved, OnFriendListRecieved);
            MessageKit.removeObserver(MessageTypes.OnFriendsListRecievedSuccessful, OnFirendListRecievedSuccessful);

            MessageKit<string>.removeObserver(MessageTypes.OnPlayerIsOnline, OnPlayerIsOnline);
            MessageKit<string>.removeObserver(MessageTypes.OnPlayerIsOffline, OnPlayerIsOffline);
        }

        /// <summary>
        /// Unlike the base Show, it leaves ContainerGameObject alone. It only checks for a login
        /// and skips the fetch when the account reports friends already fetched.
        /// </summary>
        public override void Show()
        {
            if (GOTNetworkManager.PlayerAccount == null)
            {
                // player is not logged in, so show login/register window
                GoBack();  //revert lastPanel to previous one (before friends list came up
                Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.LoginRegister);
                return;
            }

            if (!GOTNetworkManager.PlayerAccount.IsFriendsFetched)
            {
                //Fetch friends
                GOTNetworkManager.PlayerAccount.GetFriendList(true, true);
            }
        }

        public void Invite()
        {
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.AddFriend);
        }

        public void Refresh()
        {
            StartCoroutine(LoadFriends());
        }

        IEnumerator LoadFriends()
        {
            Singleton<UIManager>.Instance._ShowProcessingWindow();

            // Yielding to the end of the frame lets the processing window render before rows are
            // torn down and rebuilt.
            yield return new WaitForEndOfFrame();
            
            Clear();
            
            // With no friends the grid stays empty after Clear, and the processing window is
            // closed before leaving.
            if (GOTNetworkManager.PlayerAccount.Friends == null ||
                GOTNetworkManager.PlayerAccount.Friends.Count==0)
            {
                Singleton<UIManager>.Instance._HideProcessingWindow();
                yield break;
            }

            for (int i = 0; i < GOTNetworkManager.PlayerAccount.Friends.Count; i++)
            {
                FriendInfo friend = GOTNetworkManager.PlayerAccount.Friends[i];
                RectTransform friendItem = CreateNewFriendItem();

                // A prefab instance without a FriendRowView stays in the grid but is not tracked,
                // so Clear will not remove it.
                FriendRowView tempFriend = friendItem.GetComponent(typeof(FriendRowView)) as FriendRowView;

                if (tempFriend != null)
                {
                    SetFriendItem(tempFriend, friend);
                    friendsItems.Add(tempFriend);
                }
            }

            yield return new WaitForEndOfFrame();
           Singleton<UIManager>.Instance._HideProcessingWindow();
        }

        private void Clear()
        {
            for (int i = 0; i < friendsItems.Count; i++)
            {
                // Destroy takes effect at the end of the frame, while the list is emptied at once
                // so new rows start from an empty set.
                Destroy(friendsItems[i].gameObject);
            }
            friendsItems.Clear();
        }

        private void SetFriendItem(FriendRowView tempFriend, FriendInfo friend)
        {
            tempFriend.UserNameText.text = friend.TitleDisplayName;
            tempFriend.PlayFabId = friend.FriendPlayFabId;
               // For an id with no entry, FirstOrDefault yields a default pair whose Value is
               // false, so unknown friends show as offline.
               tempFriend.IsOnline = friendsStatuses.FirstOrDefault(x => x.Key == friend.FriendPlayFabId).Value;
        }

        private RectTransform CreateNewFriendItem()
        {
            RectTransform result = Instantiate(FriendItemPrefab, Vector3.zero, Quaternion.identity);

            result.SetParent(ParentGrid);
            result.localScale = new Vector3(1, 1, 1);
            // SetParent keeps the world transform by default, so scale and position are reset
            // afterwards to fit the grid.
            result.localPosition = new Vector3(ParentGrid.localPosition.x, ParentGrid.localPosition.y, 0);
            return result;
        }


        /// <summary>
        /// Inserts or overwrites the flag, then updates a visible row if one exists. Replies for
        /// friends whose rows are not built yet are only stored.
        /// </summary>
        protected void OnPlayerIsOffline(string playfabID)
        {
            if (friendsStatuses.ContainsKey(playfabID))
            {
                friendsStatuses[playfabID] = false;
            }
            else
            {
                friendsStatuses.Add(playfabID, false);
            }

            SetFriendItemStatus(playfabID);
        }

        protected void OnPlayerIsOnline(string playfabID)
        {
            if (friendsStatuses.ContainsKey(playfabID))
            {
                friendsStatuses[playfabID] = true;
            }
            else
            {
                friendsStatuses.Add(playfabID, true);
            }

            SetFriendItemStatus(playfabID);
        }

        private void OnFriendListRecieved(List<FriendInfo> friends)
        {
            
            // Every friend starts offline until a status reply arrives. Add throws if the received
            // list repeats a FriendPlayFabId.
            friendsStatuses.Clear();
            foreach (FriendInfo friend in friends)
            {
                friendsStatuses.Add(friend.FriendPlayFabId, false);
                GOTNetworkManager.CheckUserOnlineStatus(friend.FriendPlayFabId);
            }

            // Rows read the stored flags when they are built, and later replies update them
            // through SetFriendItemStatus.
            Refresh();
        }

        private void OnFirendListRecievedSuccessful()
        {
            Refresh();
        }

        private void SetFriendItemStatus(string playfabID)
        {
             // The dictionary lookup below cannot miss, since both callers store the id just
             // before calling.
             FriendRowView rowItem = friendsItems.FirstOrDefault(x=>x.PlayFabId.Equals(playfabID));
             if (rowItem != null)
                 rowItem.IsOnline = friendsStatuses[playfabID];
        }
    }
}
