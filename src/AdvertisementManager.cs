/*
 * Each public show method plays the one rewarded placement and gives ShowRewardedAd what to do
 * afterwards: three raise an EventManager event, and the round booster one calls
 * RoundBoosterManager.Instance.OnVideoWatched. IsVideoAvailable asks the Advertisement service
 * whether that placement is ready.
 */
using General.RoundBooster;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

/// <summary>
/// Rewarded videos; each reward is handed on only when the video was watched to the end.
/// </summary>
public class AdvertisementManager : Singleton<AdvertisementManager>
{
    [SerializeField] private string rewardedPlacement = "rewardedVideo";

    public bool IsVideoAvailable()
    {
        return Advertisement.IsReady(rewardedPlacement);
    }

    public void ShowRewardedAdToDoubleProfitFor10Mins()
    {
        ShowRewardedAd(() => EventManager.Instance.TriggerEvent(EventKind.PROFIT_DOUBLED_10MINS));
    }

    public void ShowRewardedAdDrone()
    {
        ShowRewardedAd(() => EventManager.Instance.TriggerEvent(EventKind.DRONE_AD_WATCHED));
    }

    public void ShowRewardedAdToTripplePassiveIncome()
    {
        ShowRewardedAd(() => EventManager.Instance.TriggerEvent(EventKind.PASSIVE_INCOME_TRIPLED));
    }

    public void ShowRewardedAdToActivateRoundBooster()
    {
        // The method group binds to RoundBoosterManager.Instance at call time, so that instance
        // must exist by then.
        ShowRewardedAd(RoundBoosterManager.Instance.OnVideoWatched);
    }

    private void ShowRewardedAd(UnityAction reward)
    {
        Advertisement.Show(rewardedPlacement, new ShowOptions
        {
            resultCallback = result =>
            {
                // Skipped or failed results give no reward.
                if (result == ShowResult.Finished)
                {
                    reward();
                }
            }
        });
    }
}
