/*
 * Per-location tuning asset, plus the per-level row types it holds. Table rows are matched by
 * their level field, and each row's nextLevelPrice is the base cost of moving from that level to
 * the next before GameManager multiplies it by multiplier. Queue, lobby and customer frequency
 * instead use start-plus-step fields fed to BalanceMath, each capped by its own max level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TicketParameters
{
    public int level;
    public ulong nextLevelPrice;
    public int ticketIncome;
}

[Serializable]
public class SpeedParameters
{
    public int level;
    public ulong nextLevelPrice;
    public float speedFactor;
}

[Serializable]
public class SlidesParameters
{
    public int level;
    public ulong nextLevelPrice;
    public int slidePackLevel;
    public int[] customersPerSlide = new int[3];
}

[Serializable]
public class Ornament
{
    public string ornamentDisplayName;
    /// <summary>
    /// Key used in LocationData.ornamentLevels and matched by GameManager.UpgradeOrnament;
    /// ornamentDisplayName is separate from this key.
    /// </summary>
    public string ornamentName;
    public Sprite activeSprite;
    public Sprite inActiveSprite;

    public List<OrnamentLevelParameters> levels;
}

[Serializable]
public class OrnamentLevelParameters
{
    public int level;
    public ulong nextLevelPrice;
    public int unlocksAtLevel;

    public string description;
}

[CreateAssetMenu(fileName = "LocationSettings", menuName = "Custom/LocationSettings")]
public class LocationSettings : ScriptableObject
{
    public int locationNumber;

    /// <summary>
    /// Scales every upgrade price and the level-up threshold for this location.
    /// </summary>
    public int multiplier;

    [Space, Header("Queue")]
    public int queueInitialCapacity;
    public int queueCapacityIncrement;
    public int queueMaxLevel;
    public int queueInitialPrice;
    public int queuePriceIncrement;

    [Header("Lobby")]
    public int lobbyInitialCapacity;
    public int lobbyCapacityIncrement;
    public int lobbyMaxLevel;
    public int lobbyInitialPrice;
    public int lobbyPriceIncrement;

    [Header("Customer Frequency")]
    public float customerFrequencyInitial;
    public float customerFrequencyDecrement;
    public int customerFrequencyMaxLevel;
    public int frequencyInitialPrice;
    public int frequencyPriceIncrement;

    [Space, Header("Slide Period")]
    public List<SpeedParameters> speedLevels;

    [Space, Header("Ticket")]
    public List<TicketParameters> ticketLevels;

    [Space, Header("Slides")]
    public List<SlidesParameters> slidesLevels;

    [Space, Header("Ornaments")]
    public List<Ornament> ornaments;

    /// <summary>
    /// Editor context-menu action that swaps the ornaments at positions 5 and 6; it needs at least
    /// seven ornaments.
    /// </summary>
    [ContextMenu("Replace")]
    public void Replace()
    {
        Ornament lifeGuardOrnament = ornaments[5];
        Ornament aquaguns = ornaments[6];

        ornaments[5] = aquaguns;
        ornaments[6] = lifeGuardOrnament;
    }
}
