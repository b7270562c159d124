/*
 * A registration dialog that validates username, email, password and the repeated password on
 * every frame while no request is pending, showing the first failing rule as an info message. On
 * the register click it sends the lowercased email, password and username through
 * GOTNetworkManager, then waits for that manager's error or success event, subscribed from Start
 * until OnDisable. An error shows a message and unlocks the form three seconds later. A success
 * opens the Information window with a translated message and hides this one.
 */
namespace UI.ModalWindows.LoginRegister
{
    using PlayFab;
    using PlayFab.ClientModels;
    using Tools;
    using UnityEngine;
    using UnityEngine.UI;

    public class RegisterModalWindowView : ModalWindowView
    {
        public InputField usernameIF;
        public InputField emailIF;
        public InputField passwordIF;
        public InputField rePasswordIF;
        
        public GameObject UsernameError;
        public GameObject EmailError;
        public GameObject PasswordError;
        public GameObject RePasswordError;

        public Text infoTF;

        /// <summary>
        /// Set when a request is sent and cleared by UnlockRegistration after an error or by the
        /// success handler. While it is set, Update skips validation and OnRegisterClick ignores
        /// clicks.
        /// </summary>
        private bool registrationInProgress;

        #region MonoBehaviour

        protected override void Start()
        {
            base.Start();
            
            // Paired with the removals in OnDisable, so a disabled window stops reacting to
            // network results.
            GOTNetworkManager.OnNetworkError += GOTNetworkManager_OnNetworkError;
            GOTNetworkManager.OnPlayerRegisterSuccess += GOTNetworkManager_OnPlayerRegisterSuccess;

            SetInfoMessage(string.Empty);
        }

        protected override void Update()
        {
            base.Update();
            // Revalidates every frame so the info message follows the user's typing. It pauses
            // while a request is pending so the progress or error text is not overwritten.
            if (!registrationInProgress)
                FormIsValid();
        }

        private void OnDisable()
        {
            GOTNetworkManager.OnNetworkError -= GOTNetworkManager_OnNetworkError;
            GOTNetworkManager.OnPlayerRegisterSuccess -= GOTNetworkManager_OnPlayerRegisterSuccess;
        }

        #endregion


        #region Public

        public override void Show()
        {
            base.Show();

            // Clears all fields and error markers each time the window opens, so a previous
            // attempt does not show.
            usernameIF.text = string.Empty;
            emailIF.text = string.Empty;
            passwordIF.text = string.Empty;
            rePasswordIF.text = string.Empty;

            UsernameError.SetActive(false);
            EmailError.SetActive(false);
            PasswordError.SetActive(false);
            RePasswordError.SetActive(false);
        }

        #endregion


        #region Private

        /// <summary>
        /// Checks the rules in order and stops at the first failure, showing its message; it
        /// returns true only when all four pass. Each step hides the error marker of the field
        /// checked just before it, so a marker set by a failed click goes away once the user gets
        /// past that field. Example: a filled username with a bad email hides UsernameError and
        /// shows INVALID EMAIL.
        /// </summary>
        private bool FormIsValid()
        {
            var isValid = false;
            string username = usernameIF.text;
            string email = emailIF.text;
            string password = passwordIF.text;
            string rePassword = rePasswordIF.text;

            // check username
            if (username == string.Empty)
            {
                ShowInfoMessage(InfoMessageType.UsernameEmpty);
                return isValid;
            }

            // check email
            if (!Validation.Email(email))
            {
                UsernameError.SetActive(false);
                ShowInfoMessage(InfoMessageType.EmailNotValid);
                return isValid;
            }

            // check password
            if (!Validation.Password(password))
            {
                EmailError.SetActive(false);
                ShowInfoMessage(InfoMessageType.PasswordInstructions);
                return isValid;
            }

            // check re-password
            if (password != rePassword)
            {
                PasswordError.SetActive(false);
                ShowInfoMessage(InfoMessageType.PasswordsDontMatch);
                return isValid;
            }

            // All checks passed, so the last marker can be cleared and the form reported as ready.
            RePasswordError.SetActive(false);

            string infoMessage = "FORM OK";
            SetInfoMessage(infoMessage);

            isValid = true;
            return isValid;
        }

        #endregion


        #region Events

