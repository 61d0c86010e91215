/*
 * Serializable save data written by DataSerializer: settings flags plus one LocationData per
 * unlocked location. A fresh profile starts with only location 0, whose upgrade levels all begin
 * at 1 and whose ornament dictionary starts empty. The top-level level fields and the per-ornament
 * fields in LocationData belong to an older layout that GameManager.LoadProgress moves into the
 * current fields and then zeroes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public int level = 0;
    public ulong levelProgress = 0;

    /// <summary>
    /// Updated at each save; the gap between it and the next load sets offline income.
    /// </summary>
    public DateTime lastDate;

    public int currentLocation = 0;
    public List<LocationData> locationProgressList; 

    public bool sfxOn;
    public bool vibrationOn;
    public bool notificationsOn = true;

    // Getting PlayerData with first unlocked locaton
    public static PlayerData GetDefaultPlayerData()
    {
        // The object initializer sets sfxOn and vibrationOn to true, overriding their false field
        // defaults.
        var playerData = new PlayerData
        {
            level = 0,
            levelProgress = 0,
            lastDate = DateTime.Now,
            currentLocation = 0,
            locationProgressList = new List<LocationData>(),
            sfxOn = true,
            vibrationOn = true,
            notificationsOn = true
        };

        playerData.AddLocationProgress(0);

        return playerData;
    }

    /// <summary>
    /// Appends to the end of the list whatever the number, while GameManager indexes the list by
    /// location number, so calls have to come in number order.
    /// </summary>
    public void AddLocationProgress(int number)
    {
        LocationData locationData = new LocationData();

        // general location progress
        locationData.locationNumber = number;
        locationData.locationLevel = 1;
        locationData.locationLevelProgress = 0;

        locationData.softCurrency = 0;

        locationData.customerFrequencyLevel = 1;
        locationData.queueCapacityLevel = 1;
        locationData.lobbyCapacityLevel = 1;
        locationData.slidingPeriodLevel = 1;
        locationData.ticketLevel = 1;
        locationData.slidesLevel = 1;

        locationData.ornamentLevels = new Dictionary<string, int>();

        locationProgressList.Add(locationData);
    }
}

[Serializable]
public class LocationData
{
    // location general level progress
    public int locationNumber;
    public int locationLevel;
    /// <summary>
    /// Points earned toward the next level; reset to 0 on each level-up.
    /// </summary>
    public ulong locationLevelProgress;
    public ulong softCurrency;

    // ticket prefab progress
    public int customerFrequencyLevel;
    public int queueCapacityLevel;
    public int lobbyCapacityLevel;
    public int slidingPeriodLevel;
    public int ticketLevel;
    public int slidesLevel;

    // Ornaments save
    public Dictionary<string, int> ornamentLevels;

    // Backwards compatibility
    public int baloonLevel;
    /// <summary>
    /// A nonzero value is copied into ornamentLevels on load and then reset to 0.
    /// </summary>
    public int iceCreamLevel;
    public int vendingMachineLevel;
    public int palmLevel;
    public int barLevel;
    public int buoyLevel;
    public int chairLevel;
    public int stonesLevel;
    public int lighthouseLevel;
    public int aquaGunLevel;
    public int lifeGuardLevel;
}
