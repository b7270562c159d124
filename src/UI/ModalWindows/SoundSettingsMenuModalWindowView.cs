/*
 * The sound settings window. Show reloads GameOptions and sets two ticks for the sound and music
 * mute flags. Sound mute sets the global AudioListener volume to zero, or back to the last slider
 * value, and volume changes made while muted are stored without being applied. Music mute only
 * flips the option and its tick.
 */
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
        /// While sound is muted, volume changes are kept for the unmute and not applied.
        /// </summary>
        private bool isMuted;
        /// <summary>
        /// The last slider value, restored on unmute; it starts at full volume.
        /// </summary>
        private float volume = 1f;
        public Text animStatus;
        #endregion


        #region Public

        public override void Show()
        {
            base.Show();

            GameOptions.Load();
            imgTick.SetActive(GameOptions.IsSoundMuted);
            imgTick2.SetActive(GameOptions.IsMusicMuted);
        }

        public void OnSoundMutePressed()
        {
            if (GameOptions.IsSoundMuted)
            {
                imgTick.SetActive(false);
                isMuted = false;
                AudioListener.volume = volume;
                GameOptions.IsSoundMuted = false;
            }
            else
            {
                imgTick.SetActive(true);
                isMuted = true;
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
            volume = f;
            // Example: while muted, moving the slider to 0.4 leaves the volume at 0, and unmuting
            // then gives 0.4.
            if (!isMuted)
            {
                AudioListener.volume = f;
            }
        }
        #endregion
    }
}
