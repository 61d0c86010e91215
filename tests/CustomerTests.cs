/*
 * Checks the customers on the first location: tickets paid and pooled customers reused, a line
 * whose capacity and pace upgrades change, the bus and speed boosters, an arrival callback
 * surviving a switched-off location, and rides paying after the last slide upgrade.
 */
using System.Collections.Generic;
using System.Linq;
using General.RoundBooster;
using UnityEngine;
using Xunit;

public class CustomerTests : GameTest
{
    [Fact]
    public void CustomersQueueRideAndPayTicketsAndComeBackThroughThePool()
    {
        StartGame(60f);

        // More than the first lobbyful of six pays, so customers came back and rode again.
        Assert.True(Coins > 30);
        Assert.Equal(0UL, Coins % 5);
        Assert.Equal(Coins, Location.locationLevelProgress);
        // For example, 40 coins are 8 tickets of 5, so fewer than 14 customer objects means the
        // same objects were used again.
        Assert.True(Customers().Count() < (int)Coins / 5 + 6);
    }

    [Fact]
    public void TheLineGrowsEveryPeriodUpToItsCapacityWhichUpgrades()
    {
        StartGame();
        // With the spawner off, 4 active customers after 11 seconds is the line at its first
        // capacity; 80 coins buys one capacity upgrade, and one more customer joins.
        Object.FindObjectOfType<CustomerSpawner>().enabled = false;
        Engine.Run(11f);
        Assert.Equal(4, Customers().Count(c => c.activeSelf));

        GameManager.Instance.AddSoftCurrency(80, 0);
        GameManager.Instance.UpgradeQueueCapacity();
        Engine.Run(2.5f);
        Assert.Equal(5, Customers().Count(c => c.activeSelf));
    }

    [Fact]
    public void AFasterCustomerFrequencyFillsTheLineSooner()
    {
        // Nine frequency upgrades, each paid with 10,000 coins, let the line reach 4 in 2.2
        // seconds instead of 11.
        StartGame(0.1f);
        Object.FindObjectOfType<CustomerSpawner>().enabled = false;
        for (int i = 0; i < 9; i++)
        {
            GameManager.Instance.AddSoftCurrency(10_000, 0);
            GameManager.Instance.UpgradeQueueFrequency();
        }

        Engine.Run(2.2f);
        Assert.Equal(4, Customers().Count(c => c.activeSelf));
    }

    [Fact]
    public void ABusloadGoesIntoTheLobbyPastItsCapacityOncePerActivation()
    {
        StartGame();
        // Index 2 is the booster that fills the lobby of six to twelve; starting it again without
        // stopping it leaves the count at 12/6.
        BoosterBase bus = RoundBoosterManager.Instance.GetBoosterByIndex(2);
        bus.StartEffect();
        Assert.Contains("billboardText: 12/6", Screen);

        bus.StartEffect();
        Assert.Contains("billboardText: 12/6", Screen);
    }

    [Fact]
    public void TheSpeedBoostShowsWalkingCustomersTheirSpeedParticles()
    {
        StartGame(3f);
        GameObject stars = Customers().Single(c => c.activeSelf).transform.Find("SpeedParticlesStars").gameObject;
        BoosterBase speed = RoundBoosterManager.Instance.GetBoosterByIndex(1);

        speed.StartEffect();
        Assert.True(stars.activeSelf);
        speed.StopEffect();
        Assert.False(stars.activeSelf);
    }

    [Fact]
    public void ACustomerSwitchedOffMidWalkStillActsOnArrival()
    {
        StartGame();
        Customer customer = Object.FindObjectOfType<CustomersObjectPool>().GetCustomer();
        customer.ActivateAgent(true);
        bool arrived = false;
        // At the stub agent's speed of 3.5 a second, the 7 units take 2 seconds, so the 3 seconds
        // after the switch leave room for the walk to go on.
        customer.SetDestination(customer.transform.position + new Vector3(0f, 0f, 7f), () => arrived = true);
        Engine.Run(0.5f);

        Obj("Location0").SetActive(false);
        Obj("Location0").SetActive(true);
        Engine.Run(3f);
        Assert.True(arrived);
    }

    [Fact]
    public void RidesStillPayAfterTheSlidesAreBoughtToTheLastLevel()
    {
        StartGame();
        GameManager.Instance.AddSoftCurrency(1_000_000, 0);
        for (int i = 0; i < 9; i++)
        {
            Click("upgradeSlidesBtn");
            Engine.Run(3f);
        }

        ulong coins = Coins;
        Engine.Run(60f);
        Assert.True(Coins > coins);
    }

    private static IEnumerable<GameObject> Customers()
    {
        return Engine.SceneObjects().Where(go => go.GetComponent<Customer>() != null && go.transform.root.name == "Location0");
    }
}
