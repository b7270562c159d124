/*
 * Shows the profile strip with the player's display name once the player is online, either at
 * Start or when account info arrives. It also opens the profile editor on demand.
 */
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;


namespace UI.Panels_components
{
    public class SettingsAndProfilePanel : MonoBehaviour
    {
        public GameObject Container;
        public Text txtUsername;

        void Start()
        {
            txtUsername.text = string.Empty;
            if (GOTNetworkManager.IsOnline)
            {
                ProcessSuccessfulLogin();
            }
            else
                MessageKit.addObserver(MessageTypes.OnPlayerAccountInfoReceived, ProcessSuccessfulLogin);
            
        }

        private void ProcessSuccessfulLogin()
        {
            Container.gameObject.SetActive(true);

            if (GOTNetworkManager.IsOnline)
            {
                txtUsername.text = GOTNetworkManager.PlayerAccount.Remote.TitleInfo.DisplayName;
            }
        }

        public void OnMenuButtonPressed()
        {
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.EditProfile);
        }
    }
}
