/*
 * Base class for modal windows. In Start it registers itself with UIManager and stores its
 * anchored position. Show and Hide toggle the container, set IsShowing and post the window type on
 * the open or closed message. Show also turns on the screen fade, except for the Actions and
 * TradeOutpost windows, while Hide always turns it off.
 */
namespace UI.ModalWindows
{
    using Prime31.MessageKit;
    using UnityEngine;

    public class ModalWindowView : ExtendedMonoBehaviour
    {
        private const int ShowModalMessage = MessageTypes.OnModalWindowOpen;
        private const int HideModalMessage = MessageTypes.OnModalWindowClosed;

        #region Fileds
        public ModalWindowType WindowType;


        public CanvasGroup CanvasGroup;

        public bool IsShowing
        {
            get;
            protected set;
        }
        public GameObject ContainerGameObject;
        protected Vector2 OriginalPosition;
        #endregion

        #region MonoBehaviour
        protected override void Start()
        {
            base.Start();
            UIManager.Instance._AddNewModalWindow(this);
            OriginalPosition = GetComponent<RectTransform>().anchoredPosition;
        }
        #endregion

        #region Public
        public virtual void Show()
        {
            if (WindowType != ModalWindowType.Actions && WindowType != ModalWindowType.TradeOutpost)    //hack cause action menu and trade outpost don't require fade
                UIManager._ShowFade();

            MessageKit<ModalWindowType>.post(ShowModalMessage, WindowType);
            ContainerGameObject.SetActive(true);
            IsShowing = true;
        }

        public virtual void Hide()
        {
            UIManager._HideFade();
            // Posted before the container is hidden, so observers are notified while the window is
            // still active.
            MessageKit<ModalWindowType>.post(HideModalMessage, WindowType);
            ContainerGameObject.SetActive(false);
            IsShowing = false;
        }
        /// <summary>
        /// Empty hook that subclasses can override.
        /// </summary>
        public virtual void OnClick()
        {

        }
        #endregion
    }
}
