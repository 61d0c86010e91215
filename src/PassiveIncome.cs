/*
 * Shows the offline-earnings panel at startup when the game manager reports pending passive
 * income, then pays it out either once or tripled. The amount shown is the stored income times the
 * current location's multiplier. It is kept in a field so both payout paths use the same value.
 * The triple path does not pay directly: it starts a rewarded ad and waits for
 * PASSIVE_INCOME_TRIPLED before granting three times the amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassiveIncome : MonoBehaviour
{

    [SerializeField] private GameObject passiveIncomePanel;
    [SerializeField] private Button collectBtn;
    [SerializeField] private Button x3CollectBtn;
    [SerializeField] private Text passiveIncomeTxt;
    [SerializeField] private Text x3PassiveIncomeTxt;
    [SerializeField] private Text timePassedTxt;
    [SerializeField] private AudioClip buttonClickSfx;
    [SerializeField] private AudioClip openPanelSfx;
    [SerializeField] private AudioClip rewardSfx;    

    /// <summary>
    /// Already multiplied by the location multiplier: stored 100 with multiplier 5 gives 500, and
    /// the tripled text shows 1500.
    /// </summary>
    private ulong passiveIncome;    

    private void OnEnable()
    {
        collectBtn.onClick.AddListener(Collect);
        x3CollectBtn.onClick.AddListener(CollectX3);       
        EventManager.Instance.StartListening (EventKind.PASSIVE_INCOME_TRIPLED, RewardTrippled); 
    }

    private void OnDisable()
    {
        collectBtn.onClick.RemoveAllListeners();
        x3CollectBtn.onClick.RemoveAllListeners();       
        EventManager.Instance.StopListening (EventKind.PASSIVE_INCOME_TRIPLED, RewardTrippled);
    }

    private void Start()
    {
        if (GameManager.Instance.passiveIncome > 0) 
        {
            ShowPassiveIncome();
        } 
    }

    private void ShowPassiveIncome() 
    {       
        passiveIncomePanel.SetActive (true);
        passiveIncome = (ulong) GameManager.Instance.passiveIncome;
        ulong multiplier = (ulong) GameManager.Instance.GetCurrentLocationSettings().multiplier;
        passiveIncome = multiplier * passiveIncome;
        passiveIncomeTxt.text = NiceCurrencyFormat.GetValue ( passiveIncome, minSplitValue: 2 );
        x3PassiveIncomeTxt.text = NiceCurrencyFormat.GetValue ( 3 * passiveIncome, minSplitValue: 2 );
        // Uses the Days, Hours and Minutes components, so 1 day 2 hours 5 minutes reads
        // "1D:2H:5M".
        timePassedTxt.text = GameManager.Instance.timePassed.Days.ToString() + "D:" + GameManager.Instance.timePassed.Hours.ToString() + "H:" + GameManager.Instance.timePassed.Minutes.ToString() + "M";
        AnalyticsManager.Instance.SendEvent ("offlineEarnings_shown");
        AudioManager.Instance.PlaySfx (openPanelSfx);
    }     

    private void Collect()
    {
        passiveIncomePanel.SetActive (false);
        // The pending amount is cleared before crediting, so the same income is not offered again.
        GameManager.Instance.passiveIncome = 0;
        GameManager.Instance.AddSoftCurrency (passiveIncome, GameManager.Instance.currentLocationNumber);
        EventManager.Instance.TriggerEvent (EventKind.SHOW_COIN_SPLASH);
        AudioManager.Instance.PlaySfx (rewardSfx);
    }

    private void CollectX3()
    {
        AudioManager.Instance.PlaySfx (buttonClickSfx);
        AdvertisementManager.Instance.ShowRewardedAdToTripplePassiveIncome();
    }

    private void RewardTrippled() 
    {
        passiveIncomePanel.SetActive (false);
        GameManager.Instance.passiveIncome = 0;
        // passiveIncome still holds the value set in ShowPassiveIncome, so the reward is three
        // times the multiplied amount.
        GameManager.Instance.AddSoftCurrency (3 * passiveIncome, GameManager.Instance.currentLocationNumber);
        EventManager.Instance.TriggerEvent (EventKind.SHOW_COIN_SPLASH);
        AnalyticsManager.Instance.SendEvent ("offlineEarningsMultiplier_video");
        AudioManager.Instance.PlaySfx (rewardSfx);
    }
}
