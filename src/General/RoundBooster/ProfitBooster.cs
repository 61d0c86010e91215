/*
 * Doubles profit by raising start and end events around the base countdown; starting again while
 * active adds another Duration to the remaining time, so a 30-second booster with 10 seconds left
 * then runs for 40.
 */
using UnityEngine;

namespace General.RoundBooster
{
    public class ProfitBooster : BoosterBase
    {
        public override void StartEffect()
        {
            if (!isActivated)
            {
                base.StartEffect();
                EventManager.Instance.TriggerEvent(EventKind.PROFIT_DOUBLED_30SECS);
                AnalyticsManager.Instance.SendEvent("roundBooster_profitx2_video");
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
                EventManager.Instance.TriggerEvent(EventKind.PROFIT_DOUBLED_30SECS_ENDED);
            }
        }
    }
}
