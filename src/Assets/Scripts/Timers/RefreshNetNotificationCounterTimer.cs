/*
 * Counts time and, each time Interval seconds have passed, copies
 * GameOptions.NumberOfActiveNetworkEvents into CounterText. It shows CanvasGroup when the count is
 * positive, hides it at zero, then restarts the count from zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Timers
{
    public class RefreshNetNotificationCounterTimer : Timer
    {
        public float Interval;

        public Text CounterText;
        public GameObject CanvasGroup;

        /// <summary>
        /// Starts the clock at construction, so counting begins without any outside call.
        /// </summary>
        public RefreshNetNotificationCounterTimer()
        {
            InitializeTimer();
        }

        public override void InitializeTimer()
        {
            StartTimer();
        }

        protected override
         void Update()
        {
            base.Update();

            if (CounterText == null)
            {
                return;
            }

            // With Interval 2, frames keep adding deltaTime until CurrentTime reaches 2.0 or more;
            // an Interval of 0 refreshes every frame.
            if (CurrentTime < Interval)
            {
                return;
            }

            int notificationCount = GetNotificationCount();

            // A negative count neither shows nor hides CanvasGroup; only the text changes.
            if (notificationCount > 0)
            {
                CanvasGroup.SetActive(true);
            }

            CounterText.text = notificationCount.ToString();

            if (notificationCount == 0)
            {
                CanvasGroup.SetActive(false);
            }


            ResetTimer();
        }

        private new void ResetTimer()
        {
            base.ResetTimer();
        }

        private int GetNotificationCount()
        {
            return GameOptions.NumberOfActiveNetworkEvents;
        }
    }
}
