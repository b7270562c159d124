/*
 * The main menu's options window. It shows an exit button on Windows, enables the username and
 * password buttons when online, and mirrors the sound and music mute flags from GameOptions with
 * tick objects. Toggling windowed mode flips full screen and reveals the resolution dropdown,
 * which is filled from Screen.resolutions with the current size preselected; choosing an entry
 * applies that resolution. The username and password buttons move this window behind its siblings
 * and open the matching window through UIManager.
 */
namespace UI.ModalWindows
{
    using System.Linq;
    using Network;
    using UnityEngine;
    using UnityEngine.UI;

    public class MenuForMenuSceneModalWindowView : ModalWindowView
    {
        #region Fields
        public Button btnNotifications;
        public Button btnExit;
        public Button btnUsernameChange;
        public Button btnRecoverPassword;
        public Button btnWindowedMode;
        public Dropdown ddResolutions;
        public GameObject ResolutionPartContainer;
        public GameObject SoundMuteTick;
        public GameObject MusicMuteTick;
        public GameObject WindowedModeTick;
        #endregion
        #region Private fields
        /// <summary>
        /// Local full-screen state. It starts false and is not read from Screen, so the first press
        /// sets full screen on.
        /// </summary>
        private bool _fullScreen;
        #endregion
        #region MonoBehaviour
        protected override void Start()
        {
            base.Start();

            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                btnExit.gameObject.SetActive(true);
            }
        }
        #endregion
        #region Public
        public override void Show()
        {
            base.Show();
            // This only enables the buttons; when offline they keep whatever state they already
            // have.
            if (GOTNetworkManager.IsOnline)
            {
                btnUsernameChange.enabled = true;
                btnRecoverPassword.enabled = true;
            }
            MusicMuteTick.SetActive(GameOptions.IsMusicMuted);
            SoundMuteTick.SetActive(GameOptions.IsSoundMuted);
        }
        /// <summary>
        /// Reads the dropdown's value rather than the index argument. The entries come from
        /// Screen.resolutions in the same order, so position i maps to resolutions[i]. The current
        /// full-screen state is kept.
        /// </summary>
        public void OnSelectedResolutionChanged(int index)     //game resolution
        {
            Resolution[] currentResolutions = Screen.resolutions;
            Resolution selectedResolution = currentResolutions[ddResolutions.value];
            Screen.SetResolution(selectedResolution.width, selectedResolution.height, Screen.fullScreen);
        }

        public void OnWindowedModePressed()
        {
            _fullScreen = !_fullScreen;
            Screen.fullScreen = _fullScreen;
            SetStandaloneOptions();
            WindowedModeTick.SetActive(!_fullScreen);
        }


        public void OnMuteSoundPressed()
        {
            GameOptions.IsSoundMuted = !GameOptions.IsSoundMuted;
            SoundMuteTick.SetActive(GameOptions.IsSoundMuted);
        }

        public void OnMuteMusicPressed()
        {
            GameOptions.IsMusicMuted = !GameOptions.IsMusicMuted;
            MusicMuteTick.SetActive(GameOptions.IsMusicMuted);
        }

        public void OnChangeUsernamePressed()
        {
            // Moving this window to first sibling draws it beneath the others under the same
            // parent, so the opened window shows on top.
            this.transform.SetAsFirstSibling();
            UIManager.Instance._ShowModalWindow(ModalWindowType.FacebookUsername);
        }

        public void OnChangePasswordPressed()
        {
            this.transform.SetAsFirstSibling();
            UIManager.Instance._ShowModalWindow(ModalWindowType.PasswordRecovery);
        }

        public void OnNotificationSettingsPressed()
        {
            NotificationManager.Instance.RequestNotification();
        }

        public void OnExitPressed()
        {
            Application.Quit();
        }
        #endregion
        #region Private
        private void SetStandaloneOptions()
        {
            btnWindowedMode.gameObject.SetActive(true);
            WindowedModeTick.SetActive(!Screen.fullScreen);
            ResolutionPartContainer.SetActive(true);

            ddResolutions.options.Clear();
            ddResolutions.AddOptions(Screen.resolutions.Select(x => x.width + " x " + x.height).ToList());
            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
                var resolution = Screen.resolutions[i];
                if (resolution.width == Screen.width && resolution.height == Screen.height)
                {
                    ddResolutions.value = i;
                }
            }
        }
        #endregion
    }
}