        public void OnRegisterClick()
        {
            // Ignores clicks while a request is pending, so the same registration is not sent
            // twice.
            if (registrationInProgress)
                return;

            string username = usernameIF.text;
            // The email is lowercased for the request, but FormIsValid checks the field text as
            // typed.
            string email = emailIF.text.ToLower();
            string password = passwordIF.text;
            string rePassword = rePasswordIF.text;

            if (FormIsValid())
            {
                // Locks the form before sending; the result comes back through the handlers
                // subscribed in Start.
                registrationInProgress = true;

                GOTNetworkManager.RegisterPlayer(email, password, username);

                var infoMessage = Translate.GetTranslate("REGISTERING_IN_PROGRESS");
                SetInfoMessage(infoMessage);
            }
            else
            {
                // On failure this marks every failing field at once, unlike FormIsValid, which
                // stops at the first failure. The repeat marker also shows when the repeat field
                // is empty.
                UsernameError.SetActive(username == string.Empty);
                EmailError.SetActive(Validation.Email(email) == false);
                PasswordError.SetActive(Validation.Password(password) == false);
                RePasswordError.SetActive(password != rePassword || rePassword == string.Empty);
            }
        }
        #endregion


        #region InfoMessages

        /// <summary>
        /// Maps a message type to fixed text. Types with no case here, such as BadLoginOrPassword,
        /// fall to the default, which clears the text and writes a log line.
        /// </summary>
        public void ShowInfoMessage(InfoMessageType infoMessageType)
        {
            var infoMessage = string.Empty;

            switch (infoMessageType)
            {
                case InfoMessageType.UsernameEmpty:
                    infoMessage = "SET YOUR USERNAME";
                    break;
                case InfoMessageType.UsernameNotAvailable:
                    infoMessage = "USERNAME NOT AVAILABLE";
                    break;
                case InfoMessageType.PasswordsDontMatch:
                    infoMessage = "PASSWORDS DONT MATCH";
                    break;
                case InfoMessageType.PasswordInstructions:
                    infoMessage = "Password needs to be 6-20 characters long, contain number and at least one lower and one capital letter";
                    break;
                case InfoMessageType.EmailNotValid:
                    infoMessage = "INVALID EMAIL";
                    break;
                case InfoMessageType.Undefined:
                    infoMessage = "UNDEFINED_ERROR";
                    break;

                default:
                    infoMessage = string.Empty;
                    GoTrianLog.Log("NO INFO MESSAGE DEFINED1");
                    break;
            }
            SetInfoMessage(infoMessage);
        }

        private void SetInfoMessage(string message)
        {
            infoTF.text = message;
        }
        #endregion


        #region Handlers

        /// <summary>
        /// Only the username-taken and bad-credentials codes get their own message; any other code
        /// shows the undefined error. The form stays locked for three seconds through Invoke so the
        /// message can be read before live validation replaces it.
        /// </summary>
        private void GOTNetworkManager_OnNetworkError(PlayFabError error)
        {
            switch (error.Error)
            {
                case PlayFabErrorCode.UsernameNotAvailable:
                    ShowInfoMessage(InfoMessageType.UsernameNotAvailable);
                    break;
                case PlayFabErrorCode.InvalidUsernameOrPassword:
                    ShowInfoMessage(InfoMessageType.BadLoginOrPassword);
                    break;
                default:
                    ShowInfoMessage(InfoMessageType.Undefined);
                    break;
            }
            
            Invoke("UnlockRegistration", 3);
        }

        private void UnlockRegistration()
        {
            registrationInProgress = false;
        }
       
        /// <summary>
        /// Opens the Information window with the translated success text before hiding this one,
        /// then unlocks the form and logs the new player's id.
        /// </summary>
        private void GOTNetworkManager_OnPlayerRegisterSuccess(RegisterPlayFabUserResult result)
        {
            InformationModalWindowView informationMV = Singleton<UIManager>.Instance._GetModalWindow(ModalWindowType.Information) as InformationModalWindowView;

            informationMV.text.text = Translate.GetTranslate("REGISTRATION_SUCCESSFUL");
            informationMV.Show();

            Hide();
            
            registrationInProgress = false;
            GoTrianLog.Log("player registered " + result.PlayFabId);
        }
        #endregion
    }
}
