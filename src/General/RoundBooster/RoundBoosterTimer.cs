/*
 * Counts real seconds up to frequency, 40 by default, then asks RoundBoosterManager to offer a
 * booster; the count starts with the scene and is restarted by the manager when an offer expires
 * or a booster is activated.
 */
using UnityEngine;

namespace General.RoundBooster
{
    public class RoundBoosterTimer : MonoBehaviour
    {
        private float frequency = 40f;

        private float currTimer;
        private bool isTimerActivated;

        private void Start()
        {
            StartTimer();
        }

        public void SetFrequency(int newFrequency)
        {
            frequency = newFrequency;
        }

        public void StartTimer()
        {
            currTimer = 0;
            isTimerActivated = true;
        }

        private void Update()
        {
            if (isTimerActivated)
            {
                if (currTimer < frequency)
                {
                    currTimer += Time.unscaledDeltaTime;
                }
                else
                {
                    ShowBooster();
                }
            }
        }

        private void ShowBooster()
        {
            // Stopping the count first keeps Update from calling this every frame while waiting.
            isTimerActivated = false;
            if (AdvertisementManager.Instance.IsVideoAvailable() && GameManager.Instance.level > 0)
            {
                RoundBoosterManager.Instance.ShowBooster();
            }
            else
            {
                // Without an available video, or while the level is 0 or below, checks again every
                // 2 seconds until both conditions hold.
                Invoke("ShowBooster", 2);
            }
        }
    }
}
