/*
 * Runs the castle upgrade panel, which offers lobby capacity, queue capacity and customer
 * frequency upgrades for the current location. The panel opens on OPEN_CASTLE_MENU, which
 * UpgradeButtons raises from its castle and notification buttons, and closing it raises
 * CLOSE_CASTLE_UPGRADES. Clicks go to GameManager, and the three UPGRADE_* events redraw the
 * matching level and price, pop a level-up text and hide the castle notification. Prices come from
 * BalanceMath scaled by the location multiplier. Affordability, recomputed on each currency
 * update, decides through CheckPlusButtonWigging whether an animated plus indicator runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class UpgradeMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject menuPanel = null;
    [SerializeField]
    private Button uLobbyCapacityBtn = null;
    [SerializeField]
    private Button uQueueCapacityBtn = null;
    [SerializeField]
    private Button uQueueFrequencyBtn = null;
    [SerializeField]
    private Button closeBtn = null;
    [SerializeField]
    private Button backPanelBtn = null;
    [SerializeField]
    private Text lobbyLevel = null;
    [SerializeField]
    private Text frequencyLevel = null;
    [SerializeField]
    private Text queueLevel = null;
    [SerializeField]
    private GameObject levelUpPrefab = null;
    /// <summary>
    /// Enabled and triggered while a castle upgrade is affordable; when switched off,
    /// CheckPlusButtonWigging restores its transform scale to one.
    /// </summary>
    [SerializeField]
    private Animator castlePlusAnimator = null;
    /// <summary>
    /// Shown at most once, tracked by a PlayerPrefs flag, and deactivated by each of the three
    /// price updates.
    /// </summary>
    [SerializeField]
    private GameObject castleUpgradeNotification = null;

    [SerializeField]
    private AudioClip openPanelSfx = null;
    [SerializeField]
    private AudioClip buttonClickSfx = null;

    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.UPGRADE_LOBBY_CAPACITY, UpdateLobbyCapacityPrice);
        EventManager.Instance.StartListening(EventKind.UPGRADE_QUEUE_CAPACITY, UpdateQueueCapacityPrice);
        EventManager.Instance.StartListening(EventKind.UPGRADE_QUEUE_FREQUENCY, UpdateFrequencyPrice);
        EventManager.Instance.StartListening(EventKind.PLAYER_SOFT_CURRENCY_UPDATED, UpdateButtonStates);
        EventManager.Instance.StartListening(EventKind.OPEN_CASTLE_MENU, OpenPanel);
        EventManager.Instance.StartListening(EventKind.LOCATION_SWITCHED, LocationSwitched);

        uLobbyCapacityBtn.onClick.AddListener(UpgradeLobbyCapacity);
        uQueueCapacityBtn.onClick.AddListener(UpgradeQueueCapacity);
        uQueueFrequencyBtn.onClick.AddListener(UpgradeQueueFrequency);
        closeBtn.onClick.AddListener(ClosePanel);
        backPanelBtn.onClick.AddListener(ClosePanel);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.UPGRADE_LOBBY_CAPACITY, UpdateLobbyCapacityPrice);
        EventManager.Instance.StopListening(EventKind.UPGRADE_QUEUE_CAPACITY, UpdateQueueCapacityPrice);
        EventManager.Instance.StopListening(EventKind.UPGRADE_QUEUE_FREQUENCY, UpdateFrequencyPrice);
        EventManager.Instance.StopListening(EventKind.PLAYER_SOFT_CURRENCY_UPDATED, UpdateButtonStates);
        EventManager.Instance.StopListening(EventKind.OPEN_CASTLE_MENU, OpenPanel);
        EventManager.Instance.StopListening(EventKind.LOCATION_SWITCHED, LocationSwitched);

        uLobbyCapacityBtn.onClick.RemoveAllListeners();
        uQueueCapacityBtn.onClick.RemoveAllListeners();
        uQueueFrequencyBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
        backPanelBtn.onClick.RemoveAllListeners();
    }

    private void Start()
    {
        // Fills the labels, prices and button states once with the listeners from OnEnable already
        // attached.
        LocationSwitched();
    }

    /// <summary>
    /// Each price update calls CheckPlusButtonWigging against the old interactable states;
    /// UpdateButtonStates runs last so the final check sees the states for the new location.
    /// </summary>
    private void LocationSwitched()
    {
        UpdateFrequencyPrice();
        UpdateLobbyCapacityPrice();
        UpdateQueueCapacityPrice();
        UpdateButtonStates();
    }

    private void OpenPanel()
    {
        menuPanel.SetActive(true);
        AudioManager.Instance.PlaySfx(openPanelSfx);
    }

    /// <summary>
    /// A button is off when multiplier times the BalanceMath price for the current level exceeds
    /// the balance, or the level equals the max from settings. Example: lobby level 3 of 10,
    /// multiplier 2 and a price of 400 need 800; with 700 in hand the button is disabled.
    /// </summary>
    private void UpdateButtonStates()
    {
        var settings = GameManager.Instance.GetCurrentLocationSettings();
        int tempLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].lobbyCapacityLevel;

        if ((ulong)(settings.multiplier * BalanceMath.CalculateLobbyCapacityLevelPrice(settings, tempLevel)) > GameManager.Instance.softCurrency || tempLevel == settings.lobbyMaxLevel)
            uLobbyCapacityBtn.interactable = false;
        else
            uLobbyCapacityBtn.interactable = true;

        tempLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].customerFrequencyLevel;

        if ((ulong)(settings.multiplier * BalanceMath.CalculateCustomerFrequencyLevelPrice(settings, tempLevel)) > GameManager.Instance.softCurrency || tempLevel == settings.customerFrequencyMaxLevel)
            uQueueFrequencyBtn.interactable = false;
        else
            uQueueFrequencyBtn.interactable = true;

        tempLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].queueCapacityLevel;

        if ((ulong)(settings.multiplier * BalanceMath.CalculateQueueCapacityPrice(settings, tempLevel)) > GameManager.Instance.softCurrency || tempLevel == settings.queueMaxLevel)
            uQueueCapacityBtn.interactable = false;
        else
            uQueueCapacityBtn.interactable = true;

        // Runs after every currency change, so the plus indicator follows affordability.
        CheckPlusButtonWigging();
    }

    private void UpgradeLobbyCapacity()
    {
        GameManager.Instance.UpgradeLobbyCapacity();
    }

    private void UpgradeQueueCapacity()
    {
        GameManager.Instance.UpgradeQueueCapacity();
    }

    private void UpgradeQueueFrequency()
    {
        GameManager.Instance.UpgradeQueueFrequency();
    }

    /// <summary>
    /// Used by both the close button and the back-panel click; listeners on CLOSE_CASTLE_UPGRADES
    /// learn of the close.
    /// </summary>
    private void ClosePanel()
    {
        menuPanel.SetActive(false);
        AudioManager.Instance.PlaySfx(buttonClickSfx);
        EventManager.Instance.TriggerEvent(EventKind.CLOSE_CASTLE_UPGRADES);
    }

    /// <summary>
    /// Runs on the lobby upgrade event and on start or location switch; the level label reads
    /// current/max, e.g. "3/10".
    /// </summary>
    private void UpdateLobbyCapacityPrice()
    {
        int tempLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].lobbyCapacityLevel;
        var settings = GameManager.Instance.GetCurrentLocationSettings();
        lobbyLevel.text = tempLevel.ToString() + "/" + settings.lobbyMaxLevel.ToString();

        // Using >= also covers a saved level above the max, where the equality check in
        // UpdateButtonStates would not match.
        if (tempLevel >= settings.lobbyMaxLevel)
        {
            uLobbyCapacityBtn.transform.GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            // The price is an int product here and is cast to ulong only for formatting.
            int price = settings.multiplier * BalanceMath.CalculateLobbyCapacityLevelPrice(settings, tempLevel);
            uLobbyCapacityBtn.transform.GetComponentInChildren<Text>().text = NiceCurrencyFormat.GetValue((ulong)price, 2);
        }

        // StartCoroutine needs this component active; during the first second after load the
        // coroutine does nothing.
        StartCoroutine(SpawnLevelUpText(uLobbyCapacityBtn));
        CheckPlusButtonWigging();
        castleUpgradeNotification.SetActive(false);
    }

    private void UpdateQueueCapacityPrice()
    {
        int tempLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].queueCapacityLevel;
        var settings = GameManager.Instance.GetCurrentLocationSettings();
        queueLevel.text = tempLevel.ToString() + "/" + settings.queueMaxLevel.ToString();

        if (tempLevel >= settings.queueMaxLevel)
        {
            uQueueCapacityBtn.transform.GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            int price = settings.multiplier * BalanceMath.CalculateQueueCapacityPrice(settings, tempLevel);
            uQueueCapacityBtn.transform.GetComponentInChildren<Text>().text = NiceCurrencyFormat.GetValue((ulong)price, 2);
        }

        StartCoroutine(SpawnLevelUpText(uQueueCapacityBtn));
        CheckPlusButtonWigging();
        castleUpgradeNotification.SetActive(false);
    }

    private void UpdateFrequencyPrice()
    {
        int tempLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].customerFrequencyLevel;
        var settings = GameManager.Instance.GetCurrentLocationSettings();
        frequencyLevel.text = tempLevel.ToString() + "/" + settings.customerFrequencyMaxLevel.ToString();

        if (tempLevel >= settings.customerFrequencyMaxLevel)
        {
            uQueueFrequencyBtn.transform.GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            int price = settings.multiplier * BalanceMath.CalculateCustomerFrequencyLevelPrice(settings, tempLevel);
            uQueueFrequencyBtn.transform.GetComponentInChildren<Text>().text = NiceCurrencyFormat.GetValue((ulong)price, 2);
        }

        StartCoroutine(SpawnLevelUpText(uQueueFrequencyBtn));
        CheckPlusButtonWigging();
        castleUpgradeNotification.SetActive(false);
    }

    /// <summary>
    /// Animation in the button's local space: the text appears at y 100 at double size, shrinks to
    /// normal over 0.3 s, then after the wait rises to y 150 and fades over 0.5 s.
    /// </summary>
    private IEnumerator SpawnLevelUpText(Button button)
    {
        if (Time.timeSinceLevelLoad > 1f)
        {
            Transform levelUp = Instantiate(levelUpPrefab).transform;
            // SetParent keeps the world position by default, so localPosition is zeroed next to
            // place the text at the button's pivot before the offset.
            levelUp.SetParent(button.transform);
            levelUp.localPosition = Vector3.zero;
            // A zero-duration tween, acting as an immediate move to local y 100.
            levelUp.DOLocalMoveY(100, 0);
            levelUp.localScale = new Vector3(2, 2, 2);
            levelUp.DOScale(1, 0.3f);
            yield return new WaitForSeconds(0.3f);
            levelUp.DOLocalMoveY(150, 0.5f);
            levelUp.GetComponent<Text>().DOFade(0, 0.5f);
        }
    }

    /// <summary>
    /// The indicator animates only when at least one castle upgrade is affordable and the current
    /// location's slides level is above 6. With slides level 6 or below nothing changes, so the
    /// animator keeps its previous state. When nothing is affordable the animator is switched off
    /// and its scale reset so it does not stay at an animated size.
    /// </summary>
    private void CheckPlusButtonWigging()
    {
        if (uLobbyCapacityBtn.interactable || uQueueFrequencyBtn.interactable || uQueueCapacityBtn.interactable)
        {
            if (GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].slidesLevel > 6)
            {
                castlePlusAnimator.enabled = true;
                castlePlusAnimator.SetTrigger("Start");

                // GetInt returns 0 for a missing key, so the notification appears the first time
                // the conditions hold; storing 1 keeps it from appearing again in later sessions.
                if (PlayerPrefs.GetInt("CastleNotificationShownBefore") == 0)
                {
                    castleUpgradeNotification.SetActive(true);
                    PlayerPrefs.SetInt("CastleNotificationShownBefore", 1);
                }
            }
        }
        else
        {
            castlePlusAnimator.enabled = false;
            castlePlusAnimator.transform.localScale = Vector3.one;
        }
    }
}
