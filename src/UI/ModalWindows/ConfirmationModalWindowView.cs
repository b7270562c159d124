/*
 * Asks the player to confirm or cancel. The answer goes to the IConfirmation given to Show, and
 * then the window hides and drops that object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.ModalWindows
{
    public class ConfirmationModalWindowView : ModalWindowView
    {
        public Text TitleText;
        public Text DescriptionText;
        public Text FirstButtonText;
        public Text SecoundButtonText;

        public GameObject SecoundButtonGameObject;

        IConfirmation _confirmationObject;

        /// <summary>
        /// The second button shows only when it has a text.
        /// </summary>
        public void Show(IConfirmation confirmationObject, string titleText, string descriptionText, string buttonText, string secoundButtonText = "")
        {
            base.Show();

            _confirmationObject = confirmationObject;

            TitleText.text = titleText;
            DescriptionText.text = descriptionText;
            FirstButtonText.text = buttonText;
            SecoundButtonText.text = secoundButtonText;
            SecoundButtonGameObject.SetActive(!string.IsNullOrEmpty(secoundButtonText));
        }

        /// <summary>
        /// Clears the target along with the texts, so a button pressed after Hide reaches no one.
        /// </summary>
        public override void Hide()
        {
            base.Hide();

            _confirmationObject = null;

            TitleText.text = string.Empty;
            DescriptionText.text = string.Empty;
            FirstButtonText.text = string.Empty;
            SecoundButtonText.text = string.Empty;
        }

        /// <summary>
        /// The callback runs before Hide; if it reopens this window through Show, this Hide then
        /// clears the new content.
        /// </summary>
        public void PlayerCancel()
        {
            if (_confirmationObject != null)
            {
                _confirmationObject.PlayerCanceled();
            }

            Hide();
        }

        public void PlayerConfirm()
        {
            if (_confirmationObject != null)
            {
                _confirmationObject.PlayerConfirmed();
            }

            Hide();
        }
    }
}
