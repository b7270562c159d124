namespace UI.ModalWindows
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SoundSettingsMenuModalWindowView : ModalWindowView
    {
        #region Fields
        public GameObject imgTick;
        public GameObject imgTick2;

        /// <summary>
        /// Never assigned, so volume changes are always applied, even while sound is muted.
        /// </summary>
        private bool isMuted;
        public Text animStatus;
        #endregion


        #region Public

        public override void Show()
        {
            base.Show();

            // Options are reloaded after the ticks are shown, and the ticks are not synced from
            // them here.
            GameOptions.Load();
        }

        public void OnSoundMutePressed()
        {
            if (GameOptions.IsSoundMuted)
            {
                imgTick.SetActive(false);
                GameOptions.IsSoundMuted = false;
            }
            else
            {
                imgTick.SetActive(true);
                // Muting zeroes the global volume, but unmuting does not restore it; it stays at
                // zero until the volume slider changes.
                AudioListener.volume = 0;
                GameOptions.IsSoundMuted = true;
            }
        }

        public void OnMusicMutePressed()
        {
            if (GameOptions.IsMusicMuted)
            {
                imgTick2.SetActive(false);
                GameOptions.IsMusicMuted = false;
            }
            else
            {
                imgTick2.SetActive(true);
                GameOptions.IsMusicMuted = true;
            }
        }

        public void OnVolumeChanged(float f)
        {
            if (!isMuted)
            {
                AudioListener.volume = f;
            }
        }
        #endregion
    }
}
