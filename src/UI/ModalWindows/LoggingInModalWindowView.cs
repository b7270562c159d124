/*
 * Shows login progress and its outcome. Start subscribes to Facebook login success and failure,
 * PlayFab errors and the account-info event. Show puts up a waiting message with the button
 * disabled; a failure replaces the text and re-enables the button, and a success hides the
 * container. When account info arrives without a display name, the username-selection window
 * opens.
 */
using Assets.Scripts;
using Assets.Scripts.UI.Panels_components;
using PlayFab.ClientModels;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

namespace UI.ModalWindows
{
    public class LoggingInModalWindowView : ModalWindowView
    {
        public Button myButton;
        public Text myText;
        public ModalWindowView selectUsernameView;

        public LoggingInModalWindowView()
        {
        }

        protected override void Start()
        {
            base.Start();
            MessageKit.addObserver(MessageTypes.OnFacebookLoginSuccessfull, OnFacebookLoginSuccess);
            MessageKit.addObserver(MessageTypes.OnFacebookLoginFailed, OnFacebookLoginFail);
            MessageKit<PlayFab.PlayFabError>.addObserver(MessageTypes.OnPlayFabError, OnPlayfabError);
            GOTNetworkManager.OnPlayerAccountInvoReceived += OnGetAccountInfo;
        }

        private void OnFacebookLoginSuccess()
        {
			// Deactivates the container directly rather than going through Hide.
			ContainerGameObject.SetActive(false);
        }

        private void OnFacebookLoginFail()
        {
            myText.text = "Login process failed. Please try again. Tap anywhere to continue.";
            // Re-enabling the button lets the player dismiss the failure message.
            myButton.enabled = true;
        }

        private void OnPlayfabError(PlayFab.PlayFabError error)
        {
            myText.text = "Login process failed. Error code:" +error + ". Tap anywhere to continue.";
            myButton.enabled = true;
        }

        public override void Show()
        {
            base.Show();
            myText.text = "Logging in, please wait...";
            // Stays disabled until one of the failure handlers re-enables it.
            myButton.enabled = false;
        }

        private void OnGetAccountInfo(GetAccountInfoResult result)
        {
            // A null or empty display name means one still has to be chosen.
            if (string.IsNullOrEmpty(GOTNetworkManager.PlayerAccount.Remote.TitleInfo.DisplayName))
                selectUsernameView.Show();
        }
    }
}
