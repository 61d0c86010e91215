/*
 * Sends a tappable flying drone across the screen on a timer and pays soft currency when it is
 * tapped. From level 2 on, Update accumulates time. Once period has passed and an ad video is
 * available, SendDrone builds a tween path that ends at the last touch point. A tap either opens
 * an offer panel with a small reward and a tenfold ad reward, or goes straight to the ad,
 * depending on droneX10Reward. The ad result arrives as DRONE_AD_WATCHED, and DisableDrone flies
 * the drone home before the timer may run again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Drone : MonoBehaviour
{
    [SerializeField] private Button droneBtn;
    [SerializeField] private Transform droneTransform;
    [SerializeField] private Transform[] waypoints;
    [SerializeField] private GameObject droneRewardPanel;
    [SerializeField] private Button closeRewardBtn;
    [SerializeField] private Text rewardTxt;
    [SerializeField] private float period;
    [SerializeField] private AudioClip openPanelSfx;
    [SerializeField] private AudioClip closePanelSfx;

    [SerializeField] private GameObject droneReward10xPanel;
    [SerializeField] private Button close10xRewardBtn;
    [SerializeField] private Button get10xRewardBtn;
    [SerializeField] private Text rewardOriginalTxt;
    [SerializeField] private Text reward10xTxt;

    /// <summary>
    /// Seconds since the drone last returned home. It grows only while timerActive is true and the
    /// level is above 1.
    /// </summary>
    private float timer;
    /// <summary>
    /// Chooses between the tenfold offer panel and going straight to the ad; SetDroneX10Reward sets
    /// it.
    /// </summary>
    private bool droneX10Reward = true;
    private bool timerActive = true;

    private Sequence droneSequence;

    private ulong reward;

    private Vector2 lastTouchPosition;

    private void OnEnable()
    {
        droneBtn.onClick.AddListener(DroneClicked);
        closeRewardBtn.onClick.AddListener(ClosePanel);
        get10xRewardBtn.onClick.AddListener(WatchAd);
        close10xRewardBtn.onClick.AddListener(Close10xPanel);
        EventManager.Instance.StartListening(EventKind.DRONE_AD_WATCHED, AdWatched);
    }

    private void OnDisable()
    {
        droneBtn.onClick.RemoveAllListeners();
        closeRewardBtn.onClick.RemoveAllListeners();
        get10xRewardBtn.onClick.RemoveAllListeners();
        close10xRewardBtn.onClick.RemoveAllListeners();
        EventManager.Instance.StopListening(EventKind.DRONE_AD_WATCHED, AdWatched);
    }

    private void Update()
    {
        if (timerActive)
        {
            if (GameManager.Instance.level > 1)
                timer += Time.deltaTime;
        }
        if (timer >= period)
        {
            if (AdvertisementManager.Instance.IsVideoAvailable())
                SendDrone();
        }

        if (Input.touchCount > 0)
        {
            // Stores the first touch as an offset from the screen centre; the final leg of the
            // flight uses it as an anchored position.
            lastTouchPosition = new Vector2(Input.GetTouch(0).position.x - (Screen.width / 2), Input.GetTouch(0).position.y - Screen.height / 2);
        }
    }

    public void SetDroneX10Reward(bool rewardType)
    {
        droneX10Reward = rewardType;
    }

    void SendDrone()
    {
        timer = 0f;
        timerActive = false;
        droneBtn.interactable = true;
        droneTransform.localScale = Vector3.one;
        droneSequence = DOTween.Sequence();

        for (int i = 0; i < 2; i++)
        {
            // Integer Random.Range excludes its upper bound and starts at 1 here, so index 0 is
            // never picked on the way out; waypoints[0] is the home point that DisableDrone
            // returns to.
            droneSequence.Append(droneTransform.DOMove(waypoints[Random.Range(1, waypoints.Length)].position, 1f))
                .SetUpdate(true);
            DOWiggle();
        }

        // Two random legs and this final leg take 1 s each, and each is followed by a 0.8 s
        // wiggle, so the drone stays tappable for about 5.4 s.
        droneSequence.Append(droneTransform.GetComponent<RectTransform>().DOAnchorPos(lastTouchPosition, 1f))
            .SetUpdate(true);
        DOWiggle();

        // If the flight ends with no tap, the drone goes home the same way it does after a handled
        // tap.
        droneSequence.OnComplete(delegate
        {
            DisableDrone();
        });
        AnalyticsManager.Instance.SendEvent("appearFlyingDuck");
    }

    void DOWiggle()
    {
        for (int i = 0; i < 2; i++)
        {
            droneSequence.Append(droneTransform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f)).SetUpdate(true);
            droneSequence.Append(droneTransform.DOScale(Vector3.one, 0.2f)).SetUpdate(true);
        }
    }

    void DisableDrone()
    {
        // Killing the sequence stops the flight so the return tween alone moves the drone. The
        // check covers the case where no flight has been built yet.
        if (droneSequence != null)
            droneSequence.Kill();
        droneBtn.interactable = false;
        droneTransform.DOMove(waypoints[0].position, 1f)
            .OnComplete(delegate
            {
                // The spawn timer resumes only once the drone is back at home.
                timerActive = true;
            });
    }

    void DroneClicked()
    {
        if (droneX10Reward)
        {
            CalculateReward();
            // Integer division: a computed reward of 1234 becomes 123, shown as 123 for the free
            // option and as 1230 for the ad option.
            reward /= 10;
            droneReward10xPanel.SetActive(true);
            rewardOriginalTxt.text = NiceCurrencyFormat.GetValue(reward);
            reward10xTxt.text = NiceCurrencyFormat.GetValue(10 * reward);
        }
        else
            WatchAd();
    }

    void WatchAd()
    {
        AdvertisementManager.Instance.ShowRewardedAdDrone();
    }

    void AdWatched()
    {
        if (droneX10Reward)
        {
            droneReward10xPanel.SetActive(false);
            EventManager.Instance.TriggerEvent(EventKind.SHOW_COIN_SPLASH);
            // reward still holds the tenth set in DroneClicked, so this pays the tenfold amount.
            GameManager.Instance.AddSoftCurrency(10 * reward, GameManager.Instance.currentLocationNumber);
            AudioManager.Instance.PlaySfx(closePanelSfx);
            DisableDrone();
            AnalyticsManager.Instance.SendEvent("watchFlyingDuck_video");
        }
        else
        {
            droneRewardPanel.SetActive(true);
            AudioManager.Instance.PlaySfx(openPanelSfx);
            DisableDrone();
            // The full reward is computed here, but it is paid only when ClosePanel runs.
            CalculateReward();
            rewardTxt.text = NiceCurrencyFormat.GetValue(reward);
            AnalyticsManager.Instance.SendEvent("watchFlyingDuck_video");
        }
    }

    void CalculateReward()
    {
        // slidesLevel is treated as one-based; level 0 or below falls back to index 0.
        int currentLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.progress.currentLocation].slidesLevel - 1;

        if (currentLevel < 0)
            currentLevel = 0;

        reward = FindObjectOfType<CustomerSpawner>().GetLocationSettings().slidesLevels[currentLevel].nextLevelPrice;

        float multiplier = 1f;
        // Example: slidesLevel 5 uses index 4. A price of 1000 times 0.85 gives 850, and a
        // location multiplier of 2 gives 1700.
        if (GameManager.Instance.progress.locationProgressList[GameManager.Instance.progress.currentLocation].slidesLevel < 4)
        {
            multiplier = 1.2f;
        }
        else if (GameManager.Instance.progress.locationProgressList[GameManager.Instance.progress.currentLocation].slidesLevel >= 4 && GameManager.Instance.progress.locationProgressList[GameManager.Instance.progress.currentLocation].slidesLevel < 8)
        {
            multiplier = 0.85f;
        }
        else
        {
            multiplier = 0.45f;
        }

        // The float product is truncated toward zero when cast back to ulong.
        reward = (ulong)(reward * multiplier);
        reward = (ulong)GameManager.Instance.GetCurrentLocationSettings().multiplier * reward;
    }

    void ClosePanel()
    {
        droneRewardPanel.SetActive(false);
        EventManager.Instance.TriggerEvent(EventKind.SHOW_COIN_SPLASH);
        GameManager.Instance.AddSoftCurrency(reward,GameManager.Instance.currentLocationNumber);
        AudioManager.Instance.PlaySfx(closePanelSfx);
    }

    private void Close10xPanel()
    {
        droneReward10xPanel.SetActive(false);
        DisableDrone();
        EventManager.Instance.TriggerEvent(EventKind.SHOW_COIN_SPLASH);
        // Pays the one-tenth reward without showing the ad.
        GameManager.Instance.AddSoftCurrency(reward, GameManager.Instance.currentLocationNumber);
        AudioManager.Instance.PlaySfx(closePanelSfx);
    }
}
