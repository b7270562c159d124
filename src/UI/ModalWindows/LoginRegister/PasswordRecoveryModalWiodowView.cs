/*
 * A password reset form: it sends the typed email to NetworkAccount.ResetPassword and shows
 * progress in a console text. That text is updated by MessageKit observers for the sent
 * notification and for PlayFab errors.
 */
using PlayFab;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ModalWindows.LoginRegister
{
    public class PasswordRecoveryModalWiodowView : ModalWindowView
    {
        public InputField ipfEmail;
        public Text console;

        private void Start()
        {
            base.Start();
            MessageKit.addObserver(MessageTypes.OnRecoveryEmailSended, OnRecoveryEmailSent);
            MessageKit<PlayFabError>.addObserver(MessageTypes.OnPlayFabError, OnError);
        }

        public override void Show()
        {
            base.Show();
            ipfEmail.text = string.Empty;
        }

        public void RequestPasswordRecovery()
        {
            NetworkAccount.ResetPassword(ipfEmail.text);
            console.text = "Please wait.";
        }

        void OnRecoveryEmailSent()
        {
            console.text = "Email has been send. Please check inbox.";
        }
        
        /// <summary>
        /// Only InvalidParams changes the text. Other errors leave "Please wait." showing.
        /// </summary>
        void OnError(PlayFabError error)
        {
            if(error.Error == PlayFabErrorCode.InvalidParams)
            {
                console.text = "Email not recognized.";
            }
        }

        /// <summary>
        /// Both fields are cleared, so the window opens blank next time.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            ipfEmail.text = string.Empty;
            console.text = string.Empty;
        }

    }
}
