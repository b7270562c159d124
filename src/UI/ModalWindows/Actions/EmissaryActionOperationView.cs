using UI.ModalWindows.Campaign;
using UnityEngine.UI;
using Prime31.MessageKit;

namespace UI.ModalWindows.Actions
{
    public class EmissaryActionOperationView : ActionOperationView
    {
        public Image RaceSymbol;

        protected override void OnEnable()
        {
            base.OnEnable();
            // emissaryIcon is indexed by the current player's id, so it needs an entry for every
            // player id.
            RaceSymbol.sprite = Singleton<AddonManager>.Instance.emissaryIcon[Singleton<GameWorkflow>.Instance.CurrentPlayerTurn.PlayerId];
        }

        public void OnCancelClick()
        {
            ActionsPanel.SetActive(true);
            CancelButton.SetActive(false);
            Singleton<CameraMove>.Instance.ZoomOutToDefault();
            // Cancelling restores the action panel and the default zoom, then posts the cancel
            // messages to undo the started action.
            MessageKit.post(MessageTypes.OnActionNewEmissaryCanceled);
            MessageKit.post(MessageTypes.OnActionCanceled);
        }
    }
}
