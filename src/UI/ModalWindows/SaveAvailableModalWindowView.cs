/*
 * Offers to resume a saved game. Show opens the window only if a save exists and is unfinished,
 * showing its time stamp; otherwise it switches straight to player select. Loading builds the game
 * configuration from the save, clears all MessageKit tables and loads the game scene.
 */
namespace UI.ModalWindows
{
    using GameBoard.Logic.LoadAndSave;
    using Prime31.MessageKit; 
    using UnityEngine;
    using UnityEngine.UI;

    public class SaveAvailableModalWindowView : ModalWindowView
    {
        public Text SaveDate;
        private SaveDataTemplate _latestSaveData;

        public override void Show()
        {
            this._latestSaveData = SerializeMoveData.GetSaveGameData();
            if (this._latestSaveData != null && this._latestSaveData.IsGameFinished == false)
            {
                this.SaveDate.text = this._latestSaveData.TimeStemp;
                base.Show();
            }
            else
            {
                UIManager.Instance._SwitchPanelTo(PanelType.PlayersSelect);
            }
        }

        public override void Hide()
        {
            base.Hide();
        }

        public void OnLoadGameClicked()
        {
            GameWorkflow.Configuration = this._latestSaveData.CreateGamePlayConfiguration();
            MessageKitManager.clearAllMessageTables();
            Application.LoadLevel(Scenes.GAME);
        }

        /// <summary>
        /// Closes the window and goes to player select without touching the save.
        /// </summary>
        public void OnNewGameClicked()
        {
            this.Hide();
            UIManager.Instance._SwitchPanelTo(PanelType.PlayersSelect);
        }
    }
}
