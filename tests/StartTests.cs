/*
 * Checks the game's start-up: the default state and the loading fade, saving on pause and on quit,
 * moving an old save's fields into the first location, offline income, and the data-clearing
 * command. The Saved and AwayFor helpers read and rewrite the save stored under the key data. This
 * lets a test age a save between a Quit and the next start.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartsWithDefaultProgressAndFadesTheLoadingPanelOut()
    {
        Game.Start();
        Assert.True(Shown("loadingScreenPanel"));
        Assert.Contains("upgradeTicketBtnPrice: 25", Screen);

        // 1.5 s is long enough for the loading panel to fade out.
        Engine.Run(1.5f);

        Assert.False(Shown("loadingScreenPanel"));
        Assert.Equal(1, GameManager.Instance.level);
        Assert.True(GameManager.Instance.progress.sfxOn);
        Assert.Contains("levelTxt: Level 1", Screen);
        Assert.Contains("coinsTxt: 0", Screen);
        // Before any lobby upgrade the billboard reads 6/6; UpgradeTests shows it becoming 6/8
        // after one lobby upgrade.
        Assert.Contains("billboardText: 6/6", Screen);
    }

    [Fact]
    public void SavesOnPauseAndQuitAndLoadsAnOldSavesFieldsIntoTheLocationOnce()
    {
        StartGame();
        GameManager.Instance.AddSoftCurrency(500, 0);
        Game.Command("pause");
        Assert.Equal(500UL, Saved().locationProgressList[0].softCurrency);

        Location.locationLevel = 3;
        Game.Quit();
        PlayerData saved = Saved();
        Assert.Equal(3, saved.locationProgressList[0].locationLevel);

        // An old save kept the level outside the locations and the ornaments in fields.
        saved.level = 2;
        saved.levelProgress = 40;
        saved.locationProgressList[0].iceCreamLevel = 2;
        DataSerializer.Instance.Save(saved, "data");
        StartGame();
        Assert.Equal(2, Location.locationLevel);
        Assert.Equal(40UL, Location.locationLevelProgress);
        // The old iceCreamLevel field ends up in the ornament dictionary under the key IceCream.
        Assert.Equal(2, Location.ornamentLevels["IceCream"]);
        Assert.Equal(500UL, Coins);

        // After the move, the location's own level is kept: a later save of level 5 is not
        // overwritten by the old level field of 2.
        Location.locationLevel = 5;
        Game.Quit();
        StartGame();
        Assert.Equal(5, Location.locationLevel);
    }

    [Fact]
    public void OfflineIncomeIsOfferedForTheMinutesAwayAndCollectedOnceOrTripledThroughAnAd()
    {
        StartGame();
        Game.Quit();
        // 10.5 minutes away counts as 10 whole minutes.
        AwayFor(TimeSpan.FromMinutes(10.5));
        StartGame();

        // 10 minutes x 3 x ticket income 5 x multiplier 1
        Assert.Contains("passiveIncomeTxt: 150", Screen);
        Assert.Contains("x3PassiveIncomeTxt: 450", Screen);
        Assert.Contains("timePassedTxt: 0D:0H:10M", Screen);
        Click("collectBtn");
        Assert.Equal(150UL, Coins);
        // Collecting plays the coin particles and closes the offline panel.
        Assert.True(Find<ParticleSystem>("particles").isPlaying);
        Assert.False(Shown("passiveIncomePanel"));

        Game.Quit();
        AwayFor(TimeSpan.FromHours(5));
        StartGame();
        Click("x3CollectBtn");
        // Five hours away would be 300 minutes, but the sum uses 120, so offline minutes are
        // capped at 120. The base is 3 x 120 x 5 = 1800, and the ad triples it to 5400, added to
        // the earlier 150.
        Assert.Equal(150UL + 3 * 120 * 3 * 5, Coins);
        Assert.False(Shown("passiveIncomePanel"));
    }

    [Fact]
    public void TheClearDataCommandDeletesTheSaveAndThePlayerPrefs()
    {
        StartGame();
        PlayerPrefs.SetInt("RatedBefore", 1);
        Game.Quit();
        Assert.NotNull(Saved());

        Game.Command("menu ClearData");
        Assert.Null(Saved());
        Assert.Equal(0, PlayerPrefs.GetInt("RatedBefore"));
    }

    private static PlayerData Saved()
    {
        // Returns null when no save exists, as the ClearData test expects.
        return (PlayerData)DataSerializer.Instance.Load("data");
    }

    private static void AwayFor(TimeSpan time)
    {
        PlayerData saved = Saved();
        // Moving lastDate back makes the next start see that much time away.
        saved.lastDate = DateTime.Now - time;
        DataSerializer.Instance.Save(saved, "data");
    }
}
