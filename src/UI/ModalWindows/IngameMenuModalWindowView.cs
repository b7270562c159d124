/*
 * Drives the in-game menu. Its sound and music mute toggles have tick images that mirror
 * GameOptions, and an animated-tiles switch is pushed to the board. Restart and main-menu actions
 * run as coroutines behind a refreshing-board window.
 */
using UnityEngine;
using System.Collections;
using Prime31.MessageKit;
using UnityEngine.UI;

namespace UI.ModalWindows
{
    public class IngameMenuModalWindowView : ModalWindowView
    {
        public GameObject imgTick;
        public GameObject imgTick2;

        private bool animsEnabled;
        public Text animStatus;

		private float currVolume=1f;

        public IngameMenuModalWindowView()
        {
        }

        public override void Show()
        {
            // GameOptions is reloaded on every show so the ticks match the stored values; a
            // visible tick means muted.
            base.Show();
            GameOptions.Load();
            imgTick2.SetActive(GameOptions.IsMusicMuted);
            imgTick.SetActive(GameOptions.IsSoundMuted);
        }

        public void OnSoundMutePressed()
        {
            // Flips the sound mute and its tick together, keeping the image in step with the
            // option.
            if (GameOptions.IsSoundMuted)
            {
                imgTick.SetActive(false);
                GameOptions.IsSoundMuted = false;
            }
            else
            {
                imgTick.SetActive(true);
                GameOptions.IsSoundMuted = true;
            }
        }

        public void OnMusicMutePressed()
        {
            // Same toggle for music, using the second tick image.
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
        }

        public void OnAnimationTick()
        {
            // The label shows the state being switched to: true becomes false with "OFF". Starting
            // from false, the first press shows "ON" and enables the tiles.
            if (animsEnabled)
            {
                animStatus.text = "OFF";
            }
            else
            {
                animStatus.text = "ON";
            }
            animsEnabled = !animsEnabled;
            Singleton<BoardView>.Instance.AnimatedTilesEnabled = animsEnabled;
            // Posted after the board flag is set, so observers read the new value.
            MessageKit.post(MessageTypes.OnAnimateStatusUpdate);
        }

        public void RestartGame()
        {
            StartCoroutine(ProcessRestart());
        }

        IEnumerator ProcessRestart()
        {

            yield return new WaitForEndOfFrame();
            // The refreshing-board window is shown a frame before the restart call so it is drawn
            // first.
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.RefreshingBoard, 0);

            yield return new WaitForEndOfFrame();

            Singleton<GameWorkflow>.Instance.RestartGame(-1, true);
            yield return new WaitForEndOfFrame();
            // Once the restart call returns, both this menu and the refreshing-board window are
            // closed.
            Hide();
			Singleton<UIManager>.Instance._HideModalWindow (ModalWindowType.RefreshingBoard);
        }

        public void GoToMainMenu()
        {
            StartCoroutine(ProcessToMainMenu());
        }

        IEnumerator ProcessToMainMenu()
        {

            yield return new WaitForEndOfFrame();
            Singleton<UIManager>.Instance._ShowModalWindow(ModalWindowType.RefreshingBoard, 0);

            

            yield return new WaitForEndOfFrame();
            // Unlike the restart path, neither window is hidden here.
            Singleton<GameWorkflow>.Instance.RestartToMainMenu();
            yield return new WaitForEndOfFrame();
        }
    }
}
