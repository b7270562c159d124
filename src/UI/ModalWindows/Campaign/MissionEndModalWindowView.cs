/*
 * A campaign end-of-mission window that opens on the OnMissionEnd message and shows either a
 * victory or a defeat layout. The victory layout shows the Next button; the defeat layout shows
 * Restart instead. GoToMainMenu returns to the main menu in either case.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31.MessageKit;

namespace UI.ModalWindows.Campaign
{
    public class MissionEndModalWindowView : ModalWindowView
    {
        public Image DefeatImage;
        public Image VictoryImage;
        public Text Title;
        public Text Description;
        public Button Next;
        public Button Restart;

        protected override void Start()
        {
            base.Start();
            // Show is registered directly, so each OnMissionEnd message runs the campaign check
            // again.
            MessageKit.addObserver(MessageTypes.OnMissionEnd, Show);
        }

        public override void Show()
        {
            // Outside a campaign game, the window stays closed.
            if (global::Campaign.Logic.CampaignManager.IsCampaignGame)
            {
                base.Show();
                // The result depends on whether the current mission is marked completed.
                if (global::Campaign.Logic.CampaignManager.CurrentCampaign.CurrentMission.IsCompleted)
                {
                    SetForVictory();
                }
                else
                {
                    SetForDefeat();
                }
            }
        }

        public void GoToMainMenu()
        {
            Singleton<GameWorkflow>.Instance.RestartToMainMenu();
        }

        public void RestartMission()
        {
            // The refreshing-board window is shown before the game restarts.
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.RefreshingBoard);
            Singleton<GameWorkflow>.Instance.RestartGame(-1, true);
        }

        public void NextMission()
        {
            global::Campaign.Logic.CampaignManager.StartNextMission();
        }

        private void SetForVictory()
        {
            VictoryImage.gameObject.SetActive(true);
            DefeatImage.gameObject.SetActive(false);
            Title.text = Translate.GetTranslate("MISSION_ACCOMPLISHED");
            Description.text = Translate.GetTranslate("MISSION_ACCOMPLISHED_DESC");
            Next.gameObject.SetActive(true);
            Restart.gameObject.SetActive(false);
        }

        private void SetForDefeat()
        {
            DefeatImage.gameObject.SetActive(true);
            VictoryImage.gameObject.SetActive(false);
            Title.text = Translate.GetTranslate("MISSION_FAILED");
            Description.text = Translate.GetTranslate("MISSION_FAILED_DESC");
            Next.gameObject.SetActive(false);
            Restart.gameObject.SetActive(true);                   
        }
    }
}
