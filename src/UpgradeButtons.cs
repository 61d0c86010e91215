/*
 * Drives the main upgrade bar for the current location. It has three upgrade buttons (speed,
 * ticket, slides), buttons that raise events to open the castle, ornament and locations menus, and
 * buttons that add soft currency or reset player data. Upgrade clicks go straight to GameManager.
 * This component reacts to the UPGRADE_* events by redrawing that upgrade's level and price labels
 * and floating a level-up text over its button. Every soft-currency update re-checks which
 * upgrades are affordable, and a location switch redraws all three from that location's progress
 * and settings.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UpgradeButtons : MonoBehaviour
{
    [SerializeField]
    private Button upgradeSpeedBtn = null;
    [SerializeField]
    private Button upgradeTicketBtn = null;
    [SerializeField]
    private Button upgradeSlidesBtn = null;
    [SerializeField]
    private Button addMoneyBtn = null;
    [SerializeField]
    private Button addMillionMoneyBtn = null;
    [SerializeField]
    private Button resetBtn = null;
    [SerializeField]
    private Button castleBtn = null;
    [SerializeField]
    private Button ornamentBtn = null;
    [SerializeField]
    private Button locationsBtn = null;

    /// <summary>
    /// A second way into the castle menu, wired to the same OpenCastleMenu handler as castleBtn.
    /// </summary>
    [SerializeField]
    private Button upgradeCastleNotificationBtn = null;
    /// <summary>
    /// Instantiated as a child of an upgrade button by SpawnLevelUpText; its root must carry a Text
    /// component because the fade step fetches one.
    /// </summary>
    [SerializeField]
    private GameObject levelUpTextPrefab = null;

    private void OnEnable()
    {
        // OnDisable undoes these with RemoveAllListeners, which drops every runtime listener on
        // these buttons, including any added by other code.
        upgradeSpeedBtn.onClick.AddListener(UpgradeSpeed);
        upgradeTicketBtn.onClick.AddListener(UpgradeTicket);
        upgradeSlidesBtn.onClick.AddListener(UpgradeSlides);
        addMoneyBtn.onClick.AddListener(AddMoney);
        addMillionMoneyBtn.onClick.AddListener(AddMillionMoney);
        resetBtn.onClick.AddListener(ResetProgress);
        castleBtn.onClick.AddListener(OpenCastleMenu);
        upgradeCastleNotificationBtn.onClick.AddListener(OpenCastleMenu);
        ornamentBtn.onClick.AddListener(OpenOrnamentMenu);
        locationsBtn.onClick.AddListener(OpenLocationsMenu);

        EventManager.Instance.StartListening(EventKind.PLAYER_SOFT_CURRENCY_UPDATED, UpdateButtonStates);
        // Each upgrade event has two subscribers, one redrawing the labels and one spawning the
        // floating text; every StartListening here needs a matching StopListening with the same
        // method in OnDisable.
        EventManager.Instance.StartListening(EventKind.UPGRADE_SPEED, UpdateSpeedPrice);
        EventManager.Instance.StartListening(EventKind.UPGRADE_TICKET, UpdateTicketPrice);
        EventManager.Instance.StartListening(EventKind.UPGRADE_SLIDES, UpdateSlidesPrice);
        EventManager.Instance.StartListening(EventKind.UPGRADE_SPEED, ShowSpeedLevelUp);
        EventManager.Instance.StartListening(EventKind.UPGRADE_TICKET, ShowTicketLevelUp);
        EventManager.Instance.StartListening(EventKind.UPGRADE_SLIDES, ShowSlidesLevelUp);
        EventManager.Instance.StartListening(EventKind.LOCATION_SWITCHED, LocationSwitched);
    }

    private void OnDisable()
    {
        upgradeSpeedBtn.onClick.RemoveAllListeners();
        upgradeTicketBtn.onClick.RemoveAllListeners();
        upgradeSlidesBtn.onClick.RemoveAllListeners();
        addMoneyBtn.onClick.RemoveAllListeners();
        addMillionMoneyBtn.onClick.RemoveAllListeners();
        resetBtn.onClick.RemoveAllListeners();
        castleBtn.onClick.RemoveAllListeners();
        upgradeCastleNotificationBtn.onClick.RemoveAllListeners();
        ornamentBtn.onClick.RemoveAllListeners();
        locationsBtn.onClick.RemoveAllListeners();

        EventManager.Instance.StopListening(EventKind.PLAYER_SOFT_CURRENCY_UPDATED, UpdateButtonStates);
        EventManager.Instance.StopListening(EventKind.UPGRADE_SPEED, UpdateSpeedPrice);
        EventManager.Instance.StopListening(EventKind.UPGRADE_TICKET, UpdateTicketPrice);
        EventManager.Instance.StopListening(EventKind.UPGRADE_SLIDES, UpdateSlidesPrice);
        EventManager.Instance.StopListening(EventKind.UPGRADE_SPEED, ShowSpeedLevelUp);
        EventManager.Instance.StopListening(EventKind.UPGRADE_TICKET, ShowTicketLevelUp);
        EventManager.Instance.StopListening(EventKind.UPGRADE_SLIDES, ShowSlidesLevelUp);
        EventManager.Instance.StopListening(EventKind.LOCATION_SWITCHED, LocationSwitched);
    }

    private void Start()
    {
        // OnEnable has already attached the listeners by the time Start runs; this first call
        // fills labels and button states that would otherwise keep their prefab values until an
        // event arrives.
        LocationSwitched();
    }

    /// <summary>
    /// Levels, prices and the multiplier are all read per location, so a switch must redraw every
    /// label and interactable state.
    /// </summary>
    private void LocationSwitched()
    {
        UpdateButtonStates();
        UpdateSpeedPrice();
        UpdateTicketPrice();
        UpdateSlidesPrice();
    }

    /// <summary>
    /// A button is interactable only when the player can pay multiplier times the nextLevelPrice of
    /// the entry whose level field equals the current level, and that level is not the count of
    /// configured levels. Example: multiplier 3 and nextLevelPrice 500 need 1,500; with 1,200 soft
    /// currency the button is disabled.
    /// </summary>
    private void UpdateButtonStates()
    {
        var settings = GameManager.Instance.GetCurrentLocationSettings();
        // The progress entry is looked up by the current location number; the same entry is reread
        // for each of the three levels.
        var currentLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].slidingPeriodLevel;

        if ((ulong)(settings.multiplier * (long)settings.speedLevels.Find(q => q.level == currentLevel).nextLevelPrice) > GameManager.Instance.softCurrency || currentLevel == settings.speedLevels.Count)
            upgradeSpeedBtn.interactable = false;
        else
            upgradeSpeedBtn.interactable = true;

        currentLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].ticketLevel;

        if ((ulong)(settings.multiplier * (long)settings.ticketLevels.Find(q => q.level == currentLevel).nextLevelPrice) > GameManager.Instance.softCurrency || currentLevel == settings.ticketLevels.Count)
            upgradeTicketBtn.interactable = false;
        else
            upgradeTicketBtn.interactable = true;

        currentLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].slidesLevel;

        if ((ulong)(settings.multiplier * (long)settings.slidesLevels.Find(q => q.level == currentLevel).nextLevelPrice) > GameManager.Instance.softCurrency || currentLevel == settings.slidesLevels.Count)
            upgradeSlidesBtn.interactable = false;
        else
            upgradeSlidesBtn.interactable = true;
    }

    private void UpgradeSpeed()
    {
        GameManager.Instance.UpgradeSpeed();
    }

    private void UpgradeTicket()
    {
        GameManager.Instance.UpgradeTicket();
    }

    private void UpgradeSlides()
    {
        GameManager.Instance.UpgradeSlides();
    }

    /// <summary>
    /// Child 0 of the button must hold the level Text and child 1 (or one of its descendants) the
    /// price Text; reordering the button's children would put the texts in the wrong places.
    /// </summary>
    private void UpdateSpeedPrice()
    {
        var currentLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].slidingPeriodLevel;
        var settings = GameManager.Instance.GetCurrentLocationSettings();
        upgradeSpeedBtn.transform.GetChild(0).GetComponent<Text>().text = "Level " + currentLevel.ToString();

        // With five configured speed levels, level 5 shows MAX and skips the price lookup.
        if (currentLevel >= settings.speedLevels.Count)
        {
            upgradeSpeedBtn.transform.GetChild(1).GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            // Entries are matched by their level field, not by list position. Example: multiplier
            // 2 and nextLevelPrice 750 give 1,500, which NiceCurrencyFormat turns into the label
            // text.
            ulong price = (ulong)settings.multiplier * settings.speedLevels.Find(q => q.level == currentLevel).nextLevelPrice;
            upgradeSpeedBtn.transform.GetChild(1).GetComponentInChildren<Text>().text = NiceCurrencyFormat.GetValue(price, 2);
        }
    }

    private void ShowSpeedLevelUp()
    {
        SpawnLevelUpText(upgradeSpeedBtn.gameObject);
    }

    private void UpdateTicketPrice()
    {
        var currentLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].ticketLevel;
        var settings = GameManager.Instance.GetCurrentLocationSettings();
        upgradeTicketBtn.transform.GetChild(0).GetComponent<Text>().text = "Level " + currentLevel.ToString();

        if (currentLevel >= settings.ticketLevels.Count)
        {
            upgradeTicketBtn.transform.GetChild(1).GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            ulong price = (ulong)settings.multiplier * settings.ticketLevels.Find(q => q.level == currentLevel).nextLevelPrice;
            upgradeTicketBtn.transform.GetChild(1).GetComponentInChildren<Text>().text = NiceCurrencyFormat.GetValue(price, 2);
        }
    }

    private void ShowTicketLevelUp()
    {
        SpawnLevelUpText(upgradeTicketBtn.gameObject);
    }

    private void UpdateSlidesPrice()
    {
        var currentLevel = GameManager.Instance.progress.locationProgressList[GameManager.Instance.currentLocationNumber].slidesLevel;
        var settings = GameManager.Instance.GetCurrentLocationSettings();
        upgradeSlidesBtn.transform.GetChild(0).GetComponent<Text>().text = "Level " + currentLevel.ToString();

        if (currentLevel >= settings.slidesLevels.Count)
        {
            upgradeSlidesBtn.transform.GetChild(1).GetComponentInChildren<Text>().text = "MAX";
        }
        else
        {
            ulong price = (ulong)settings.multiplier * settings.slidesLevels.Find(q => q.level == currentLevel).nextLevelPrice;
            upgradeSlidesBtn.transform.GetChild(1).GetComponentInChildren<Text>().text = NiceCurrencyFormat.GetValue(price, 2);
        }
    }

    private void ShowSlidesLevelUp()
    {
        SpawnLevelUpText(upgradeSlidesBtn.gameObject);
    }

    private void SpawnLevelUpText(GameObject parent)
    {
        // Nothing is spawned during the first second after the scene loads; upgrade events in that
        // window still update prices but show no text.
        if (Time.timeSinceLevelLoad > 1f)
        {
            GameObject obj = Instantiate(levelUpTextPrefab, parent.transform);
            var seq = DOTween.Sequence();
            // Each target Y is read when its step is appended, before the sequence plays, so all
            // four are relative to the spawn height: up to +80, down to +65, up to +75, back to
            // +65, 0.2 s each.
            seq.Append(obj.transform.DOMoveY(obj.transform.transform.position.y + 80, 0.2f));
            seq.Append(obj.transform.DOMoveY(obj.transform.transform.position.y + 65, 0.2f));
            seq.Append(obj.transform.DOMoveY(obj.transform.transform.position.y + 75, 0.2f));
            seq.Append(obj.transform.DOMoveY(obj.transform.transform.position.y + 65, 0.2f));
            // The fade is the fifth 0.2 s step, so the sequence ends at 1.0 s, the same delay
            // given to Destroy below.
            seq.Append(obj.GetComponent<Text>().DOFade(0, 0.2f));
            Destroy(obj, 1f);
        }
    }

    private void OpenCastleMenu()
    {
        // UpgradeMenu listens for this event and activates its panel.
        EventManager.Instance.TriggerEvent(EventKind.OPEN_CASTLE_MENU);
    }

    private void OpenOrnamentMenu()
    {
        EventManager.Instance.TriggerEvent(EventKind.OPEN_ORNAMENT_MENU);
    }

    private void OpenLocationsMenu()
    {
        EventManager.Instance.TriggerEvent(EventKind.OPEN_LOCATIONS_MENU);
    }

    private void AddMoney()
    {
        // Adds a fixed 10,000 to the balance of the current location number.
        GameManager.Instance.AddSoftCurrency(10000, GameManager.Instance.currentLocationNumber);
    }

    private void AddMillionMoney()
    {
        // Same as AddMoney but with 1,000,000.
        GameManager.Instance.AddSoftCurrency(1_000_000, GameManager.Instance.currentLocationNumber);
    }

    private void ResetProgress()
    {
        GameManager.Instance.ResetPlayerData();
    }
}
