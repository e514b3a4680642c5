/*
 * Set drives the progress bar from a normalized value, inverted when reversionary, and shows the
 * countDown object while the remaining time is under timeToShowCountDown.
 */
using UnityEngine;

namespace UI.TimerView
{
    public class UITimer : MonoBehaviour
    {
        public bool reversionary;
        public GameObject countDown;

        public float timeToShowCountDown;
        public UIProgressBar progress;

        public void Set(float val, float remaining)
        {
            // With val 0.25 the bar shows 0.25, or 0.75 when reversionary is set.
            progress.value = reversionary ? 1 - val : val;

            if (countDown != null)
            {
                ServeCountDown(remaining);
            }
        }

        private void ServeCountDown(float remaining)
        {
            // Strictly less than: a remaining time equal to the threshold hides the countdown.
            if (remaining < timeToShowCountDown)
            {
                if (!countDown.activeInHierarchy)
                {
                    countDown.SetActive(true);
                }
            }
            else
            {
                if (countDown.activeInHierarchy)
                {
                    countDown.SetActive(false);
                }
            }
        }
    }
}
