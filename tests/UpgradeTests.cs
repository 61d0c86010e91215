/*
 * Tests the upgrade buttons, the castle menu and its notice, and the ornament menu rows. Each test
 * buys levels with coins granted through AddSoftCurrency, then checks levels, coin balances and
 * button states. Rows, Label and Buy find ornament rows among the scene objects and read each
 * row's child Text or Button by name. LocationAndPanelTests reuses Rows and Label.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : GameTest
{
    [Fact]
    public void UpgradeButtonsShowPricesAndBuyALevelOnlyWithEnoughCoins()
    {
        StartGame();
        Assert.Contains("[upgradeTicketBtn (off)]", Screen);
        Assert.Contains("upgradeTicketBtnPrice: 25", Screen);
        // When the button is not interactable, Click returns a message instead of acting; here 0
        // coins are short of the price of 25.
        Assert.Equal("upgradeTicketBtn is not interactable", Click("upgradeTicketBtn"));

        GameManager.Instance.AddSoftCurrency(30, 0);
        Click("upgradeTicketBtn");

        Assert.Equal(2, Location.ticketLevel);
        // 30 minus the price of 25 leaves 5 coins, and the price for the next level is 42.
        Assert.Equal(5UL, Coins);
        Assert.Contains("upgradeTicketBtnLevel: Level 2", Screen);
        Assert.Contains("upgradeTicketBtnPrice: 42", Screen);
        // Ticket level 2 raises the price each customer pays to 7.
        Assert.Equal(7, Object.FindObjectOfType<CustomerSpawner>().GetTicketPrice());
    }

    [Fact]
    public void TheLastLevelShowsMaxAndIsNotBoughtAgain()
    {
        StartGame();
        // Level 9 is one below the cap of 10, so a single purchase reaches it.
        Location.slidingPeriodLevel = 9;
        GameManager.Instance.AddSoftCurrency(1_000_000, 0);
        Click("upgradeSpeedBtn");

        Assert.Equal(10, Location.slidingPeriodLevel);
        Assert.Contains("upgradeSpeedBtnPrice: MAX", Screen);
        Assert.Contains("[upgradeSpeedBtn (off)]", Screen);
        // Calling the upgrade directly at the cap still leaves the level at 10, even with coins to
        // spare.
        GameManager.Instance.UpgradeSpeed();
        Assert.Equal(10, Location.slidingPeriodLevel);
    }

    [Fact]
    public void CastleMenuUpgradesTheLobbyAndClosesWithItsButton()
    {
        StartGame();
        Click("castleBtn");
        Assert.Contains("lobbyLevel: 1/10", Screen);
        Assert.Contains("uLobbyCapacityBtnPrice: 100", Screen);
        Assert.Contains("[uLobbyCapacityBtn (off)]", Screen);

        GameManager.Instance.AddSoftCurrency(100, 0);
        Click("uLobbyCapacityBtn");

        Assert.Equal(2, Location.lobbyCapacityLevel);
        Assert.Equal(0UL, Coins);
        Assert.Contains("lobbyLevel: 2/10", Screen);
        Assert.Contains("uLobbyCapacityBtnPrice: 150", Screen);
        // The billboard's second number follows lobby capacity, going from 6 to 8.
        Assert.Contains("billboardText: 6/8", Screen);
        Click("closeBtn");
        Assert.DoesNotContain("lobbyLevel", Screen);
    }

    [Fact]
    public void CastleNoticeShowsOnceWhenAnUpgradeIsAffordableFromSlideLevelSeven()
    {
        StartGame();
        GameManager.Instance.AddSoftCurrency(1000, 0);
        // Below slide level 7, an affordable upgrade raises no notice.
        Assert.False(Shown("castleUpgradeNotification"));

        Location.slidesLevel = 7;
        GameManager.Instance.AddSoftCurrency(1000, 0);
        Assert.True(Shown("castleUpgradeNotification"));
        Assert.True(Find<Animator>("castlePlusAnimator").enabled);

        // After a castle upgrade is bought, the notice stays hidden even when coins are added
        // again.
        GameManager.Instance.UpgradeLobbyCapacity();
        GameManager.Instance.AddSoftCurrency(1000, 0);
        Assert.False(Shown("castleUpgradeNotification"));
    }

    [Fact]
    public void OrnamentRowsBuyLevelsWithinTheirLevelAndPriceLimits()
    {
        StartGame();
        Click("ornamentBtn");
        OrnamentMenuElement[] rows = Rows();
        Assert.Equal(9, rows.Length);
        Assert.Equal("Ice cream", Label(rows[0], "nameTxt"));
        Assert.Equal("Not built yet", Label(rows[0], "descriptionTxt"));
        Assert.Equal("200", Label(rows[0], "priceTxt"));
        Assert.False(Buy(rows[0]).interactable);

        GameManager.Instance.AddSoftCurrency(200, 0);
        Assert.True(Buy(rows[0]).interactable);
        // With exactly 200 coins, the first row can be bought but the fourth stays off.
        Assert.False(Buy(rows[3]).interactable);
        // The click by name lands on the first row's upgradeBtn, as the ice-cream level below
        // shows.
        Click("upgradeBtn");

        Assert.Equal(1, Location.ornamentLevels["IceCream"]);
        Assert.Equal(0UL, Coins);
        Assert.Equal("Level 1 of 3", Label(rows[0], "descriptionTxt"));
        Assert.Equal("activeSprite", rows[0].transform.Find("icon").GetComponent<Image>().sprite.name);

        // At level 3, the row's top level, the row shows MAX and stays off however many coins
        // there are.
        Location.ornamentLevels["IceCream"] = 3;
        GameManager.Instance.AddSoftCurrency(1_000_000, 0);
        Assert.Equal("MAX", Label(rows[0], "priceTxt"));
        Assert.False(Buy(rows[0]).interactable);
    }

    [Fact]
    public void TheReplaceCommandSwapsTheSixthAndSeventhOrnamentsInTheMenu()
    {
        StartGame();
        Game.Command("menu Replace");
        // The swap appears only after LOCATION_SWITCHED and one engine step, when the menu lays
        // out its rows again.
        EventManager.Instance.TriggerEvent(EventKind.LOCATION_SWITCHED);
        Engine.Step();

        OrnamentMenuElement[] rows = Rows();
        Assert.Equal("Lighthouse", Label(rows[5], "nameTxt"));
        Assert.Equal("Stones", Label(rows[6], "nameTxt"));
    }

    internal static OrnamentMenuElement[] Rows()
    {
        // Rows come in scene-object order, which the tests rely on when they index rows by
        // position.
        return Engine.SceneObjects().Select(go => go.GetComponent<OrnamentMenuElement>()).Where(row => row != null).ToArray();
    }

    internal static string Label(OrnamentMenuElement row, string name)
    {
        // The row must have a child with this name that holds a Text component.
        return row.transform.Find(name).GetComponent<Text>().text;
    }

    private static Button Buy(OrnamentMenuElement row)
    {
        return row.transform.Find("upgradeBtn").GetComponent<Button>();
    }
}
