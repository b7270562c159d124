/*
 * A window offering to resume a saved, unfinished campaign game or to start a new one. Show opens
 * it only when such a save exists; otherwise it goes straight to the campaign panel. Loading
 * rebuilds the configuration, finds the saved mission and starts it from the saved move file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ModalWindows.Campaign
{
    public class SaveCampaignAvailableModalWindowView : ModalWindowView
    {
        public Text SaveDate;


        private GameBoard.Logic.LoadAndSave.SaveDataTemplate _latestSaveData;

        public override void Show()
        {
            _latestSaveData = SerializeMoveData.GetSaveCampaignMovesData();
            if (_latestSaveData != null && !_latestSaveData.IsGameFinished)
            {
                SaveDate.text = _latestSaveData.TimeStemp;
                base.Show();
            }
            else
            {
                Singleton<UIManager>.Instance._SwitchPanelTo(PanelType.Campaign);
            }
        }

        public override void Hide()
        {
            base.Hide();
        }

        public void OnLoadGameClicked()
        {
            // First throws when no campaign or mission matches the saved ids. The mission's moves
            // are read from the persistent save file if that file exists.
            var configuration = _latestSaveData.CreateGamePlayConfiguration();
            global::Campaign.Logic.CampaignManager.Init();

            var mission = global::Campaign.Logic.CampaignManager.Campaigns.First(x => x.CampaignId == configuration.SaveData.Campaign)
                    .Missions.First(y => y.MissionIndex == configuration.SaveData.Mission);

            var path = Path.Combine(Application.persistentDataPath, "saveCampaignMoveData.json");

            if (File.Exists(path))
            {
                mission.InitJson = File.ReadAllText(path);
            }

            // Every MessageKit observer is dropped, including those of open views, before the
            // mission starts.
            Prime31.MessageKit.MessageKitManager.clearAllMessageTables();
            mission.Init();
        }

        public void OnNewGameClicked()
        {
            Hide();
            Singleton<UIManager>.Instance._SwitchPanelTo(PanelType.Campaign);
        }
    }
}
