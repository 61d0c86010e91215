/*
 * Plays the game through GameTest's helpers and checks the boosts: the ten-minute double profit
 * button, the timed round booster offer and its withdrawal, two watched round boosters in turn,
 * and the drone's reward in its two modes.
 */
using General.RoundBooster;
using UnityEngine;
using Xunit;

public class BoostTests : GameTest
{
    [Fact]
    public void TenMinuteBoostDoublesTicketsAfterTheAdUntilItEnds()
    {
        StartGame();
        Click("doubleProfit10MinsBtn");
        // One frame runs before the checks, and by then the ticket price of 10 is the doubled one.
        Engine.Step();

        Assert.Equal(2, BoostButtons.cashMultiplier);
        Assert.Equal(10, Object.FindObjectOfType<CustomerSpawner>().GetTicketPrice());
        Assert.Contains("double10MinTxt: 09:59", Screen);
        Assert.Contains("[doubleProfit10MinsBtn (off)]", Screen);

        // 600 seconds is the full ten minutes, after which the multiplier, the timer and the
        // button are back to normal.
        Engine.Run(600f);
        Assert.Equal(1, BoostButtons.cashMultiplier);
        Assert.False(Shown("doubleTimer"));
        Assert.Contains("[doubleProfit10MinsBtn]", Screen);
    }

    [Fact]
    public void RoundBoosterOfferAppearsEveryFortySecondsAndIsWithdrawnUnwatched()
    {
        StartGame();
        Engine.Run(38f);
        Assert.False(Shown("parent"));

        // With the 1 second of StartGame, the clock reads 39 seconds at the first check and 42 at
        // the second, either side of the 40-second offer.
        Engine.Run(3f);
        Assert.True(Shown("parent"));
        Assert.Equal("CircleSprite", Find<UnityEngine.UI.Image>("videoWaitingProgressbar").sprite.name);

        Engine.Run(31f);
        Assert.Contains("SlideOut", Find<Animator>("parent").triggers);
        // The offer was withdrawn during those 31 seconds, so this click leaves the multiplier at
        // 1.
        Click("watchVideoBtn");
        Assert.Equal(1, BoostButtons.cashMultiplier);
    }

    [Fact]
    public void WatchedRoundBoostersRunTheirEffectsInTurn()
    {
        StartGame();
        RoundBoosterManager.Instance.ShowBooster();
        Click("watchVideoBtn");
        Assert.Equal(2, BoostButtons.cashMultiplier);
        Assert.True(Shown("TimerIndicator"));
        Engine.Run(31f);
        Assert.Equal(1, BoostButtons.cashMultiplier);

        RoundBoosterManager.Instance.ShowBooster();
        Click("watchVideoBtn");
        Assert.Equal(2f, Time.timeScale);
        Engine.Run(31f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheDroneFliesFromLevelTwoAndPaysItsRewardInBothModes()
    {
        StartGame();
        Location.locationLevel = 2;
        Engine.Run(61f);
        Assert.Contains("[droneBtn]", Screen);

        // Slide price 100 x 1.2: a tenth of it, or all of it for an ad.
        ulong coins = Coins;
        Click("droneBtn");
        Assert.Contains("rewardOriginalTxt: 12", Screen);
        Assert.Contains("reward10xTxt: 120", Screen);
        Click("get10xRewardBtn");
        Assert.Equal(coins + 120, Coins);
        Assert.False(Shown("droneReward10xPanel"));

        // Switches the drone to the mode that shows the full reward and pays it when the panel is
        // closed.
        Find<Drone>("Drone").SetDroneX10Reward(false);
        Engine.Run(62f);
        coins = Coins;
        Click("droneBtn");
        Assert.Contains("rewardTxt: 120", Screen);
        Click("closeRewardBtn");
        Assert.Equal(coins + 120, Coins);
    }
}
