/*
 * A trade-outpost form of the action button that lets the player make up to two station upgrades,
 * then moves the turn from TradeOutpost to CountScore. While enabled it listens for board moves.
 * Each move flagged as coming from the trade outpost re-enables the main panel, and each upgrade
 * among them adds to a counter that OnEnable resets. The two upgrade actions only preview targets
 * and dim the main panel, replacing the base steps.
 */
using Assets.Scripts.Workflow.Actions;
using GameBoard.Logic;
using Prime31.MessageKit;
using UnityEngine;

namespace UI.ModalWindows.Actions
{
    public class TradeOutpostActionOperationView : ActionOperationView
    {
        public CanvasGroup MainCanvasGroup;
        /// <summary>
        /// This field is static, so every instance shares one count; OnEnable sets it back to 0.
        /// </summary>
        private static int _moveCount;
        public GameObject Multiplier;

        private void BoardOnOnBoardNewMove(MoveData newMove)
        {
            if (!newMove.UpgradeFromTradeOutpost)
            {
                return;
            }

            CheckAvailable();
            EnableMainCanvasGroup();

            // Flagged moves of other types re-enable the panel but are not counted.
            if (newMove.MoveType == MoveType.UpgradeEmissaryToResearchStation ||
                newMove.MoveType == MoveType.UpgradeResearchStationToSpaceStation)
            {
                _moveCount++;
                CheckIfFinish();
            }
        }

        public void FinishAction()
        {
            GameWorkflow.SwitchToNextState(TurnState.TradeOutpost, TurnState.CountScore);
        }

        private void CheckIfFinish()
        {
            // This is a weighted count: each tile that can take a research station counts 2, and
            // each that can take a space station counts 1. For example, one tile of each gives 3.
            var numberOfAvailableResearchStation =
                Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.ResearchStation,
                    Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId).Count*2
                +
                Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.SpaceStation,
                    Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId).Count;
            // Finishes after two upgrades or when the count reaches 0. After one upgrade with a
            // count of 3, _moveCount is 1, so the multiplier is hidden.
            if (_moveCount == 2 || numberOfAvailableResearchStation == 0)
            {
                FinishAction();
            }
            else if (_moveCount > 0 || numberOfAvailableResearchStation < 2)
            {
                Multiplier.SetActive(false);
            }

        }

        protected override void ActionResearchStation()
        {
            Singleton<BoardView>.Instance.PreviewEmissaryUpgradeOnTiles(UpgradeLevel.All);
            DisableMainCanvasGroup();
        }

        protected override void ActionSpaceStation()
        {
            Singleton<BoardView>.Instance.PreviewEmissaryUpgradeOnTiles(UpgradeLevel.All);
            DisableMainCanvasGroup();
        }

        private void EnableMainCanvasGroup()
        {
            MainCanvasGroup.interactable = true;
            MainCanvasGroup.alpha = 1;
        }

        private void DisableMainCanvasGroup()
        {
            MainCanvasGroup.interactable = false;
            MainCanvasGroup.alpha = 0.25f;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _moveCount = 0;
            var numberOfAvailableResearchStation =
                Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.ResearchStation,
                    Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId).Count * 2
                +
                Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.SpaceStation,
                    Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId).Count;
            // The multiplier shows only when the count is at least 2. One research-station tile
            // (2) shows it; a single space-station tile (1) does not.
            if (numberOfAvailableResearchStation > 1)
            {
                Multiplier.SetActive(true);
            }
            else
            {
                Multiplier.SetActive(false);
            }
            MessageKit<MoveData>.addObserver(MessageTypes.OnBoardNewMove, BoardOnOnBoardNewMove);
        }

        private void OnDisable()
        {
            MessageKit<MoveData>.removeObserver(MessageTypes.OnBoardNewMove, BoardOnOnBoardNewMove);
        }
    }
}
