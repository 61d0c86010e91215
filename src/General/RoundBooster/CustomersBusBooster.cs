/*
 * Raises the customer bus event and an analytics event once when started; a repeat start while
 * active is ignored rather than extending the timer.
 */
using UnityEngine;

namespace General.RoundBooster
{
    public class CustomersBusBooster : BoosterBase
    {
        public override void StartEffect()
        {
            if (!isActivated)
            {
                base.StartEffect();
                EventManager.Instance.TriggerEvent(EventKind.CUSTOMER_BUS_ARRIVED);
                AnalyticsManager.Instance.SendEvent("roundBooster_customers_bus_video");
            }
        }

        public override void StopEffect()
        {
            if (isActivated)
            {
                base.StopEffect();
            }
        }
    }
}
