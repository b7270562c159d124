using System;
using UnityEngine;

namespace UI.ModalWindows.Campaign
{
    /// <summary>
    /// The brief of one mission: its title and the pages shown one after another.
    /// </summary>
    [Serializable]
    public class TutorialMissionBriefCollection
    {
        public string MissionTitle;
        public TutorialMissionBriefItem[] MissionBriefItems;
    }

    /// <summary>
    /// One page of a mission brief: a translation key and a picture.
    /// </summary>
    [Serializable]
    public class TutorialMissionBriefItem
    {
        public string BriefItemDescription;
        public Sprite BriefItemSprite;
    }
}
