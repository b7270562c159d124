/*
 * Fills a grid with one ChallengeRowView per challenge, accepted challenges first and pending ones
 * after them. Show rebuilds the list and subscribes to the challenge-created, matchmaking-found
 * and list-received messages; Hide stops coroutines and unsubscribes. Each rebuild is a coroutine
 * that posts processing start and end messages around the work, clears the old rows and adds one
 * new row per frame. The methods that start a rebuild stop any running coroutine first, so two
 * builds do not add rows side by side.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prime31.MessageKit;
using UI.ModalWindows;
using UnityEngine;

namespace Assets.Scripts.UI.Panels_components.Challenges
{
    public class ChallengesPanelView : PanelView
    {
        /// <summary>
        /// Marks that a rebuild is still owed. It is set by Show and by a created challenge and
        /// cleared by RebuildCurrentGamesList; OnPlayerInventoryLoaded rebuilds only while it is
        /// set.
        /// </summary>
        private bool _waitingForUpdate;
        public RectTransform ChallengeRowPrefab;
        public RectTransform GamesContainerGrid;

        public override void Show()
        {
            base.Show();
            RebuildCurrentGamesList();
            // Set after RebuildCurrentGamesList has cleared it, so the flag is true while the
            // first build runs.
            _waitingForUpdate = true;
            MessageKit.addObserver(MessageTypes.OnChallangeCreated, OnChallengeSuccessful);
            MessageKit<string>.addObserver(MessageTypes.OnPlayerFoundInMatchmaking, OnPlayerFoundInMatchmaking);
            // Each fetch, which follows a new, accepted or removed challenge, rebuilds the list.
            MessageKit.addObserver(MessageTypes.OnChallangesListRecievied, RebuildCurrentGamesList);
        }

        public override void Hide()
        {
            base.Hide();
            // A build stopped here skips its OnProcessingEnds post and keeps the rows added so
            // far.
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
        /// After the end message there is a wait of about a second before the coroutine finishes; a
        /// rebuild started in that time just stops it.
        /// </summary>
        public IEnumerator RefreshChallengeListCoroutine(bool pending = false)
        {
            MessageKit.post(MessageTypes.OnProcessingStart);
            yield return new WaitForSeconds(0.01f);
            ClearList();
            // Unity defers Destroy to the end of the frame, so this wait lets the old rows go
            // before the new ones are added.
            yield return new WaitForEndOfFrame();
            var challenges = GetCurrentChallenges();
            yield return new WaitForEndOfFrame();
            foreach (var challenge in challenges)
            {
                BuildGamesListFromCollection(challenge);
                yield return new WaitForEndOfFrame();
            }
            challenges = GetPedingChallenges();
            yield return new WaitForEndOfFrame();
            foreach (var challenge in challenges)
            {
                BuildGamesListFromCollection(challenge);
                yield return new WaitForEndOfFrame();
            }

            MessageKit.post(MessageTypes.OnProcessingEnds);
            yield return new WaitForSeconds(1.01f);
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// With no grid assigned, this returns and nothing is cleared.
        /// </summary>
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
        /// Challenges the local player sent come first, then those they received. Nothing removes
        /// duplicates, so a challenge returned by both queries gets two rows.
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

        /// <summary>
        /// Stops the running build without starting a new one; the flag leaves the rebuild to
        /// OnPlayerInventoryLoaded or a list-received message.
        /// </summary>
        private void OnChallengeSuccessful()
        {
            StopAllCoroutines();
            _waitingForUpdate = true;
        }

        public void OnPendingPressed()
        {
            // A rebuild replaces one still in progress.
            StopAllCoroutines();
            StartCoroutine(RefreshChallengeListCoroutine(true));
        }

        /// <summary>
        /// A null request or a prefab without a ChallengeRowView adds no filled row.
        /// </summary>
        private void BuildGamesListFromCollection(ChallangeRequest challangeRequest)
        {
            if (challangeRequest == null)
                return;
            var row = Instantiate(ChallengeRowPrefab, Vector3.zero, Quaternion.identity);
            if (row == null)
                return;
            // SetParent keeps the world position by default, so scale and local depth are reset to
            // 1 and 0 afterwards.
            row.SetParent(GamesContainerGrid);
            row.transform.localScale = new Vector3(1f, 1f, 1f);
            row.transform.localPosition = new Vector3(row.localPosition.x, row.localPosition.y, 0f);
            var challangeRowView = row.GetComponent(typeof(ChallengeRowView)) as ChallengeRowView;
            if (challangeRowView == null)
                return;
            var playerListString = BuildPlayerListString(challangeRequest);
            challangeRowView.UserNameText.text = playerListString;
            challangeRowView.OpponentAvatarImage.sprite =
                Singleton<AddonManager>.Instance.GetAvatarByAvatarId(
                    challangeRequest.Players.First(x => x.PlayFabId != GOTNetworkManager.PlayerAccount.Remote.PlayFabId)
                        .AvatarId);
            // Assigned last, because this setter looks up presence and sets the status and icons
            // from the request.
            challangeRowView.ChallangeRequest = challangeRequest;
        }

        /// <summary>
        /// Joins the display names of every player except the local one, with no separator; for
        /// players ["A" (local), "B"] the result is "B".
        /// </summary>
        private string BuildPlayerListString(ChallangeRequest challenge)
        {
            var players = string.Empty;
            for (var i = 0; i < challenge.Players.Length; i++)
            {
                if (challenge.Players[i].PlayFabId == GOTNetworkManager.PlayerAccount.Remote.PlayFabId)
                    continue;
                players += challenge.Players[i].DisplayName;
            }
            return players;
        }

        private IEnumerator LoadChallengeListWithDelay()
        {
            yield return new WaitForSeconds(10f);
            yield return new WaitForEndOfFrame();
            yield return RefreshChallengeListCoroutine();
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// The found player's id is ignored; the whole list is rebuilt.
        /// </summary>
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
