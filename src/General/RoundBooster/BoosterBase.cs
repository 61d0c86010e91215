/*
 * Base for timed round boosters: StartEffect arms a countdown from Duration and shows the timer
 * indicator, and Update ticks it down, refreshing the timer text and calling the virtual
 * StopEffect at zero so subclass cleanup runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace General.RoundBooster
{
    [System.Serializable]
    public class BoosterBase : MonoBehaviour
    {
        public Sprite CircleSprite;
        public Sprite IconSprite;
        public float Duration;
        public GameObject TimerIndicator;
        public Text TimerText;

        private const string TIMER_PATTERN = "#00:00";
        protected bool isActivated = false;

        protected float timer;

        public virtual void StartEffect()
        {
            isActivated = true;
            timer = Duration;
            TimerIndicator.SetActive(true);
        }

        public virtual void StopEffect()
        {
            isActivated = false;
            TimerIndicator.SetActive(false);
        }

        public bool IsActivated()
        {
            return isActivated;
        }

        private void Update()
        {
            if (isActivated)
            {
                // Unscaled time keeps the countdown in real seconds even while a booster changes
                // Time.timeScale.
                timer -= Time.unscaledDeltaTime;
                if (timer < 0)
                {
                    // Clamping before display keeps the text from showing a negative time.
                    timer = 0;
                    StopEffect();
                }

                TimerText.text = Utilities.FloatToTime(timer, TIMER_PATTERN);
            }
        }
    }
}
