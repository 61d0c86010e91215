/*
 * Doubles Time.timeScale while active and restores it to 1 on stop, raising start and stop boost
 * events; starting again while active extends the remaining time by Duration instead of
 * restarting.
 */
using UnityEngine;

namespace General.RoundBooster
{
    public class SpeedBooster : BoosterBase
    {
        public override void StartEffect()
        {
            if (!isActivated)
            {
                base.StartEffect();
                // The base countdown uses unscaled time, so doubling the time scale does not
                // shorten the booster itself.
                Time.timeScale = 2f;
                EventManager.Instance.TriggerEvent(EventKind.START_BOOST);
                AnalyticsManager.Instance.SendEvent("roundBooster_speed_video");
            }
            else
            {
                timer += Duration;
            }
        }

        public override void StopEffect()
        {
            if (isActivated)
            {
                base.StopEffect();
                Time.timeScale = 1f;
                EventManager.Instance.TriggerEvent(EventKind.STOP_BOOST);
            }
        }
    }
}
