using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31.MessageKitNamespace;
using UI.ModalWindows;
using UnityEngine;

namespace Assets.Scripts.UI.Panels_components.Challenges
{
    /// <summary>
    /// Lists the player's matches, accepted ones first, then pending ones. The list is rebuilt by
    /// destroying every row and creating new ones.
    /// </summary>
    public class ChallengesPanelView : PanelView
    {
        private bool _waitingForUpdate;
        public RectTransform ChallengeRowPrefab;
        public RectTransform GamesContainerGrid;

        public override void Show()
        {
            base.Show();
            RebuildCurrentGamesList();
            // The rebuild has already started, but the flag is set again so a later inventory load
            // triggers another rebuild.
            _waitingForUpdate = true;
            MessageKit.addObserver(MessageTypes.OnChallangeCreated, OnChallengeSuccessful);
            MessageKit<string>.addObserver(MessageTypes.OnPlayerFoundInMatchmaking, OnPlayerFoundInMatchmaking);
            // Each fetch, which follows a new, accepted or removed challenge, rebuilds the list.
            MessageKit.addObserver(MessageTypes.OnChallangesListRecievied, RebuildCurrentGamesList);
        }

        public override void Hide()
        {
            base.Hide();
            // Stops any refresh in progress so rows are not built while the panel is hidden.
            StopAllCoroutines();
            MessageKit.removeObserver(MessageTypes.OnChallangeCreated, OnChallengeSuccessful);
            MessageKit<string>.removeObserver(MessageTypes.OnPlayerFoundInMatchmaking, OnPlayerFoundInMatchmaking);
            MessageKit.removeObserver(MessageTypes.OnChallangesListRecievied, RebuildCurrentGamesList);
        }

        private void OnPlayerInventoryLoaded()
        {
            if (isActiveAndEnabled && _waitingForUpdate)
            {
                RebuildCurrentGamesList();
            }
        }

        public void RebuildCurrentGamesList()
        {
            // A rebuild replaces one still in progress.
            StopAllCoroutines();
            _waitingForUpdate = false;
            StartCoroutine(RefreshChallengeListCoroutine());
        }

        /// <summary>
        /// Builds one row per frame. The started and finished messages bracket the rebuild for
        /// listeners. The pending argument is not read.
        /// </summary>
        public IEnumerator RefreshChallengeListCoroutine(bool pending = false)
        {
            MessageKit.post(MessageTypes.OnProcessingStart);
            yield return new WaitForSeconds(0.01f);
            // Destroy takes effect at the end of the frame, so old rows are gone before new rows
            // are added.
            ClearList();
            yield return new WaitForEndOfFrame();
            var l = GetCurrentChallenges();
            yield return new WaitForEndOfFrame();
            foreach (var r in l)
            {
                BuildGamesListFromCollection(r);
                yield return new WaitForEndOfFrame();
            }
            l = GetPedingChallenges();
            yield return new WaitForEndOfFrame();
            foreach (var r in l)
            {
                BuildGamesListFromCollection(r);
                yield return new WaitForEndOfFrame();
            }

            MessageKit.post(MessageTypes.OnProcessingEnds);
            yield return new WaitForSeconds(1.01f);
            yield return new WaitForEndOfFrame();
        }

        private void ClearList()
        {
            var childrenList = new List<GameObject>();
            if (GamesContainerGrid == null)
                return;
            foreach (Transform child in GamesContainerGrid.transform)
            {
                childrenList.Add(child.gameObject);
            }
            childrenList.ForEach(delegate(GameObject child) { Destroy(child); });
        }

        /// <summary>
        /// The lists returned by the manager are appended to in place.
        /// </summary>
        private static List<ChallangeRequest> GetCurrentChallenges()
        {
            var currentGames =
                GOTNetworkManager.ChallangeManager.GetChallangeWhereIAmChallanger(
                    ChallangeStatus.Accepted);
            currentGames.AddRange(
                GOTNetworkManager.ChallangeManager.GetChallangeWhereIWasChallanged(
                    ChallangeStatus.Accepted));
            return currentGames;
        }

        private static List<ChallangeRequest> GetPedingChallenges()
        {
            var currentGames = GOTNetworkManager.ChallangeManager.GetChallangeWhereIAmChallanger(ChallangeStatus.Pendding);
            currentGames.AddRange(GOTNetworkManager.ChallangeManager.GetChallangeWhereIWasChallanged(ChallangeStatus.Pendding));
            return currentGames;
        }

        private void OnChallengeSuccessful()
        {
            // Cancels any rebuild in progress and marks the list as stale until the next inventory
            // load.
            StopAllCoroutines();
            _waitingForUpdate = true;
        }

        public void OnPendingPressed()
        {
            // A rebuild replaces one still in progress.
            StopAllCoroutines();
            StartCoroutine(RefreshChallengeListCoroutine(true));
        }

        private void BuildGamesListFromCollection(ChallangeRequest challangeRequest)
        {
            if (challangeRequest == null)
                return;
            // Rows without a ChallengeRowView component, or a null request, are skipped without
            // any message.
            var uaa = Instantiate(ChallengeRowPrefab, Vector3.zero, Quaternion.identity) as RectTransform;
            if (uaa == null)
                return;
            // SetParent keeps world position, so scale and local z are reset afterwards to fit the
            // grid layout.
            uaa.SetParent(GamesContainerGrid);
            uaa.transform.localScale = new Vector3(1f, 1f, 1f);
            uaa.transform.localPosition = new Vector3(uaa.localPosition.x, uaa.localPosition.y, 0f);
            var challangeRowView = uaa.GetComponent(typeof(ChallengeRowView)) as ChallengeRowView;
            if (challangeRowView == null)
                return;
            var playerListString = BuildPlayerListString(challangeRequest);
            challangeRowView.UserNameText.text = playerListString;
            challangeRowView.OpponentAvatarImage.sprite =
                Singleton<AddonManager>.Instance.GetAvatarByAvatarId(
                    challangeRequest.Players.First(x => x.PlayFabId != GOTNetworkManager.PlayerAccount.Remote.PlayFabId)
                        .AvatarId);
            // Assigned last, because the setter reads fields the row needs and sets the status
            // text.
            challangeRowView.ChallangeRequest = challangeRequest;
        }

        /// <summary>
        /// Joins every display name except the local player's with no separator. For two players
        /// this gives just the opponent's name.
        /// </summary>
        private string BuildPlayerListString(ChallangeRequest r)
        {
            var t = string.Empty;
            for (var i = 0; i < r.Players.Length; i++)
            {
                if (r.Players[i].PlayFabId == GOTNetworkManager.PlayerAccount.Remote.PlayFabId)
                    continue;
                t += r.Players[i].DisplayName;
            }
            return t;
        }

        private IEnumerator LoadChallengeListWithDelay()
        {
            yield return new WaitForSeconds(10f);
            yield return new WaitForEndOfFrame();
            yield return RefreshChallengeListCoroutine();
            yield return new WaitForEndOfFrame();
        }

        private void OnPlayerFoundInMatchmaking(string playFabId)
        {
            StopAllCoroutines();
            StartCoroutine(RefreshChallengeListCoroutine());
        }

        public void ShowNewChallengeModalWindow()
        {
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.CreateRandomChallenge);
        }
    }
}
