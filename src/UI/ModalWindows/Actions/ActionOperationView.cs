/*
 * A button for one turn action, chosen by ActionType, greys itself out when the action can't be
 * taken and starts the action when pressed. The current player is read in Awake and then tracked
 * through the next-turn message. Availability is checked in OnEnable against that player's stock
 * and the board. Starting an action posts OnActionChosen, tells TurnStageView, shows board
 * previews and swaps the action panel for the cancel button. The cancel button is hidden again
 * when the turn leaves the Action state. Two tutorial flags, set by messages, make Research refuse
 * until the latest closed areas have the wanted type.
 */
using System;
using System.Linq;
using Assets.Scripts.Workflow.Actions;
using Configuration;
using GameBoard.Logic;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.ModalWindows.Actions
{
    public class ActionOperationView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler,
        ITapAndHoldTrigger
    {
        /// <summary>
        /// Picks both the availability check and the action this button runs; TradeOutpost has a
        /// case in each switch, but that case does nothing.
        /// </summary>
        public ActionType ActionType;
        public Image Background;
        public CanvasGroup CanvasGroup;
        public GameObject ActionsPanel;
        public GameObject CancelButton;
        /// <summary>
        /// Player whose stock the availability checks read; it is replaced on every
        /// OnNextPlayerTurn message.
        /// </summary>
        private Player _player;
        private Color _inactiveColor;
        private Color _activeColor;
        private RectTransform _rectTransform;
        /// <summary>
        /// Tutorial flags are set by their messages and cleared only when a research gets past both
        /// checks in ActionResearch.
        /// </summary>
        private bool _allowNebulaClosingOnly;
        private bool _allowSpaceClosingOnly;

        protected virtual void Awake()
        {
            // The player is read here and then updated on OnNextPlayerTurn at every turn change.
            _player = Singleton<GameWorkflow>.Instance.CurrentPlayerTurn;
            // Both colours come from the colour the Background has at Awake; the inactive one is
            // that colour at half alpha.
            _inactiveColor = Background.color;
            _inactiveColor.a = 0.5f;
            _activeColor = Background.color;
        }

        private void Start()
        {
            // Subscriptions last from Start until OnDestroy, so they stay while the object is
            // disabled. In Unity, OnEnable runs before Start, so the first CheckAvailable uses the
            // player read in Awake.
            MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, Instance_OnNextPlayerTurn);
            MessageKit<TurnState>.addObserver(MessageTypes.OnTurnStateChanged, OnTurnStatusChanged);
            MessageKit.addObserver(MessageTypes.OnAllowOnlyNebulaClosing, AllowOnlyNebulaClosing);
            MessageKit.addObserver(MessageTypes.OnAllowOnlySpaceClosing, AllowOnlySpaceClosing);
            _rectTransform = GetComponent<RectTransform>();
        }

        private void OnDestroy()
        {
            MessageKit<Player>.removeObserver(MessageTypes.OnNextPlayerTurn, Instance_OnNextPlayerTurn);
            MessageKit<TurnState>.removeObserver(MessageTypes.OnTurnStateChanged, OnTurnStatusChanged);
            MessageKit.removeObserver(MessageTypes.OnAllowOnlyNebulaClosing, AllowOnlyNebulaClosing);
            MessageKit.removeObserver(MessageTypes.OnAllowOnlySpaceClosing, AllowOnlySpaceClosing);
        }

        private void OnTurnStatusChanged(TurnState turnState)
        {
            // Leaving the Action state hides the cancel button; a null or already hidden button is
            // left alone.
            if (turnState != TurnState.Action && CancelButton != null && CancelButton.activeSelf)
            {
                CancelButton.SetActive(false);
            }
        }

        private void AllowOnlySpaceClosing()
        {
            _allowSpaceClosingOnly = true;
        }

        private void AllowOnlyNebulaClosing()
        {
            _allowNebulaClosingOnly = true;
        }

        private void Instance_OnNextPlayerTurn(Player currentPlayer)
        {
            _player = currentPlayer;
        }

        protected void CheckAvailable()
        {
            // isAvailable stays false for TradeOutpost and for any type without a case, so those
            // buttons are shown inactive; Research is available in every case.
            var isAvailable = false;
            switch (ActionType)
            {
                case ActionType.PutEmissary:
                    isAvailable = EmissaryIsAvailable();
                    break;
                case ActionType.UpgradeEmissaryToResearchStation:
                    isAvailable = ResearchStationIsAvailable();
                    break;
                case ActionType.UpgradeResearchStationToSpaceStatcion:
                    isAvailable = SpaceStationIsAvailable();
                    break;
                case ActionType.TradeOutpost:
                    break;
                case ActionType.Teleport:
                    isAvailable = TeleportIsAvailable();
                    break;
                case ActionType.Research:
                    isAvailable = true;
                    break;
            }
            ActiveState(isAvailable);
        }

        /// <summary>
        /// Public entry that starts the action for this button's type. The two station upgrades go
        /// through virtual methods that subclasses replace.
        /// </summary>
        public void Action()
        {
            switch (ActionType)
            {
                case ActionType.PutEmissary:
                    ActionEmissary();
                    break;
                case ActionType.UpgradeEmissaryToResearchStation:
                    ActionResearchStation();
                    break;
                case ActionType.UpgradeResearchStationToSpaceStatcion:
                    ActionSpaceStation();
                    break;
                case ActionType.TradeOutpost:
                    break;
                case ActionType.Teleport:
                    ActionTeleport();
                    break;
                case ActionType.Research:
                    ActionResearch();
                    break;

            }
        }

        private bool EmissaryIsAvailable()
        {
            // Needs at least one free emissary and a latest tile that can take one.
            return _player.GetAvailableEmissary > 0
                && Board.IsLatestTilePossibleForEmissary();
        }

        private bool ResearchStationIsAvailable()
        {
            // Both station checks ask for tiles at UpgradeLevel.All for this player; only the
            // stock counter they test differs.
            return _player.CurrentResearchStation > 0
                && Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.All, _player.PlayerId).Count > 0;
        }

        private bool SpaceStationIsAvailable()
        {
            return _player.CurrentSpaceStation > 0
                && Board.GetPossibleTilesToUpgradeEmissary(UpgradeLevel.All, _player.PlayerId).Count > 0;
        }

        private bool TeleportIsAvailable()
        {
            // Needs the previewed latest tile's placed side to have a teleport, and at least one
            // emissary that can teleport from it.
            return Board.LatestTileInPreview.CurrentSideOnBoard.Teleport
                && Board.GetEmissariesForTeleportByLatestTile(false).Count > 0;

        }

        private void ActiveState(bool isActive)
        {
            // Inactive means a half-transparent background, the group at alpha 0.25 and no raycast
            // blocking, so the button takes no clicks.
            if (isActive)
            {
                Background.color = _activeColor;
                CanvasGroup.interactable = true;
                CanvasGroup.blocksRaycasts = true;
                CanvasGroup.alpha = 1f;
            }
            else
            {
                Background.color = _inactiveColor;
                CanvasGroup.interactable = false;
                CanvasGroup.blocksRaycasts = false;
                CanvasGroup.alpha = 0.25f;
            }
        }

        private void ActionEmissary()
        {
            // The steps run in order: announce the choice, mark the stage, preview emissary slots,
            // swap the panel for the cancel button, then centre and zoom the camera on the latest
            // tile.
            MessageKit.post(MessageTypes.OnActionChosen);
            Debug.Log("POST ON ACTION CHOSEN");
            TurnStageView.Instance.OnActionChosen(ActionType.PutEmissary);
            Singleton<BoardView>.Instance.PreviewEmissarySlotsOnLatestTile();
            ActionsPanel.SetActive(false);
            CancelButton.SetActive(true);
            Singleton<CameraMove>.Instance.CenterAtLatestTileAndZoomIn();
        }

        [ContextMenu("Research")]
        private void ActionResearch()
        {
            // OnActionChosen is posted before the tutorial checks, so it still goes out when a
            // check turns the research down and returns early.
            MessageKit.post(MessageTypes.OnActionChosen);
            // With both flags set, the latest created areas must hold both a nebula and an
            // outer-space area before research goes ahead.
            if (_allowNebulaClosingOnly)
            {
                if (!Board.ClosedArea.LatestAreaCreated.Any(x => x.AreaType == AreaType.Nebula))
                {
                    Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("TUTORIAL_CLOSE_NEBULA_MESSAGE"));
                    return;
                }
            }

            if (_allowSpaceClosingOnly)
            {
                if (!Board.ClosedArea.LatestAreaCreated.Any(x => x.AreaType == AreaType.OuterSpace))
                {
                    Singleton<UIManager>.Instance._ShowMessageWindow(Translate.GetTranslate("TUTORIAL_CLOSE_SPACE_MESSAGE"));
                    return;
                }
            }

            // The flags are cleared only here, after both checks pass.
            _allowSpaceClosingOnly = false;
            _allowNebulaClosingOnly = false;
            // Research is followed with the base value unless emissaries are excluded from this
            // game, in which case 0 is passed.
            if (GameWorkflow.Excludes.Contains(ExcludeType.Emissary))
            {
                Board.FollowResearch(0, 0);
            }
            else
            {
                Board.FollowResearch(Assets.Scripts.GameMechanics.ResarchBaseValue, 0);
            }
        }

        protected virtual void ActionResearchStation()
        {
            MessageKit.post(MessageTypes.OnActionChosen);
            // Shows upgrade targets at every level, then hands control to the cancel button.
            Singleton<BoardView>.Instance.PreviewEmissaryUpgradeOnTiles(UpgradeLevel.All);
            TurnStageView.Instance.OnActionChosen(ActionType.UpgradeEmissaryToResearchStation);
            ActionsPanel.SetActive(false);
            CancelButton.SetActive(true);
        }

        protected virtual void ActionSpaceStation()
        {
            TurnStageView.Instance.OnActionChosen(ActionType.UpgradeResearchStationToSpaceStatcion);
            MessageKit.post(MessageTypes.OnActionChosen);
            Singleton<BoardView>.Instance.PreviewEmissaryUpgradeOnTiles(UpgradeLevel.All);
            ActionsPanel.SetActive(false);
            CancelButton.SetActive(true);
        }

        private void ActionTeleport()
        {
            TurnStageView.Instance.OnActionChosen(ActionType.Teleport);
            MessageKit.post(MessageTypes.OnActionChosen);
            // Shows which emissaries can teleport, then hides the panel and shows cancel, as the
            // other board actions do.
            Singleton<BoardView>.Instance.PreviewEmissaryForTeleport();
            ActionsPanel.SetActive(false);
            CancelButton.SetActive(true);
        }

        protected virtual void OnEnable()
        {
            // Availability is checked again each time the button is enabled, against the board as
            // it is at that moment.
            CheckAvailable();
        }

        #region ITapAndHoldTrigger implementation

        public void OnPointerDown(PointerEventData eventData)
        {
            // Only the Research button reacts to a press. Pressing down starts research at once
            // through ReturnWhenHide, without waiting for release.
            if (ActionType != ActionType.Research)
                return;
            if (ActionType == ActionType.Research)
            {
                ReturnWhenHide();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (ActionType != ActionType.Research)
                return;
        }

        public void ShowInformationWindow()
        {
        }

        public void HideInformationWindow()
        {
        }

        public void ReturnWhenHide()
        {
            ActionResearch();
        }
        #endregion
    }
}
