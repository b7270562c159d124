/*
 * Shows the game-over window when an OnGameOver message is posted, except in campaign games. From
 * it the player can return to the main menu after a refreshing-board screen.
 */
using Campaign.Logic;
using UnityEngine;
using System.Collections;
using Prime31.MessageKit;

namespace UI.ModalWindows
{
    public class GameOverModalWindowView : ModalWindowView
    {
        public GameOverModalWindowView()
        {
        }

        protected override void Start()
        {
            base.Start();
            MessageKit.addObserver(MessageTypes.OnGameOver, Show);
        }

        void OnDestroy()
        {
            // Pairs with the observer added in Start.
            MessageKit.removeObserver(MessageTypes.OnGameOver, Show);
        }

        public override void Show()
        {
            // In a campaign game the message is ignored and the window stays hidden.
            if (!CampaignManager.IsCampaignGame)
            {
                base.Show();
            }
        }

        public void GoToMainMenu()
        {
            StartCoroutine(Reload());
        }

        private IEnumerator Reload()
        {
            yield return new WaitForEndOfFrame();
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.RefreshingBoard, 0);
            // Keeps the refreshing-board window up for five seconds before the main-menu restart.
            yield return new WaitForSeconds(5);
            Singleton<GameWorkflow>.Instance.RestartToMainMenu();
            yield return new WaitForEndOfFrame();
        }
    }
}
