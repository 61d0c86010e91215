/*
 * Drives a started game through location unlocking, the new-slide panel and the level-up screen,
 * and checks game state and screen text after each step. Each test uses GameTest's StartGame,
 * Click and Engine.Run. Prices are read through UpgradeTests' Rows and Label helpers.
 */
using UnityEngine;
using Xunit;

public class LocationAndPanelTests : GameTest
{
    [Fact]
    public void TheSecondLocationUnlocksAtItsLevelAndTheGameSwitchesThere()
    {
        StartGame();
        GameManager.Instance.AddSoftCurrency(500, 0);
        Engine.Run(0.5f);
        Click("locationsBtn");
        // While the location level is below 3, the unlock level shown in the label, the second
        // location's button is shown but switched off.
        Assert.Contains("[location1Btn (off)]", Screen);
        Assert.Contains("label: Level 3", Screen);

        // The LEVEL_UP event follows the level change so that location1Btn can be used before it
        // is clicked.
        Location.locationLevel = 3;
        EventManager.Instance.TriggerEvent(EventKind.LEVEL_UP);
        Click("location1Btn");
        Engine.Run(0.5f);

        Assert.Equal(1, GameManager.Instance.currentLocationNumber);
        Assert.Equal(3, GameManager.Instance.level);
        Assert.True(Shown("Location1"));
        Assert.False(Shown("Location0"));
        Assert.DoesNotContain("location1Btn", Screen);
        // The new location has its own progress: zero coins, ticket level 1 priced at 75 and a
        // first ornament priced at 600, against 25 and 200 in location 0.
        Assert.Contains("coinsTxt: 0", Screen);
        Assert.Contains("upgradeTicketBtnLevel: Level 1", Screen);
        Assert.Contains("upgradeTicketBtnPrice: 75", Screen);
        Assert.Equal("600", UpgradeTests.Label(UpgradeTests.Rows()[0], "priceTxt"));

        // A location number past the unlocked ones leaves the current location at 1.
        GameManager.Instance.SwitchLocation(2);
        Assert.Equal(1, GameManager.Instance.currentLocationNumber);
    }

    [Fact]
    public void ANewSlideOpensItsPanelAndClosingItBringsTheRatePrompt()
    {
        StartGame();
        // The rate prompt only follows a new slide from location level 2.
        Location.locationLevel = 2;
        GameManager.Instance.AddSoftCurrency(100, 0);
        Click("upgradeSlidesBtn");
        Assert.True(Shown("Slide1"));
        Assert.True(Obj("Slide1").transform.Find("dust").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Obj("NewSlidePanel").transform.Find("panel").gameObject.activeSelf);

        Click("closeBtn");
        Assert.False(Obj("NewSlidePanel").transform.Find("panel").gameObject.activeSelf);
        // The rate prompt opens about five seconds after the panel closes, so 5.5 s is enough.
        Engine.Run(5.5f);
        Assert.True(Shown("ratePanel"));
    }

    [Fact]
    public void ALevelUpRevealsTheButtonThatOpensTheLevelUpScreen()
    {
        StartGame();
        Assert.False(Shown("lvlUpBtn"));
        // 100 progress is enough to finish level 1, which reveals lvlUpBtn.
        GameManager.Instance.AddProgress(100);

        Click("lvlUpBtn");
        Assert.False(Shown("lvlUpBtn"));
        Assert.Contains("newLevelTxt: Level 2", Screen);
        Click("closeBtn");
        Assert.DoesNotContain("newLevelTxt", Screen);
    }
}
