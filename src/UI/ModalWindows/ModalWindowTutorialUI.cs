/*
 * Shows a checklist of tutorial objectives for the current campaign mission. In Start, only in a
 * campaign game with a current mission, it creates one button per objective under the grid, labels
 * each with a translated title, and keeps the tick image for each objective type. When the
 * objective-complete message arrives, each completed objective still in the dictionary gets its
 * tick animated and is removed, so it animates only once.
 */
namespace UI.ModalWindows
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;
    using global::Campaign.Logic;
    using System.Collections.Generic;
    using Prime31.MessageKit;

    public class ModalWindowTutorialUI : Singleton<ModalWindowTutorialUI> {

        private const int UpdateTutorialTasksMessage = MessageTypes.OnTutorialObjectiveComplete;

        public Text myText;
        public GameObject tooltipContainer;
        public GameObject menuContainer;
        public GameObject buttonsGrid;
        public GameObject buttonPrefab;
        /// <summary>
        /// Holds the tick image for each objective type. Dictionary.Add throws if a mission lists
        /// the same type twice.
        /// </summary>
        Dictionary<TutorialItemType, Image> buttons;
        
        public GameObject[] stacksHighlight;

        public void Start()
        {
            if (CampaignManager.IsCampaignGame && CampaignManager.CurrentCampaign != null && CampaignManager.CurrentCampaign.CurrentMission != null)
            {
                Initialise(CampaignManager.CurrentCampaign.CurrentMission);
            }
        }

        void Initialise(Mission currMission)
        {
            MessageKit.addObserver(UpdateTutorialTasksMessage, TasksCheck);
            buttons = new Dictionary<TutorialItemType, Image>();
            menuContainer.SetActive(true);
            foreach (TutorialData td in currMission.TutorialsData)
            {
                GameObject tutorialButton = Instantiate(buttonPrefab);
                tutorialButton.transform.parent = buttonsGrid.transform;
                tutorialButton.transform.localScale = Vector3.one;
                // The prefab's children are used by position: child 1 holds the tick image and
                // child 2 the label. Child 0 is hidden by ThickAnimation once the tick finishes.
                tutorialButton.transform.GetChild(2).GetComponent<Text>().text = TutorialItemTypeToString(td.Type);
                buttons.Add(td.Type, tutorialButton.transform.GetChild(1).GetComponent<Image>());
            }
        }

        /// <summary>
        /// Types without a case get an empty label.
        /// </summary>
        string TutorialItemTypeToString(TutorialItemType type)
        {
            switch (type)
            {
                case TutorialItemType.CloseDarkArea:
                   return Translate.GetTranslate("TUTORIAL_TITLE_CLOSE_SPACE");
                    
                case TutorialItemType.CloseNebulaArea:
                    return Translate.GetTranslate("TUTORIAL_TITLE_CLOSE_NEBULA");
                    
                case TutorialItemType.ClosePlantearyArea:
                    return Translate.GetTranslate("TUTORIAL_TITLE_CLOSE_PLANET");
                    
                case TutorialItemType.WinGame:
                    return Translate.GetTranslate("TUTORIAL_TITLE_WIN_GAME");
                                        
                case TutorialItemType.UseEmissary:
                    return Translate.GetTranslate("TUTORIAL_TITLE_USE_EMISSARY");
                    
                default:
                    return string.Empty;
            }
        }

        public void ShowTooltip(string text,  Vector2 pos)
        {
            tooltipContainer.SetActive(true);
            myText.text = text;
        }

        /// <summary>
        /// Removing entries inside the loop works because the loop walks the mission's list, not
        /// the dictionary.
        /// </summary>
        void TasksCheck()
        {
            foreach (TutorialData td in CampaignManager.CurrentCampaign.CurrentMission.TutorialsData)
            {
                if (td.IsCompleted && buttons.ContainsKey(td.Type))
                {
                    StartCoroutine(ThickAnimation(buttons[td.Type]));
                    buttons.Remove(td.Type);
                }
            }
        }

        /// <summary>
        /// Fills the tick by 0.01 per step with a 0.01 s wait between steps. Each wait lasts at
        /// least one frame, so the 100 steps take at least 100 frames.
        /// </summary>
        static IEnumerator ThickAnimation(Image tick)
        {
            tick.enabled = true;

            while (tick.fillAmount < 1)
            {
                tick.fillAmount += 0.01f;
                yield return new WaitForSeconds(0.01f);
            }

            tick.transform.parent.GetChild(0).gameObject.SetActive(false);
        }
    }
}
