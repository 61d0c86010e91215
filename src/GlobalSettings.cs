/*
 * Project-wide tuning asset. It holds a table of per-level rows, which GameManager searches by the
 * level field for pointsToLevelUp, and the level at which each location unlocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelParameters
{
    public int level;
    public ulong upgradeProfit;
    public ulong pointsToLevelUp;
}

[Serializable]
public class LocationParameters
{
    public int number;
    public int unlocksAtLevel;
}

[CreateAssetMenu(fileName = "GlobalSettings", menuName = "Custom/GlobalSettings")]
public class GlobalSettings : ScriptableObject
{
    public List<LevelParameters> levels;

    [Space]
    public List<LocationParameters> locations;
}
