/*
 * Drives the first-mission tutorial of campaign 1 as a state machine over TutorialState. Each Show
 * step displays numbered messages and images through one element message, then subscribes a Hide
 * handler to a game event: a tap, a turn-stage change, a modal window, a tile rotation, a closed
 * area or a stack selection. The Hide handler clears its elements and unsubscribes. It then either
 * calls SwitchTutorialState for the next step at once, or only sets _tutorialState and leaves
 * NextPlayerTurn to resume at the next turn. Some elements stay up across steps and are hidden by
 * a later handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Campaign;
using Campaign.Logic;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Campaign
{
    public class TutorialViewControllerMission0 : ExtendedMonoBehaviour
    {
        private enum TutorialState
        {
            Intro,
            MoveTile,
            Confirm,
            MatchEdgeExplanation,      
            PutTileToClosePlanetaryArea,
            CongratulationsClosedArea,
            Objectives,
            Points,
            Nebula,
            Rotation,
            CloseNebula,
            CloseEmptySpace,
            Stacks,
            EndOfGame
        }

        /// <summary>
        /// Each constant renames a shared MessageTypes id by its role here, and several roles reuse
        /// general game events.
        /// </summary>
        private const int TutorialStartMessage = MessageTypes.OnStackBlocked;
        private const int NextPlayerTurnMessage = MessageTypes.OnNextPlayerTurn;
        private const int TapProcessedMessage = MessageTypes.OnTutorialTapperTapped;
        private const int ShowTutorialElementMessage = MessageTypes.OnTutorialInfoItemShow;
        private const int HideTutorialElementMessage = MessageTypes.OnTutorialInfoItemHide;
        private const int PlayerTurnsStageChangedMessage = MessageTypes.OnTurnStateChanged;
        private const int ShowWindowMessage = MessageTypes.OnModalWindowOpen;
        private const int HideWindowMessage = MessageTypes.OnModalWindowClosed;
        private const int UpdatePlayerPointsMessage = MessageTypes.OnScoreRefresh;
        private const int TutorialNebulaWindowOnMessage = MessageTypes.OnStackUnblocked;
        private const int TutorialRotationDoneMessage = MessageTypes.OnTileOnStackRotated;
        private const int TutorialDragNebulaMessage = MessageTypes.OnAllowOnlyNebulaClosing;
        private const int TutorialDragClosedAreaMessage = MessageTypes.OnAllowOnlySpaceClosing;
        private const int TutorialShowStacksMessage = MessageTypes.OnStackSelected;
        private const int ClosedAreaRegionFinishedMessage = MessageTypes.OnAreaWasClosed;
        /// <summary>
        /// Delay before a latency-registered tap handler starts listening; taps posted earlier are
        /// not heard by that step.
        /// </summary>
        private const float TapRegistrationLatency = 0.5f;

        public GameObject StackToSelect;
        public GameObject PlayerTurns;
        public GameObject TurnStagePanel;
        public GameObject TutorialObjectives;
        public GameObject TheOtherStack;

        TutorialController _tutorialController;
        /// <summary>
        /// Start sets Intro without showing it, so the first NextPlayerTurn runs ShowThisIsTile.
        /// </summary>
        TutorialState _tutorialState;

        public void Start()
        {
            base.Start();

            _tutorialController = new TutorialController();

            _tutorialState = TutorialState.Intro;


            // only for first mission
            if (CampaignManager.IsCampaignGame &&
                CampaignManager.CurrentCampaign.CampaignId == 1 &&
                CampaignManager.CurrentCampaign.CurrentMission.MissionIndex == 0)
            {
                InitializeTutorial();
            }
            else
            {
                // Outside that mission the component is only disabled; no observer was added, so
                // no step ever runs.
                DeactivateTutorial();
            }

        }

        private void InitializeTutorial()
        {
            // Posted at setup and again when the intro step shows.
            MessageKit.post(TutorialStartMessage);

            // The turn panels and objectives start hidden. PlayerTurns returns in the points step
            // and TutorialObjectives in the objectives step.
            TurnStagePanel.SetActive(false);
            PlayerTurns.SetActive(false);

            // The one observer kept for the whole tutorial: every turn change reaches
            // NextPlayerTurn.
            MessageKit<Player>.addObserver(NextPlayerTurnMessage, NextPlayerTurn);

            TutorialObjectives.SetActive(false);
        }


        private void DeactivateTutorial()
        {
            this.enabled = false;
        }


        private void NextPlayerTurn(Player obj)
        {
            // Only the three states left waiting for a new turn are shown here; in any other state
            // a turn change is ignored. The player argument is unused.
            if (_tutorialState == TutorialState.Intro || 
                _tutorialState == TutorialState.MatchEdgeExplanation || 
                _tutorialState == TutorialState.Stacks
                )
            {
                SwitchTutorialState(_tutorialState);
            }
        }

        /// <summary>
        /// Each call posts one tap message, heard by whichever step handler is registered at that
        /// moment.
        /// </summary>
        public void Tapped()
        {
            MessageKit.post(TapProcessedMessage);
        }

        private void RegisterToTapping(Action action)
        {
            // A step shown again on a later turn still hears one tap.
            MessageKit.removeObserver(TapProcessedMessage, action);
            MessageKit.addObserver(TapProcessedMessage, action);
        }

        private void UnRegisterFromTapping(Action action)
        {
            MessageKit.removeObserver(TapProcessedMessage, action);
        }


        /// <summary>
        /// Tap-to-continue is elements 0 and 1000000; the matching hide also clears element 1.
        /// </summary>
        private void ShowTapToContinue()
        {
            ShowMessage(0);
            ShowMessage(1000000);
        }

        private void HideTapToContinue()
        {
            HideMessage(0);
            HideMessage(1);
            HideMessage(1000000);
        }

        private void SwitchTutorialState(TutorialState state)
        {
            // Set before dispatch, so the Show method and any handler it triggers see the new
            // state.
            _tutorialState = state;

            switch (state)
            {
                case TutorialState.Intro:
                    ShowThisIsTile();
                    break;


                case TutorialState.MoveTile:
                    ShowMoveTile();
                    break;


                case TutorialState.Confirm:
                    ShowConfirm();
                    break;

                case TutorialState.MatchEdgeExplanation:
                    ShowMatchEdge();
                    break;


                case TutorialState.PutTileToClosePlanetaryArea:
                    ShowPutTileToClosePlanetaryArea();
                    break;
                // CongratulationsClosedArea and Nebula are entered by event handlers that set
                // _tutorialState directly, so switching to them shows nothing.
                case TutorialState.CongratulationsClosedArea:
                    break;
                case TutorialState.Objectives:
                    ShowObjectives();
                    break;
                case TutorialState.Points:
                    ShowPoints();
                    break;
                case TutorialState.Rotation:
                    ShowRotation();
                    break;
                case TutorialState.Nebula:
                    break;
                case TutorialState.CloseNebula:
                    ShowCloseNebula();
                    break;
                case TutorialState.CloseEmptySpace:
                    ShowCloseEmptySpace();
                    break;

                case TutorialState.Stacks:
                    ShowStacks();
                    break;

                case TutorialState.EndOfGame:
                    ShowEndOfGame();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Images share the element message with texts, offset by 10000: image 1 is sent as 10001,
        /// distinct from message 1.
        /// </summary>
        private void ShowImage(int imageId)
        {
            MessageKit<int>.post(ShowTutorialElementMessage, imageId + 10000);
        }

        private void ShowMessage(int messageId)
        {
            MessageKit<int>.post(ShowTutorialElementMessage, messageId);
        }

        private void HideMessage(int messageId)
        {
            MessageKit<int>.post(HideTutorialElementMessage, messageId);
        }

        private void HideImage(int imageId)
        {
            MessageKit<int>.post(HideTutorialElementMessage, imageId + 10000);
        }


        private static void EnableOneTileOnMainStack(StackPreviewView stack)
        {
            stack.ShowDetailsByTutorial();
        }

        private void ShowThisIsTile()
        {
            MessageKit.post(TutorialStartMessage);
            ShowTapToContinue();

            ShowMessage(2);
            ShowMessage(3);
            ShowImage(1);

            // Registered only after TapRegistrationLatency, so a tap within 0.5 s of the intro
            // appearing is not heard by this step.
            StartCoroutine(RegisterToTappingWithLatency(HideThisIsTile));
        }

        /// <summary>
        /// Waits TapRegistrationLatency, then registers through RegisterToTapping, which first
        /// clears any earlier copy of the same action.
        /// </summary>
        public IEnumerator RegisterToTappingWithLatency(Action action)
        {
            yield return new WaitForSeconds(TapRegistrationLatency);
            RegisterToTapping(action);
            yield return null;
        }

        private void HideThisIsTile()
        {
            HideTapToContinue();
            HideMessage(2);
            HideMessage(3);
            HideImage(1);
            UnRegisterFromTapping(HideThisIsTile);
            SwitchTutorialState(TutorialState.MoveTile);
        }




        private void ShowMoveTile()
        {
            StackPreviewView stack = StackToSelect.GetComponent<StackPreviewView>();

            // Forces side B on the selectable stack and shows one tile's details; the put-tile and
            // rotation steps repeat the same setup.
            stack.RefreshStackWithForcedSide(TileSideType.Side_B);

            EnableOneTileOnMainStack(stack);

            ShowImage(2);
            ShowImage(3);
            ShowMessage(4);
            ShowMessage(5);


            // The back side stays inactive until HideCongratulationsToClosedArea reactivates it.
            Singleton<TileStackView>.Instance.SetBackSideNotActive();


            MessageKit<TurnState>.addObserver(PlayerTurnsStageChangedMessage, HideMoveTile);
        }

        private void HideMoveTile(TurnState turnState)
        {
            // Stages other than Action are ignored while the observer stays subscribed, so this
            // waits until the turn reaches Action.
            if (turnState != TurnState.Action) { return; };

            HideMessage(4);
            HideMessage(5);
            HideImage(2);
            HideImage(3);


            MessageKit<TurnState>.removeObserver(PlayerTurnsStageChangedMessage, HideMoveTile);
            SwitchTutorialState(TutorialState.Confirm);
        }

        private void ShowConfirm()
        {
            ShowMessage(6);
            ShowImage(4);

            MessageKit<TurnState>.addObserver(PlayerTurnsStageChangedMessage, HideConfirm);
        }

        private void HideConfirm(TurnState turnState)
        {
            // Waits for CountScore, then only sets the state; MatchEdgeExplanation is shown by
            // NextPlayerTurn at the following turn.
            if (turnState != TurnState.CountScore) { return; };


            HideImage(4);
            HideMessage(6);

            MessageKit<TurnState>.removeObserver(PlayerTurnsStageChangedMessage, HideConfirm);
            _tutorialState = TutorialState.MatchEdgeExplanation;
        }

        private void ShowMatchEdge()
        {
            ShowTapToContinue();
            // Registered without latency, unlike the intro step. Messages 7 and 8 stay up through
            // the next step and are hidden in HidePutTileToCloseClosePlanetaryArea.
            RegisterToTapping(HideMatchEdge);
            ShowMessage(7);
            ShowMessage(8);

        }

        private void HideMatchEdge()
        {
            UnRegisterFromTapping(HideMatchEdge);

            HideTapToContinue();

            SwitchTutorialState(TutorialState.PutTileToClosePlanetaryArea);
        }

        private void ShowPutTileToClosePlanetaryArea()
        {
            StackPreviewView stack = StackToSelect.GetComponent<StackPreviewView>();

            stack.RefreshStackWithForcedSide(TileSideType.Side_B);

            EnableOneTileOnMainStack(stack);

            ShowMessage(9);
            MessageKit<TurnState>.addObserver(PlayerTurnsStageChangedMessage, HidePutTileToCloseClosePlanetaryArea);
        }

        private void HidePutTileToCloseClosePlanetaryArea(TurnState turnState)
        {
            if (turnState != TurnState.Action) { return; };

            HideMessage(7);
            HideMessage(8);
            HideMessage(9);

            MessageKit<TurnState>.removeObserver(PlayerTurnsStageChangedMessage, HidePutTileToCloseClosePlanetaryArea);
            // Chains a second stage observer, so the congratulation waits for this placement to
            // reach CountScore.
            _tutorialState = TutorialState.CongratulationsClosedArea;
            MessageKit<TurnState>.addObserver(PlayerTurnsStageChangedMessage, ShowCongratulationsClosedArea);
        }


        private void ShowCongratulationsClosedArea(TurnState turnState)
        {
            if (turnState != TurnState.CountScore) { return; };


            MessageKit<TurnState>.removeObserver(PlayerTurnsStageChangedMessage, ShowCongratulationsClosedArea);

            ShowTapToContinue();
            RegisterToTapping(HideCongratulationsToClosedArea);


            ShowMessage(10);
            ShowMessage(11);
        }

        private void HideCongratulationsToClosedArea()
        {
            HideMessage(10);
            HideMessage(11);
            HideTapToContinue();
            UnRegisterFromTapping(HideCongratulationsToClosedArea);

            // Undoes SetBackSideNotActive from the move-tile step.
            Singleton<TileStackView>.Instance.SetBackSideActive();
           
            SwitchTutorialState(TutorialState.Objectives);
        }


        private void ShowObjectives()
        {

            TutorialObjectives.SetActive(true);

            ShowTapToContinue();
            ShowMessage(12);
            ShowImage(5);

            RegisterToTapping(HideObjectives);
        }

        private void HideObjectives()
        {
            HideTapToContinue();
            UnRegisterFromTapping(HideObjectives);
            HideImage(5);
            HideMessage(12);

            SwitchTutorialState(TutorialState.Points);
        }


        private void ShowPoints()
        {

            StartCoroutine(ExecuteShowPointsForTutorials());

            // Waits for a modal window to open; HidePoints reacts only to the scoreboard.
            MessageKit<ModalWindowType>.addObserver(ShowWindowMessage, HidePoints);
        }

        /// <summary>
        /// Activates the turns panel and lets a frame pass before posting the score refresh, then
        /// another before showing the point callouts. The refresh is therefore posted only after
        /// the panel has been active for a frame.
        /// </summary>
        IEnumerator ExecuteShowPointsForTutorials()
        {
            PlayerTurns.SetActive(true);
            yield return new WaitForEndOfFrame();
            MessageKit.post(UpdatePlayerPointsMessage);
            yield return new WaitForEndOfFrame();
            ShowMessage(13);
            ShowMessage(14);
            ShowMessage(15);
            ShowMessage(16);
            ShowMessage(17);
            ShowImage(6);
            ShowImage(7);
            ShowImage(8);
            ShowImage(9);
            yield return new WaitForEndOfFrame();
        }

        private void HidePoints(ModalWindowType windowType)
        {
            if (windowType != ModalWindowType.Scoreboard) { return;  }

            HideMessage(13);
            HideMessage(14);
            HideMessage(15);
            HideMessage(16);
            HideMessage(17);
            HideImage(6);
            HideImage(7);
            HideImage(8);
            HideImage(9);

            MessageKit<ModalWindowType>.removeObserver(ShowWindowMessage, HidePoints);
            // Any modal window closing then starts the nebula step, because ShowNebula does not
            // check the window type.
            MessageKit<ModalWindowType>.addObserver(HideWindowMessage, ShowNebula);
           
            _tutorialState = TutorialState.Nebula;

            // Both stacks are clickable from here on.
            TheOtherStack.GetComponent<Button>().interactable = true;
            StackToSelect.GetComponent<Button>().interactable = true;

        }
        private void ShowNebula(ModalWindowType windowType)
        {
            // Message 20 stays up through the rotation step and is hidden in HideCloseNebula.
            MessageKit.post(TutorialNebulaWindowOnMessage);
            MessageKit<ModalWindowType>.removeObserver(HideWindowMessage, ShowNebula);

            ShowMessage(18);
            ShowMessage(19);
            ShowMessage(20);

            ShowTapToContinue();
            RegisterToTapping(HideNebula);
        }

        private void HideNebula()
        {
            UnRegisterFromTapping(HideNebula);
            HideTapToContinue();
            HideMessage(18);
            HideMessage(19);

            SwitchTutorialState(TutorialState.Rotation);
        }

        private void ShowRotation()
        {
            StackPreviewView stack = StackToSelect.GetComponent<StackPreviewView>();
            stack.RefreshStackWithForcedSide(TileSideType.Side_B);

            EnableOneTileOnMainStack(stack);

            ShowMessage(21);
            ShowMessage(22);
            ShowImage(10);
            ShowImage(11);

            // This step advances on the stack-rotation message, not on a tap.
            MessageKit.addObserver(TutorialRotationDoneMessage, HideRotation);
        }

        private void HideRotation()
        {
            HideMessage(21);
            HideMessage(22);
            HideImage(10);
            HideImage(11);

            // The switch runs before the observer is removed. ShowCloseNebula subscribes a
            // different message, so this handler is not re-entered.
            SwitchTutorialState(TutorialState.CloseNebula);

            MessageKit.removeObserver(TutorialRotationDoneMessage, HideRotation);
        }

        private void ShowCloseNebula()
        {
            ShowMessage(23);

            // Posts the nebula-only closing request, then waits for any closed area; the area
            // payload is ignored.
            MessageKit.post(TutorialDragNebulaMessage);
            MessageKit<Dictionary<List<int>, AreaType>>.addObserver(ClosedAreaRegionFinishedMessage, HideCloseNebula);
        }

        private void HideCloseNebula(Dictionary<List<int>, AreaType> obj)
        {
            HideMessage(20);
            HideMessage(23);

            // Only sets the state, so the stacks step starts at the next turn through
            // NextPlayerTurn.
            _tutorialState = TutorialState.Stacks;

            MessageKit<Dictionary<List<int>, AreaType>>.removeObserver(ClosedAreaRegionFinishedMessage, HideCloseNebula);
        }

        private void ShowCloseEmptySpace()
        {
            ShowMessage(25);

            MessageKit.post(TutorialDragClosedAreaMessage);
            MessageKit<Dictionary<List<int>, AreaType>>.addObserver(ClosedAreaRegionFinishedMessage, HideCloseEmptySpace);
        }

        

        /// <summary>
        /// Final step: it clears message 25 without switching state. NextPlayerTurn ignores
        /// CloseEmptySpace, so the tutorial ends with its state there.
        /// </summary>
        private void HideCloseEmptySpace(Dictionary<List<int>, AreaType> obj)
        {
            HideMessage(25);

            MessageKit<Dictionary<List<int>, AreaType>>.removeObserver(ClosedAreaRegionFinishedMessage, HideCloseEmptySpace);
        }

        private void ShowStacks()
        {
            ShowMessage(26);
            ShowImage(12);

            ShowMessage(27);
            ShowImage(13);

            // Shown again on a later turn, the step still hears one stack selection.
            MessageKit.removeObserver(TutorialShowStacksMessage, HideStacks);
            MessageKit.addObserver(TutorialShowStacksMessage, HideStacks);
        }

        private void HideStacks()
        {
            // Only message 26 and image 12 are hidden here; message 27 and image 13 remain until
            // HideEndOfGame.
            HideMessage(26);
            HideImage(12);


            MessageKit.removeObserver(TutorialShowStacksMessage, HideStacks);
            SwitchTutorialState(TutorialState.EndOfGame);
        }

        private void ShowEndOfGame()
        {
            // Re-shows message 17 and image 9 from the points step.
            ShowMessage(28);
            ShowImage(9);
            ShowMessage(17);

            ShowTapToContinue();
            RegisterToTapping(HideEndOfGame);
        }

        private void HideEndOfGame()
        {
            HideImage(13);
            HideMessage(27);
            HideMessage(28);
            HideMessage(17);
            HideImage(9);

            HideTapToContinue();
            UnRegisterFromTapping(HideEndOfGame);

            SwitchTutorialState(TutorialState.CloseEmptySpace);
        }
    }
}
