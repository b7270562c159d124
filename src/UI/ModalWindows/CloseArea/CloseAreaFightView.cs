/*
 * Drives the modal window that replays how an area was closed. Show fades the board, opens the
 * window through UIManager, remembers the area, starts the ShowPlayers coroutine by name and then
 * routes the area to one of three detail panels by its runtime type. ShowPlayers reveals the
 * player views one step at a time, each step separated by the same delay. Hide resets the
 * animator, clears every panel and player view, stops the replay and refreshes board resources. It
 * runs on a turn timeout, on the next player's turn and from CloseWindow. Start fetches the
 * Animator, so it must run before Show or Hide.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using GameBoard.Logic.Areas;
using Prime31.MessageKit;

namespace UI.ModalWindows.CloseArea
{
    public class CloseAreaFightView : ModalWindowView
    {
        /// <summary>
        /// Backing store for Instance, filled by a scene search or by the setter.
        /// </summary>
        protected static CloseAreaFightView instance;

        public CloseAreaPlanetaryView PlanetaryView;

        public CloseAreaNebulaView NebulaView;

        public CloseAreaOuterSpaceView OuterSpaceView;

        public List<CloseAreaPlayerView> Players;

        public GameObject Container;

        public Text ButtonCloseText;

        public GameObject ButtonForceHideWindow;

        CanvasGroup _canvas;

        Animator _animator;

        public GameObject ButtonContinueGameObject;

        bool isResolved = false;

        public TurnStageView turnStageWindow;


        /// <summary>
        /// Returns the cached window, otherwise searches the scene; while none exists every get
        /// searches again, logs a warning and returns null.
        /// </summary>
        public static CloseAreaFightView Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }

                instance = (CloseAreaFightView)FindObjectOfType(typeof(CloseAreaFightView));

                if (instance == null)
                {
                    Tools.GoTrianLog.LogWarning("An Instance of " + typeof(CloseAreaFightView) +
                    " is needed in the scene, but there is none.");
                }

                return instance;
            }
            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Guards Show against reopening; only Hide and CloseWindow clear it.
        /// </summary>
        public bool IsShow { get; protected set; }

        public IArea _currentArea { get; private set; }

        protected override void Start()
        {
            base.Start();
            _canvas = GetComponent<CanvasGroup>();
            _animator = GetComponent<Animator>();
            // Hide is wired to two MessageKit messages so the window closes on either event; the
            // observers go with the window.
            MessageKit.addObserver(MessageTypes.OnTurnTimout, Hide);
            MessageKit<Player>.addObserver(MessageTypes.OnNextPlayerTurn, ResetViewVisibility);
        }

        void OnDestroy()
        {
            MessageKit.removeObserver(MessageTypes.OnTurnTimout, Hide);
            MessageKit<Player>.removeObserver(MessageTypes.OnNextPlayerTurn, ResetViewVisibility);
        }

        /// <summary>
        /// The player argument is ignored: any next-turn message closes the window.
        /// </summary>
        void ResetViewVisibility(Player nextPlayer)
        {
            Hide();
        }

        /// <summary>
        /// A second call while open returns at once, so the first area stays shown until Hide. An
        /// area of none of the three types still gets the fade, container, animation and replay,
        /// but no detail panel.
        /// </summary>
        public void Show(IArea area)
        {
            if (IsShow)
            {
                return;
            }
            isResolved = false;

            UIManager._ShowFade();
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.CloseArea, 0);
            _currentArea = area;
            IsShow = true;
            Container.SetActive(true);
            _animator.SetTrigger("ShowWindow");
            // The replay coroutine starts before the area-specific panel is chosen, so it runs for
            // every area type; it is started by name, so Hide can stop it.
            StartCoroutine("ShowPlayers", area);
            ButtonForceHideWindow.SetActive(true);

            var planetarArea = area as PlanetaryArea;
            if (planetarArea != null) { ShowPlanetary(planetarArea); return; }

            var nebulaArea = area as NebulaArea;
            if (nebulaArea != null) { ShowNebula(nebulaArea); return; }

            var outerSpaceArea = area as EmptySpaceArea;
            if (outerSpaceArea != null) { ShowOuterSpace(outerSpaceArea); return; }
        }

        /// <summary>
        /// isResolved is set even when Show returned early because the window was already open.
        /// </summary>
        public void ShowFromButton(IArea area)
        {
            Show(area);
            isResolved = true;
        }

        public void ShowNebula(NebulaArea area)
        {
            NebulaView.Show(area);
        }

        public void ShowPlanetary(PlanetaryArea area)
        {
            PlanetaryView.Show(area);
        }

        public void ShowOuterSpace(EmptySpaceArea area)
        {
            OuterSpaceView.Show(area);
        }

        /// <summary>
        /// Hides window
        /// </summary>
        public void Hide()
        {
            // All show triggers are cleared before Hide is set, so a trigger still pending cannot
            // fire after the window closes.
            _animator.ResetTrigger("ShowWindow");
            _animator.ResetTrigger("ShowEmissaryWindow");
            _animator.ResetTrigger("DontShowEmissaryWindow");
            _animator.SetTrigger("Hide");
            UIManager._HideFade();
            // Every panel is hidden, since the window does not track which one Show used.
            PlanetaryView.Hide();
            NebulaView.Hide();
            OuterSpaceView.Hide();
            Container.SetActive(false);
            // The replay, started by name in Show, stops with the window.
            StopCoroutine("ShowPlayers");

            foreach (var player in Players)
            {
                player.Hide();
            }

            IsShow = false;

            ButtonContinueGameObject.SetActive(false);

            Singleton<BoardView>.Instance.RefreshResources();

            ButtonForceHideWindow.SetActive(false);
            UIManager._HideFade();

        }

        /// <summary>
        /// Show players in close area window - optionaly with emissaries and score - normal view
        /// </summary>
        /// <returns>Delay for showing every player</returns>
        /// <param name="area">Close area.</param>
        IEnumerator ShowPlayers(IArea area)
        {
            // Loosing player
            var loosingPlayer = Players.Find((i) => i.PlayerId == area.PlayerClosedAreaId);
            // The losing view, matched by PlayerClosedAreaId, comes first after one delay, with a
            // count that depends on the area: closing power for planetary, emissaries for nebula,
            // ships for empty space. Other area types skip this step.
            if (area is PlanetaryArea)
            {
                yield return new WaitForSeconds(GameStateManager._TimeBetweenPlayersInFightView);
                loosingPlayer.Show(area.ClosingPower);
            }
            else if (area is NebulaArea)
            {
                yield return new WaitForSeconds(GameStateManager._TimeBetweenPlayersInFightView);
                loosingPlayer.Show(area.ClosedByNumberOfEmissaries());
            }
            else if (area is EmptySpaceArea)
            {
                yield return new WaitForSeconds(GameStateManager._TimeBetweenPlayersInFightView);
                loosingPlayer.Show(area.ClosedByNumberOfShips());
            }

            // Show fight points
            foreach (KeyValuePair<int, int> fight in area.FightData.FightPoints.Where(j => j.Value > 0))
            {
                // Only positive entries are shown, each after one delay. Keys are one below the
                // PlayerId they match: key 0 shows on the view with PlayerId 1.
                yield return new WaitForSeconds(GameStateManager._TimeBetweenPlayersInFightView);

                Players.Find((i) => i.PlayerId == (fight.Key + 1)).Show(fight.Value);
            }

            // Show percentage
            foreach (KeyValuePair<int, int> fight in area.FightData.Fight.Where(j => j.Value > 0))
            {
                // These keys match PlayerId directly, and here the delay follows each view instead
                // of preceding it.
                Players.Find((i) => i.PlayerId == fight.Key).Show(fight.Value);

                yield return new WaitForSeconds(GameStateManager._TimeBetweenPlayersInFightView);
            }

            // Show WIN!
            yield return new WaitForSeconds(GameStateManager._TimeBetweenPlayersInFightView);
            // Every view with the winner's id is shown. False leaves its emissary text as the
            // earlier steps set it and only refreshes the avatar. With one loser, two point
            // entries and two percentage entries, the winner appears after 1 + 2 + 2 + 1 = 6
            // delays.
            foreach (var player in Players.FindAll((i) => i.PlayerId == area.FightData.PlayerWinId))
            {
                player.Show(999999999, false);
            }
            yield return null;
        }

        /// <summary>
        /// Stops the replay and clears IsShow before Hide, which does both again along with the
        /// rest of the cleanup.
        /// </summary>
        public void CloseWindow()
        {          
            StopCoroutine("ShowPlayers");
            IsShow = false;
            Hide();           
        }

    }
}
