/*
 * Switches a login prompt container and a profile icon between logged-out and logged-in states:
 * online at Start shows the logged-in state at once, otherwise it shows the prompt and waits for a
 * login-success or account-info event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.ModalWindows.LoginRegister {
	public class LoginButtonHandler : MonoBehaviour {
		public GameObject Container;
		public Image ProfilIcon;
		public Sprite LoginIcon;
		public Sprite LoggedIcon;

		void Start () {
			if (GOTNetworkManager.IsOnline) {
				LoggedIn ();
			} else {
				SetNotLoggedIn ();
			}
		}

		/// <summary>
		/// Handlers are attached only on this path, so a button that starts online never
		/// subscribes.
		/// </summary>
		void SetNotLoggedIn () {
			Container.SetActive (true);
			GOTNetworkManager.OnPlayerLoginSuccess += GOTNetworkManager_OnPlayerLoginSuccess;
			GOTNetworkManager.OnPlayerAccountInvoReceived += GOTNetworkManager_OnPlayerInfoReceived;
			ProfilIcon.sprite = LoginIcon;
		}

		void LoggedIn () {
			Container.SetActive (false);
			ProfilIcon.sprite = LoggedIcon;
		}

		void GOTNetworkManager_OnPlayerLoginSuccess (PlayFab.ClientModels.LoginResult result)
		{
			LoggedIn ();
		}

		void GOTNetworkManager_OnPlayerInfoReceived (PlayFab.ClientModels.GetAccountInfoResult result)
		{
			LoggedIn ();
		}

		/// <summary>
		/// Only the login event is removed here; the account info handler stays attached to the
		/// static event until the button is destroyed.
		/// </summary>
		void OnDisable () {
			GOTNetworkManager.OnPlayerLoginSuccess -= GOTNetworkManager_OnPlayerLoginSuccess;
		}

		void OnDestroy () {
			GOTNetworkManager.OnPlayerAccountInvoReceived -= GOTNetworkManager_OnPlayerInfoReceived;
		}
	}
}
