/*
 * Holds the player's saved progress and is the one place in this code that changes it. The
 * persistent singleton loads PlayerData through DataSerializer in Awake, converts older save
 * fields, and writes the data back on quit or pause. Each upgrade method looks up a price for the
 * current level in the current location's LocationSettings and scales it by that location's
 * multiplier. It then deducts soft currency, raises the level, and broadcasts EventManager events
 * so other components can refresh. Per-location state lives in progress.locationProgressList,
 * indexed by the same location number that indexes the locationSettings list, and
 * currentLocationNumber picks the entry most methods touch.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    // Preloader
    [SerializeField]
    Preloader loadingScreen;

    // Settings
    [SerializeField]
    GlobalSettings globalSettings;
    [SerializeField]
    List<LocationSettings> locationSettings;

    [SerializeField]
    AudioClip upgradeSfx;

    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its GameObject in Awake.
    /// </summary>
    public static GameManager Instance { get; private set; }
    /// <summary>
    /// Replaced as a whole by LoadProgress, ClearData and ResetPlayerData, so a reference kept
    /// elsewhere stops tracking the live data after those calls.
    /// </summary>
    public PlayerData progress { get; private set; }

    /// <summary>
    /// Overall player level: starts at 1 and adds every level each location has gained above its
    /// starting level 1. For example, location levels 3 and 2 give 1 + 2 + 1 = 4. The setter does
    /// nothing.
    /// </summary>
    public int level
    {
        get
        {
            int totalLevel = 1;
            for (int i = 0; i < progress.locationProgressList.Count; i++)
            {
                totalLevel += progress.locationProgressList[i].locationLevel - 1;
            }
            return totalLevel;
        }
        private set { }
    }

    /// <summary>
    /// Read straight from progress, so it follows SwitchLocation and any reload of the save.
    /// </summary>
    public int currentLocationNumber
    {
        get
        {
            return progress.currentLocation;
        }
        private set { }
    }

    /// <summary>
    /// Balance of the current location only; each location keeps its own currency in its
    /// LocationData.
    /// </summary>
    public ulong softCurrency
    {
        get
        {
            return progress.locationProgressList[currentLocationNumber].softCurrency;
        }
        private set { }
    }

    /// <summary>
    /// Offline earnings worked out by LoadProgress from the time since the last save; nothing in
    /// this class adds it to any balance.
    /// </summary>
    public int passiveIncome;
    /// <summary>
    /// Time between the saved lastDate and this load; stays at its default of zero when there was
    /// no save file.
    /// </summary>
    public TimeSpan timePassed;

    /// <summary>
    /// Keeps the first GameManager across scene loads and stops the screen from dimming, while
    /// duplicates are destroyed. The save is loaded here so progress exists before any Start method
    /// runs, this class's own included.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        LoadProgress();        
    }

    /// <summary>
    /// Shows the loading panel, requests GameScene, then begins the panel's one-second fade-out,
    /// which lets the panel cover the scene switch.
    /// </summary>
    void Start()
    {
        loadingScreen.StartLoadingScreen();

        SceneManager.LoadScene("GameScene");

        loadingScreen.StopLoadingScreen();
    }

    /// <summary>
    /// Ignores a request for the location already current or an index past the configured
    /// LocationSettings list. Otherwise it points progress at the new entry and raises
    /// LOCATION_SWITCHED for listeners to react.
    /// </summary>
    public void SwitchLocation(int nextLocation)
    {
        if (nextLocation != progress.currentLocation && nextLocation < locationSettings.Count)
        {
            progress.currentLocation = nextLocation;

            EventManager.Instance.TriggerEvent(EventKind.LOCATION_SWITCHED);
        }
    }

    /// <summary>
    /// Adds a fresh LocationData for the given number; the new entry starts at level 1 with no
    /// currency.
    /// </summary>
    public void UnlockLocation(int number)
    {
        progress.AddLocationProgress(number);
    }

    /// <summary>
    /// Credits the given location, not necessarily the current one, and raises
    /// PLAYER_SOFT_CURRENCY_UPDATED; the int is converted to ulong before adding.
    /// </summary>
    public void AddSoftCurrency(int amount, int locationNumber)
    {
        progress.locationProgressList[locationNumber].softCurrency += (ulong)amount;
        EventManager.Instance.TriggerEvent(EventKind.PLAYER_SOFT_CURRENCY_UPDATED);
    }

    /// <summary>
    /// Same as the int overload, for amounts already held as ulong.
    /// </summary>
    public void AddSoftCurrency(ulong amount, int locationNumber)
    {
        progress.locationProgressList[locationNumber].softCurrency += amount;
        EventManager.Instance.TriggerEvent(EventKind.PLAYER_SOFT_CURRENCY_UPDATED);
    }

    /// <summary>
    /// Adds level points to the current location and levels it up at most once per call. When the
    /// total reaches the threshold, the level rises by one and the counter resets to zero, so
    /// points beyond the threshold are dropped. UPDATE_PLAYER_PROGRESS fires on every call, after
    /// LEVEL_UP when a level-up happened.
    /// </summary>
    public void AddProgress(int amount)
    {
        progress.locationProgressList[currentLocationNumber].locationLevelProgress += (ulong)amount;

        // The threshold is the location multiplier times pointsToLevelUp of the GlobalSettings
        // entry whose level equals the location's current level. For example, multiplier 2 and 100
        // points need 200 accumulated points.
        if (progress.locationProgressList[currentLocationNumber].locationLevelProgress >= (ulong)(locationSettings[currentLocationNumber].multiplier * (long)globalSettings.levels.Find(q => q.level == progress.locationProgressList[currentLocationNumber].locationLevel).pointsToLevelUp))
        {
            progress.locationProgressList[currentLocationNumber].locationLevel = progress.locationProgressList[currentLocationNumber].locationLevel + 1;
            progress.locationProgressList[currentLocationNumber].locationLevelProgress = 0;

            EventManager.Instance.TriggerEvent(EventKind.LEVEL_UP);
        }

        EventManager.Instance.TriggerEvent(EventKind.UPDATE_PLAYER_PROGRESS);
    }

    /// <summary>
    /// Buys the next slide speed level. The ticket and slide upgrades below follow the same steps,
    /// each with its own table, event and analytics name.
    /// </summary>
    public void UpgradeSpeed()
    {
        // The base price is nextLevelPrice of the speedLevels entry matching the current level.
        // Multiplying by the location multiplier gives, for example, 50 × 3 = 150.
        ulong price = locationSettings[currentLocationNumber].speedLevels.Find(q => q.level == progress.locationProgressList[currentLocationNumber].slidingPeriodLevel).nextLevelPrice;
        price *= (ulong)locationSettings[currentLocationNumber].multiplier;

        // Needs enough currency and a level below the number of table entries, so with entries for
        // levels 1 to 5 the level stops at 5. Failing either check changes nothing and plays no
        // feedback.
        if (price <= progress.locationProgressList[currentLocationNumber].softCurrency && progress.locationProgressList[currentLocationNumber].slidingPeriodLevel < locationSettings[currentLocationNumber].speedLevels.Count)
        {
            progress.locationProgressList[currentLocationNumber].slidingPeriodLevel = progress.locationProgressList[currentLocationNumber].slidingPeriodLevel + 1;
            progress.locationProgressList[currentLocationNumber].softCurrency -= price;

            // The currency event goes out before the upgrade-specific one, and both fire after the
            // level and balance are already updated.
            EventManager.Instance.TriggerEvent(EventKind.PLAYER_SOFT_CURRENCY_UPDATED);
            EventManager.Instance.TriggerEvent(EventKind.UPGRADE_SPEED);

            AnalyticsManager.Instance.SendEvent("speedButton_LevelUp");

            AudioManager.Instance.PlaySfx(upgradeSfx);
            VibrationsManager.Instance.VibrateMedium();
        }
    }

    /// <summary>
    /// Raises the ticket level, which picks the ticketLevels entry whose ticketIncome LoadProgress
    /// also uses for offline income.
    /// </summary>
    public void UpgradeTicket()
    {
        ulong price = locationSettings[currentLocationNumber].ticketLevels.Find(q => q.level == progress.locationProgressList[currentLocationNumber].ticketLevel).nextLevelPrice;
        price *= (ulong)locationSettings[currentLocationNumber].multiplier;

        if (price <= progress.locationProgressList[currentLocationNumber].softCurrency && progress.locationProgressList[currentLocationNumber].ticketLevel < locationSettings[currentLocationNumber].ticketLevels.Count)
        {
            progress.locationProgressList[currentLocationNumber].ticketLevel = progress.locationProgressList[currentLocationNumber].ticketLevel + 1;
            progress.locationProgressList[currentLocationNumber].softCurrency -= price;

            EventManager.Instance.TriggerEvent(EventKind.PLAYER_SOFT_CURRENCY_UPDATED);
            EventManager.Instance.TriggerEvent(EventKind.UPGRADE_TICKET);

            AnalyticsManager.Instance.SendEvent("profitButton_LevelUp");

            AudioManager.Instance.PlaySfx(upgradeSfx);
            VibrationsManager.Instance.VibrateMedium();
        }
    }

    /// <summary>
    /// Raises the slides level using the slidesLevels table.
    /// </summary>
    public void UpgradeSlides()
    {
        ulong price = locationSettings[currentLocationNumber].slidesLevels.Find(q => q.level == progress.locationProgressList[currentLocationNumber].slidesLevel).nextLevelPrice;
        price *= (ulong)locationSettings[currentLocationNumber].multiplier;

        if (price <= progress.locationProgressList[currentLocationNumber].softCurrency && progress.locationProgressList[currentLocationNumber].slidesLevel < locationSettings[currentLocationNumber].slidesLevels.Count)
        {
            progress.locationProgressList[currentLocationNumber].slidesLevel = progress.locationProgressList[currentLocationNumber].slidesLevel + 1;
            progress.locationProgressList[currentLocationNumber].softCurrency -= price;

            EventManager.Instance.TriggerEvent(EventKind.PLAYER_SOFT_CURRENCY_UPDATED);
            EventManager.Instance.TriggerEvent(EventKind.UPGRADE_SLIDES);

            AnalyticsManager.Instance.SendEvent("slideButton_LevelUp");

            AudioManager.Instance.PlaySfx(upgradeSfx);
            VibrationsManager.Instance.VibrateMedium();
        }
    }

    /// <summary>
    /// The price comes from the linear BalanceMath formula instead of a table. With
    /// lobbyInitialPrice 100, lobbyPriceIncrement 20, level 1 and multiplier 2, it is (100 + 20) ×
    /// 2 = 240. The level is capped by lobbyMaxLevel, and this path plays sound without vibration.
    /// </summary>
    public void UpgradeLobbyCapacity()
    {
        ulong price = (ulong)BalanceMath.CalculateLobbyCapacityLevelPrice(locationSettings[currentLocationNumber], progress.locationProgressList[currentLocationNumber].lobbyCapacityLevel);
        price *= (ulong)locationSettings[currentLocationNumber].multiplier;

        if (price <= progress.locationProgressList[currentLocationNumber].softCurrency && progress.locationProgressList[currentLocationNumber].lobbyCapacityLevel < locationSettings[currentLocationNumber].lobbyMaxLevel)
        {
            progress.locationProgressList[currentLocationNumber].lobbyCapacityLevel = progress.locationProgressList[currentLocationNumber].lobbyCapacityLevel + 1;
            progress.locationProgressList[currentLocationNumber].softCurrency -= price;

            EventManager.Instance.TriggerEvent(EventKind.PLAYER_SOFT_CURRENCY_UPDATED);
            EventManager.Instance.TriggerEvent(EventKind.UPGRADE_LOBBY_CAPACITY);

            AnalyticsManager.Instance.SendEvent("customerSlideCapacity_LevelUp");

            AudioManager.Instance.PlaySfx(upgradeSfx);
        }
    }

    /// <summary>
    /// Same pattern as the lobby upgrade, using the queue price formula and queueMaxLevel.
    /// </summary>
    public void UpgradeQueueCapacity()
    {
        ulong price = (ulong)BalanceMath.CalculateQueueCapacityPrice(locationSettings[currentLocationNumber], progress.locationProgressList[currentLocationNumber].queueCapacityLevel);
        price *= (ulong)locationSettings[currentLocationNumber].multiplier;

        if (price <= progress.locationProgressList[currentLocationNumber].softCurrency && progress.locationProgressList[currentLocationNumber].queueCapacityLevel < locationSettings[currentLocationNumber].queueMaxLevel)
        {
            progress.locationProgressList[currentLocationNumber].queueCapacityLevel = progress.locationProgressList[currentLocationNumber].queueCapacityLevel + 1;
            progress.locationProgressList[currentLocationNumber].softCurrency -= price;

            EventManager.Instance.TriggerEvent(EventKind.PLAYER_SOFT_CURRENCY_UPDATED);
            EventManager.Instance.TriggerEvent(EventKind.UPGRADE_QUEUE_CAPACITY);

            AnalyticsManager.Instance.SendEvent("customerWaitingLine_LevelUp");

            AudioManager.Instance.PlaySfx(upgradeSfx);
        }
    }

    /// <summary>
    /// Same pattern, using the customer frequency price formula and customerFrequencyMaxLevel; each
    /// level lowers the value from BalanceMath.CalculateCustomerFrequency.
    /// </summary>
    public void UpgradeQueueFrequency()
    {
        ulong price = (ulong)BalanceMath.CalculateCustomerFrequencyLevelPrice(locationSettings[currentLocationNumber], progress.locationProgressList[currentLocationNumber].customerFrequencyLevel);
        price *= (ulong)locationSettings[currentLocationNumber].multiplier;

        if (price <= progress.locationProgressList[currentLocationNumber].softCurrency && progress.locationProgressList[currentLocationNumber].customerFrequencyLevel < locationSettings[currentLocationNumber].customerFrequencyMaxLevel)
        {
            progress.locationProgressList[currentLocationNumber].customerFrequencyLevel = progress.locationProgressList[currentLocationNumber].customerFrequencyLevel + 1;
            progress.locationProgressList[currentLocationNumber].softCurrency -= price;

            EventManager.Instance.TriggerEvent(EventKind.PLAYER_SOFT_CURRENCY_UPDATED);
            EventManager.Instance.TriggerEvent(EventKind.UPGRADE_QUEUE_FREQUENCY);

            AnalyticsManager.Instance.SendEvent("customerFrequency_LevelUp");

            AudioManager.Instance.PlaySfx(upgradeSfx);
        }
    }

    /// <summary>
    /// Upgrades one ornament of the current location, found by ornamentName in its settings. Unlike
    /// the other upgrades, ornament levels start at 0 and are stored in the ornamentLevels
    /// dictionary under that name.
    /// </summary>
    public void UpgradeOrnament(string ornamentName)
    {
        Ornament ornament = locationSettings[currentLocationNumber].ornaments.Find(q => q.ornamentName == ornamentName);

        var currentLevel = 0;

        if (progress.locationProgressList[currentLocationNumber].ornamentLevels.ContainsKey(ornamentName))
        {
            currentLevel = progress.locationProgressList[currentLocationNumber].ornamentLevels[ornamentName];
        }
        else
        {
            // The first touch records level 0 for the ornament, and that entry stays even if the
            // purchase below does not go through.
            progress.locationProgressList[currentLocationNumber].ornamentLevels.Add(ornamentName, 0);
        }
        
        // Price for moving on from the current level, looked up in the ornament's own levels table
        // and scaled by the location multiplier.
        var price = ornament.levels.Find(q => q.level == currentLevel).nextLevelPrice;
        price *= (ulong)locationSettings[currentLocationNumber].multiplier;

        // With a table of 3 entries, the ornament can reach level 3, one step per purchase.
        if(price <= progress.locationProgressList[currentLocationNumber].softCurrency && currentLevel < ornament.levels.Count)
        {
            progress.locationProgressList[currentLocationNumber].ornamentLevels[ornamentName]++;
            progress.locationProgressList[currentLocationNumber].softCurrency -= price;

            EventManager.Instance.TriggerEvent(EventKind.PLAYER_SOFT_CURRENCY_UPDATED);
            EventManager.Instance.TriggerEvent(EventKind.UPGRADE_ORNAMENT);

            AnalyticsManager.Instance.SendEvent("ornamentButton_LevelUp");

            AudioManager.Instance.PlaySfx(upgradeSfx);
        }
    }

    public LocationSettings GetCurrentLocationSettings()
    {
        return locationSettings[currentLocationNumber];
    }

    /// <summary>
    /// Indexes the configured list directly, so an index outside it throws.
    /// </summary>
    public LocationSettings GetCertainLocationSettings(int number)
    {
        return locationSettings[number];
    }

    public GlobalSettings GetGlobalSettings()
    {
        return globalSettings;
    }

    /// <summary>
    /// Stamps the save time first so the next LoadProgress can measure time away, then writes
    /// progress to the file named data.
    /// </summary>
    void SaveProgress()
    {
        progress.lastDate = DateTime.Now;
        DataSerializer.Instance.Save(progress, "data");
    }

    /// <summary>
    /// Loads the save, or starts from default data when no file exists. For an existing save, it
    /// works out offline income and then upgrades older save layouts in place; the upgraded data is
    /// written out on the next save.
    /// </summary>
    void LoadProgress()
    {
        progress = (PlayerData)DataSerializer.Instance.Load("data");

        if (progress == null)
        {
            progress = PlayerData.GetDefaultPlayerData();
        }
        else
        {
            // Measured against DateTime.Now, the same clock SaveProgress stamps with.
            timePassed = DateTime.Now - progress.lastDate;

            var minutes = (int)timePassed.TotalMinutes;

            // Offline time counts for at most two hours, so 200 minutes away count as 120.
            if (minutes > 120)
            {
                minutes = 120;
            }

            // Uses the ticket income of the location that was current at save time, at its saved
            // ticket level.
            var income = locationSettings[currentLocationNumber].ticketLevels.Find(q => q.level == progress.locationProgressList[currentLocationNumber].ticketLevel).ticketIncome;

            // Three income units per minute: 120 minutes at ticketIncome 5 gives 120 × 3 × 5 =
            // 1800.
            passiveIncome = minutes * 3 * income;

            // Older saves kept one global level. It moves into the first location, and the old
            // fields are zeroed so this step runs only once.
            if (progress.level > 0)
            {
                progress.locationProgressList[0].locationLevel = progress.level;
                progress.locationProgressList[0].locationLevelProgress = progress.levelProgress;
                progress.level = 0;
                progress.levelProgress = 0;
            }

            for (int i = 0; i < progress.locationProgressList.Count; i++)
            {
                // Saves made before ornamentLevels existed deserialize it as null.
                if(progress.locationProgressList[i].ornamentLevels == null)
                {
                    progress.locationProgressList[i].ornamentLevels = new Dictionary<string, int>();
                }

                // Each old per-ornament level field is copied into the dictionary under its
                // ornament name, then zeroed so a later load does not copy it again.
                if (progress.locationProgressList[i].iceCreamLevel > 0)
                {
                    progress.locationProgressList[i].ornamentLevels.Add("IceCream", progress.locationProgressList[i].iceCreamLevel);
                }
                progress.locationProgressList[i].iceCreamLevel = 0;

                if (progress.locationProgressList[i].palmLevel > 0)
                {
                    progress.locationProgressList[i].ornamentLevels.Add("Palm", progress.locationProgressList[i].palmLevel);
                }
                progress.locationProgressList[i].palmLevel = 0;

                if (progress.locationProgressList[i].barLevel > 0)
                {
                    progress.locationProgressList[i].ornamentLevels.Add("Bar", progress.locationProgressList[i].barLevel);
                }
                progress.locationProgressList[i].barLevel = 0;

                if (progress.locationProgressList[i].buoyLevel > 0)
                {
                    progress.locationProgressList[i].ornamentLevels.Add("Buoys", progress.locationProgressList[i].buoyLevel);
                }
                progress.locationProgressList[i].buoyLevel = 0;

                if (progress.locationProgressList[i].chairLevel > 0)
                {
                    progress.locationProgressList[i].ornamentLevels.Add("Chairs", progress.locationProgressList[i].chairLevel);
                }
                progress.locationProgressList[i].chairLevel = 0;

                if (progress.locationProgressList[i].stonesLevel > 0)
                {
                    progress.locationProgressList[i].ornamentLevels.Add("Stones", progress.locationProgressList[i].stonesLevel);
                }
                progress.locationProgressList[i].stonesLevel = 0;

                if (progress.locationProgressList[i].lighthouseLevel > 0)
                {
                    progress.locationProgressList[i].ornamentLevels.Add("Lighthouse", progress.locationProgressList[i].lighthouseLevel);
                }
                progress.locationProgressList[i].lighthouseLevel = 0;

                if (progress.locationProgressList[i].aquaGunLevel > 0)
                {
                    progress.locationProgressList[i].ornamentLevels.Add("Aquaguns", progress.locationProgressList[i].aquaGunLevel);
                }
                progress.locationProgressList[i].aquaGunLevel = 0;

                if (progress.locationProgressList[i].lifeGuardLevel > 0)
                {
                    progress.locationProgressList[i].ornamentLevels.Add("Lifeguards", progress.locationProgressList[i].lifeGuardLevel);
                }
                progress.locationProgressList[i].lifeGuardLevel = 0;
            }
        }
    }

    /// <summary>
    /// Saving on pause as well as on quit keeps progress when the app is sent to the background.
    /// </summary>
    void OnApplicationQuit()
    {
        SaveProgress();
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            SaveProgress();
        }
    }

    /// <summary>
    /// Editor context-menu action that deletes the save files and PlayerPrefs and resets progress
    /// in memory without reloading the scene.
    /// </summary>
    [ContextMenu("ClearData")]
    public void ClearData()
    {
        DataSerializer.Instance.Reset();
        PlayerPrefs.DeleteAll();
        progress = PlayerData.GetDefaultPlayerData();
    }

    /// <summary>
    /// Same wipe as ClearData, then reloads GameScene behind the loading panel so scene objects
    /// start again from the default data.
    /// </summary>
    public void ResetPlayerData()
    {
        DataSerializer.Instance.Reset();

        progress = PlayerData.GetDefaultPlayerData();

        loadingScreen.StartLoadingScreen();
        SceneManager.LoadScene("GameScene");
        loadingScreen.StopLoadingScreen();
    }
}
