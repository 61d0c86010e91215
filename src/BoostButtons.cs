/*
 * Runs a ten-minute doubled-profit boost and keeps a static cash multiplier. Clicking the button
 * only requests a rewarded ad; the boost starts when the PROFIT_DOUBLED_10MINS event arrives, and
 * Update then counts it down and ends it. Thirty-second boosts arrive only as events and double or
 * halve the same multiplier, so both boosts can stack.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoostButtons : MonoBehaviour
{
    [SerializeField] private Button doubleProfit10MinsBtn;
    [SerializeField] private GameObject doubleTimer;
    [SerializeField] private Text double10MinTxt;
    [SerializeField] private AudioClip buttonClickSfx;

    private bool boosted10Min;
    private bool boosted30Sec;

    private float double10minTimer;
    private float double30SecTimer;

    /// <summary>
    /// Static, so one value is shared by every instance. Start sets it to 1, and after that it
    /// changes only by doubling or halving here.
    /// </summary>
    public static int cashMultiplier { get; private set; }

    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.PROFIT_DOUBLED_10MINS, DoubleProfit10MinsSuccess);
        EventManager.Instance.StartListening(EventKind.PROFIT_DOUBLED_30SECS, ProfitDoubled);
        EventManager.Instance.StartListening(EventKind.PROFIT_DOUBLED_30SECS_ENDED, ProfitDoubleStopped);
        doubleProfit10MinsBtn.onClick.AddListener(DoubleProfit10Mins);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.PROFIT_DOUBLED_10MINS, DoubleProfit10MinsSuccess);
        EventManager.Instance.StopListening(EventKind.PROFIT_DOUBLED_30SECS, ProfitDoubled);
        EventManager.Instance.StopListening(EventKind.PROFIT_DOUBLED_30SECS_ENDED, ProfitDoubleStopped);
        doubleProfit10MinsBtn.onClick.RemoveAllListeners();
    }

    private void Start()
    {
        boosted10Min = false;
        cashMultiplier = 1;
    }

    private void Update()
    {
        if (boosted10Min)
        {
            // Unscaled time keeps the countdown running while the time scale is zero.
            double10minTimer -= Time.unscaledDeltaTime;
            double10MinTxt.text = Utilities.FloatToTime(double10minTimer, "#00:00");
            if (double10minTimer <= 0)
            {
                double10minTimer = 0f;
                // Halving rather than resetting keeps an overlapping thirty-second boost in
                // effect: 4 with both boosts active becomes 2.
                ProfitDoubleStopped();
                boosted10Min = false;
                doubleTimer.SetActive(false);
                doubleProfit10MinsBtn.interactable = true;
                EventManager.Instance.TriggerEvent(EventKind.PROFIT_DOUBLED_10MINS_ENDED);
            }
        }
    }

    void DoubleProfit10Mins()
    {
        // While a boost runs, a click does nothing, even before the button's interactable flag has
        // been turned off.
        if (!boosted10Min)
        {
            AdvertisementManager.Instance.ShowRewardedAdToDoubleProfitFor10Mins();
            AudioManager.Instance.PlaySfx(buttonClickSfx);
        }
    }

    private void DoubleProfit10MinsSuccess()
    {
        boosted10Min = true;
        ProfitDoubled();

        doubleTimer.SetActive(true);
        double10minTimer = 10 * 60f;
        doubleProfit10MinsBtn.interactable = false;
        AnalyticsManager.Instance.SendEvent("profitBooster_video");
    }

    void ProfitDoubled()
    {
        cashMultiplier *= 2;
    }

    void ProfitDoubleStopped()
    {
        // Integer division, then a floor of 1: 2 becomes 1, and 1 would become 0 but is raised
        // back to 1.
        cashMultiplier /= 2;
        if (cashMultiplier < 1)
            cashMultiplier = 1;
    }
}
