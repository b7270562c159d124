using Prime31.MessageKit;
using UnityEngine;

namespace UI.Campaign
{
    /// <summary>
    /// One prompt or picture of the guided first mission, shown and hidden by its element id
    /// (pictures are offset by 10000). It stays active itself so that it hears the messages while
    /// its container is hidden.
    /// </summary>
    public class TutorialInfoItem : MonoBehaviour
    {
        public int ElementId;
        public GameObject Container;

        void Awake()
        {
            MessageKit<int>.addObserver(MessageTypes.OnTutorialInfoItemShow, Show);
            MessageKit<int>.addObserver(MessageTypes.OnTutorialInfoItemHide, Hide);
        }

        void OnDestroy()
        {
            MessageKit<int>.removeObserver(MessageTypes.OnTutorialInfoItemShow, Show);
            MessageKit<int>.removeObserver(MessageTypes.OnTutorialInfoItemHide, Hide);
        }

        private void Show(int elementId)
        {
            if (elementId == ElementId)
            {
                Container.SetActive(true);
            }
        }

        private void Hide(int elementId)
        {
            if (elementId == ElementId)
            {
                Container.SetActive(false);
            }
        }
    }
}
