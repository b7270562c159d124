/*
 * Asks, through the shared Confirmation window, whether to watch a video ad for a new visual
 * theme. It passes itself as the IConfirmation that receives the player's answer.
 */
namespace UI.ModalWindows
{
    using UnityEngine;

    public class VisualThemeModalWindowView : ModalWindowView, IConfirmation
    {
        public void ShowConfirmationWindow()
        {
            ConfirmationModalWindowView cMV = UIManager.Instance._GetModalWindow(ModalWindowType.Confirmation) as ConfirmationModalWindowView;

            cMV.Show(this, "Video Ad Reward", "Watch video ad and collect new Visual Theme as a reward!", "Yes", "No");
        }

        public void PlayerConfirmed()
        {
            
        }

        public void PlayerCanceled()
        {
            
        }
    }
}
