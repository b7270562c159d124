/*
 * A paged briefing shown before a campaign mission, with one title, description and image per
 * page. Show finds the mission in the current campaign and its brief by mission index, hiding
 * itself if either is missing. Confirm steps through the pages; on the last one it asks for the
 * proceed prompt and starts the mission if the reply allows it. ShowInside runs the same pages but
 * doesn't start the mission. An OnGameStart message closes the window.
 */
using System.Linq;
using Configuration;
using UI.Campaign;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Prime31.MessageKit;

namespace UI.ModalWindows.Campaign
{
    public class TutorialMissionBriefModalWindowView : ModalWindowView
    {
        public Text TitleText;
        public Text DescriptionText;
        public Text ButtonNextText;
        public Image ImageSlot;
        public Sprite[] MissionImages;
        public TutorialMissionBriefCollection[] MissionsBriefsList;
        public LaunchingGameModalWindowView launchView;

        private Mission _mission;
        private TutorialMissionBriefCollection _missionBrief;

        private int _currentElementNumber;
        /// <summary>
        /// Set only by ShowInside; when true, the mission isn't launched after the last page.
        /// </summary>
        private bool _showInside;

        /// <summary>
        /// Run Mission
        /// </summary>
        /// <param name="missionId"></param>
        public void Show(int missionId)
        {
            base.Show();
            _showInside = false;
            UIManager._ShowFade();
            _mission = global::Campaign.Logic.CampaignManager.CurrentCampaign.Missions.FirstOrDefault(x => x.MissionIndex == missionId);

            if (_mission == null)
            {
                Hide();
                return;
            }

            // MissionsBriefsList is indexed by MissionIndex, so it needs an entry for every
            // mission index in use.
            _missionBrief = MissionsBriefsList[_mission.MissionIndex];
            if (_missionBrief == null)
            {
                Hide();
                return;
            }
            _currentElementNumber = 0;
            ShowCurrentBriefData();

            // A brief of more than one page starts with NEXT, one of a single page with PLAY.
            ButtonNextText.text = Translate.GetTranslate(_missionBrief.MissionBriefItems.Length > 1 ? "NEXT" : "PLAY");

            MessageKit.addObserver(MessageTypes.OnGameStart, Hide);
        }

        /// <summary>
        /// Open from main menu for test iteration 
        /// </summary>
        /// <param name="missionId"></param>
        public void ShowInside(int missionId)
        {
            Show(missionId);
            // Set after Show, because Show resets it to false.
            _showInside = true;
        }

        public override void Hide()
        {
            base.Hide();
            UIManager._HideFade();
            TitleText.text = string.Empty;
            DescriptionText.text = string.Empty;
            ImageSlot.sprite = null;
            ImageSlot.gameObject.SetActive(false);
            MessageKit.removeObserver(MessageTypes.OnGameStart, Hide);
        }

        public void Confirm()
        {
            // With three pages (0 to 2), the first press shows page 1, the second shows page 2 and
            // switches the button to PLAY, and the third asks to proceed.
            if (_currentElementNumber >=
                _missionBrief.MissionBriefItems.Length - 1)
            {
                // The observer is registered before the prompt so the RewardAdsActionPerformed reply
                // is not missed; StartMission removes it on its first call.
                MessageKit<bool>.addObserver(MessageTypes.RewardAdsActionPerformed, StartMission);
                AccessConfiguration.ShowAddToProceed();
            }
            else
            {
                _currentElementNumber++;
                ShowCurrentBriefData();
                if (_currentElementNumber == _missionBrief.MissionBriefItems.Length - 1)
                {
                    ButtonNextText.text = Translate.GetTranslate("PLAY");
                }
            }
        }

        private void StartMission(bool isAllowed)
        {
            MessageKit<bool>.removeObserver(MessageTypes.RewardAdsActionPerformed, StartMission);

            // A refused reply leaves the window open on the last page.
            if (!isAllowed)
            {
                return;
            }

            // The window closes after an allowed reply either way; only a normal Show launches the
            // mission.
            if (!_showInside)
            {
                global::Campaign.Logic.CampaignManager.IsCampaignGame = true;
                launchView.ShowWithoutAdds();
                _mission.InitNew();
            }

            Hide();
        }

        private void ShowCurrentBriefData()
        {
            // A null page closes the window, then logs and reports it.
            var currentBriefItem = _missionBrief.MissionBriefItems[_currentElementNumber];

            if (currentBriefItem == null)
            {
                Hide();
                Tools.GoTrianLog.LogError("Current briefing item not found");
                Analytics.CustomEvent("Current briefing item not found", null);
                return;
            }

            TitleText.text = Translate.GetTranslate(_missionBrief.MissionTitle);
            DescriptionText.text = Translate.GetTranslate(currentBriefItem.BriefItemDescription);
            ImageSlot.gameObject.SetActive(true);
            ImageSlot.sprite = currentBriefItem.BriefItemSprite;
        }
    }
}
