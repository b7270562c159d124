/*
 * A disconnect notice whose confirmation returns the game to the main menu through GameWorkflow.
 */
namespace UI.ModalWindows
{
    using UnityEngine;

    public class PlayerDisconnectedModalWindowView : ModalWindowView
    {
        #region MonoBehaviour

        protected override void Start()
        {
            base.Start();
            
        }

        public void Confirmation()
        {
            GameWorkflow.Instance.RestartToMainMenu();
        }

        #endregion

       
    }
}
