/*
 * A dialog for changing the username. The button sends the input text to the player account and
 * shows the Processing window, and the outcome comes back through MessageKit observers added in
 * Start. A name-change message closes Processing and this dialog and shows a translated success
 * text in the Information window. A PlayFab error closes Processing and shows the error text,
 * which fades out after a delay.
 */
namespace UI.ModalWindows.LoginRegister
{
    using PlayFab;
    using Prime31.MessageKit;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class SelectUsernameModalWindowView : ModalWindowView
    {
        private const int NetworkErrorMessage = MessageTypes.OnPlayFabError;
        private const int PlayerNameChangedMessage = MessageTypes.OnUserNameTitleUpdate;

        public Text txtConsole;
        public InputField inpUsername;
        public GameObject errorContainer;

        #region Monobehaviour
        protected override void Start()
        {
            base.Start();
            MessageKit<PlayFabError>.addObserver(NetworkErrorMessage, this.OnPlayfabError);
            MessageKit.addObserver(PlayerNameChangedMessage, this.OnNameChanged);
        }

        #endregion

        private void OnNameChanged()
        {
            UIManager.Instance._HideModalWindow(ModalWindowType.Processing);

            this.Hide();
            string resultmessage = Translate.GetTranslate("NAME_CHANGE_SUCCESS");
            (UIManager.Instance._GetModalWindow(ModalWindowType.Information) as InformationModalWindowView).Show(resultmessage);
        }

        public void OnBtnClicked()
        {
            GOTNetworkManager.PlayerAccount.UpdateUserName(inpUsername.text);
            UIManager.Instance._ShowModalWindow(ModalWindowType.Processing);
        }

        public void OnPlayfabError(PlayFabError error)
        {
            UIManager.Instance._HideModalWindow(ModalWindowType.Processing);

            this.txtConsole.text = error.ErrorMessage;
            
            this.errorContainer.SetActive(true);
            this.txtConsole.enabled = true;
            this.StartCoroutine(this.ConsoleFade());
        }

        /// <summary>
        /// Waits three seconds, then lowers the text alpha by 0.1 every half second, so fully
        /// opaque text takes about five more seconds to vanish. Afterwards it hides the text and
        /// container and restores the saved alpha, so the next error starts opaque.
        /// </summary>
        IEnumerator ConsoleFade()
        {
            yield return new WaitForSeconds(3);
            var oldAValue = this.txtConsole.color.a;
            while (this.txtConsole.color.a > 0)
            {
                this.txtConsole.color = new Color(this.txtConsole.color.r, this.txtConsole.color.g, this.txtConsole.color.b, this.txtConsole.color.a - 0.1f);
                yield return new WaitForSeconds(0.5f);
            }
            this.txtConsole.enabled = false;
            this.txtConsole.color = new Color(this.txtConsole.color.r, this.txtConsole.color.g, this.txtConsole.color.b, oldAValue);
            this.errorContainer.SetActive(false);
        }
    }
}
