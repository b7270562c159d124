/*
 * A login form that sends the typed username and password through GOTNetworkManager and reports
 * the result in a fading info label. Start attaches handlers for the network error and login
 * success events, and OnDisable detaches them. The error handler turns PlayFab error codes into
 * translated messages and closes the processing window. The success handler hides the form,
 * returns to the current panel and fetches challenges five seconds later. Windows player builds
 * hide the Facebook and Game Center buttons.
 */
using PlayFab;
using PlayFab.ClientModels;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Prime31;

namespace UI.ModalWindows.LoginRegister
{
	public class LoginModalWindowView : ModalWindowView
	{

		public InputField usernameIF;
		public InputField passwordIF;
		public Text infoTF;
		public CanvasGroup infoCG;

		public Button LoginFacebookButton;
		public Button LoginGameCenterButton;

		protected override void Start ()
		{
			base.Start ();
			GOTNetworkManager.OnNetworkError += GOTNetworkManager_OnNetworkError;
			GOTNetworkManager.OnPlayerLoginSuccess += GOTNetworkManager_OnPlayerLoginSuccess;

			if (Application.platform == RuntimePlatform.WindowsPlayer) {
				LoginFacebookButton.gameObject.SetActive (false);
				LoginGameCenterButton.gameObject.SetActive (false);
			}
		}

		void OnDisable ()
		{
			GOTNetworkManager.OnNetworkError -= GOTNetworkManager_OnNetworkError;
			GOTNetworkManager.OnPlayerLoginSuccess -= GOTNetworkManager_OnPlayerLoginSuccess;
		}

		public override void Show ()
		{
			base.Show ();
			// A player who is already online sees the window shown and hidden again at once. The
			// fields are still cleared.
			if (GOTNetworkManager.IsOnline) {
				Hide ();
			}
			
			usernameIF.text = string.Empty;
			passwordIF.text = string.Empty;
		}

		/// <summary>
		/// The processing window opened here stays up until the error or success handler closes it.
		/// </summary>
		public void OnLoginClick ()
		{
            Singleton<UIManager>.Instance._ShowProcessingWindow ();

			string username = usernameIF.text;
			string password = passwordIF.text;

				GOTNetworkManager.LoginToNetwork (username, password);

			string textMessage = Translate.GetTranslate ("LOGIN");
			SetInfoMessage (textMessage);
		}

		/// <summary>
		/// Any type not listed logs a line and leaves translate empty, so no message is shown.
		/// </summary>
		public void ShowInfoMessage (InfoMessageType infoMessageType)
		{
			string translate = string.Empty;

			switch (infoMessageType) {
			case InfoMessageType.UserNotFound:
					translate = Translate.GetTranslate ("LOGIN_USER_NOT_FOUND");
				break;
			case InfoMessageType.BadLoginOrPassword:
					translate = Translate.GetTranslate ("INVALID_LOGIN");
				break;
			case InfoMessageType.Undefined:
					translate = Translate.GetTranslate ("UNKNOWN_ERROR");
				break;
			case InfoMessageType.ServiceUnavailable:
					translate = Translate.GetTranslate ("UNABLE_CONNECT_SERVER");
				break;
			default:
				translate = string.Empty;
				Tools.GoTrianLog.Log ("NO INFO MESSAGE DEFINED");
				break;
			}

			if (translate != string.Empty) {
				SetInfoMessage (translate);
			}
		}

		/// <summary>
		/// StopAllCoroutines ends the previous fade, but it also ends every other coroutine on this
		/// component, including a pending CheckChallenges.
		/// </summary>
		void SetInfoMessage (string message)
		{
			StopAllCoroutines ();
			infoCG.gameObject.SetActive (true);
			infoTF.text = message;
			infoCG.alpha = 1f;
			StartCoroutine (HideInfo ());
		}

		/// <summary>
		/// Holds full opacity for 3 seconds, lowers alpha by 0.1 every 0.1 seconds, then
		/// deactivates the label.
		/// </summary>
		IEnumerator HideInfo ()
		{
			yield return new WaitForSeconds (3f);
			while (infoCG.alpha > 0f) {
				infoCG.alpha -= 0.1f;
				yield return new WaitForSeconds (0.1f);
			}
			infoCG.gameObject.SetActive (false);
		}

		void GOTNetworkManager_OnNetworkError (PlayFabError error)
		{

			switch (error.Error) {
			case PlayFabErrorCode.AccountNotFound:
                    ShowInfoMessage (InfoMessageType.UserNotFound);
				break;
			case PlayFabErrorCode.InvalidUsernameOrPassword:
                    ShowInfoMessage(InfoMessageType.BadLoginOrPassword);
				break;
			case PlayFabErrorCode.ServiceUnavailable:
                    ShowInfoMessage(InfoMessageType.ServiceUnavailable);
				break;
			// InvalidParams shows the same message as a wrong username or password.
			case PlayFabErrorCode.InvalidParams:
                    ShowInfoMessage(InfoMessageType.BadLoginOrPassword);
				break;
			default:
                    ShowInfoMessage(InfoMessageType.Undefined);
				break;
			}
            Singleton<UIManager>.Instance._HideProcessingWindow();
		}

		void GOTNetworkManager_OnPlayerLoginSuccess (LoginResult result)
		{
			string textMessage = Translate.GetTranslate ("LOGIN_SUCCESSFUL");
			SetInfoMessage (textMessage);
			Hide ();

			Tools.GoTrianLog.Log ("player logged in " + result.PlayFabId);
			Singleton<UIManager>.Instance._HideProcessingWindow ();

			Singleton<UIManager>.Instance.ShowCurrentPanelOrDefault ();
			// Started after SetInfoMessage so that call's StopAllCoroutines cannot cancel it.
			// Another info message within the 5 seconds would still cancel it.
			StartCoroutine (CheckChallenges ());
		}

		IEnumerator CheckChallenges () {
			yield return new WaitForSeconds (5f);
			GOTNetworkManager.ChallangeManager.FetchAllChallanges ();
		}

	}
}
