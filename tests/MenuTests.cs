/*
 * Exercises the settings toggles, the contact mail, the rate prompt, the debug buttons, the tap
 * effect and the popup of a started game. It clicks named buttons and reads both the screen text
 * and the log of sounds, vibrations and opened URLs. Settings toggles are checked through the
 * saved progress flags and through their effect on later actions: whether a click plays a sound
 * and whether an upgrade vibrates.
 */
using Assets.SimpleAndroidNotifications.Helpers;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void SettingsToggleSoundVibrationAndNotifications()
    {
        StartGame();
        Click("settingsBtn");
        Assert.Contains("[soundBtn] toggleOn", Screen);

        Click("soundBtn");
        Assert.False(GameManager.Instance.progress.sfxOn);
        Assert.Contains("[soundBtn] toggleOff", Screen);
        // With sound off, a click on another button must log no click sound.
        Click("whatsNewBtn");
        Assert.DoesNotContain("Sound: buttonClickSfx", log.ToString());
        // Turning sound back on plays the click sound for that same click.
        Click("soundBtn");
        Assert.Contains("Sound: buttonClickSfx", log.ToString());

        Click("vibrationBtn");
        Assert.Contains("[vibrationBtn] toggleOff", Screen);
        // Coins are added just before each speed upgrade, so whether a vibration is logged depends
        // only on the toggle.
        GameManager.Instance.AddSoftCurrency(30, 0);
        GameManager.Instance.UpgradeSpeed();
        Assert.DoesNotContain("Vibrate", log.ToString());
        Click("vibrationBtn");
        GameManager.Instance.AddSoftCurrency(60, 0);
        GameManager.Instance.UpgradeSpeed();
        Assert.Contains("Vibrate", log.ToString());

        Click("notificationsBtn");
        Assert.False(GameManager.Instance.progress.notificationsOn);
        Assert.Contains("[notificationsBtn] toggleNotificationsOff", Screen);
    }

    [Fact]
    public void ContactUsOpensAMailWithTheCoinsAndTheVersion()
    {
        StartGame();
        GameManager.Instance.AddSoftCurrency(1234, 0);
        Click("settingsBtn");
        Click("contactUsBtn");

        // The mail body is percent-encoded: %3A is a colon and %0A a line break, so the body reads
        // Coins:1234 and, on the next line, App version:1.0.
        Assert.Contains("Open URL: mailto:support@studio.example?subject=Idle%20Waterpark%20Feedback%2FBug&body=", log.ToString());
        Assert.Contains("Coins%3A1234%0AApp%20version%3A1.0", log.ToString());
    }

    [Fact]
    public void RatePromptOpensFiveSecondsAfterANewSlideFromLevelTwoUntilRated()
    {
        StartGame();
        // At location level 1, closing a new slide does not schedule the prompt.
        EventManager.Instance.TriggerEvent(EventKind.NEW_SLIDE_CLOSE);
        Engine.Run(5.5f);
        Assert.False(Shown("ratePanel"));

        Location.locationLevel = 2;
        EventManager.Instance.TriggerEvent(EventKind.NEW_SLIDE_CLOSE);
        // At 4.5 s the five-second delay has not passed yet; the extra 1 s passes it.
        Engine.Run(4.5f);
        Assert.False(Shown("ratePanel"));
        Engine.Run(1f);
        Assert.True(Shown("ratePanel"));
        Click("yesBtn");
        Assert.Contains("Open URL: market://details?id=com.studio.waterpark", log.ToString());

        // After Yes, the rated state outlasts a restart, so the prompt no longer opens.
        StartGame();
        Location.locationLevel = 2;
        EventManager.Instance.TriggerEvent(EventKind.NEW_SLIDE_CLOSE);
        Engine.Run(6f);
        Assert.False(Shown("ratePanel"));
    }

    [Fact]
    public void DebugButtonsAddCoinsAndResetProgress()
    {
        StartGame();
        Click("addMillionMoneyBtn");
        // The count-up runs over 0.35 s, so after 0.2 s it is past half way.
        Engine.Run(0.2f);
        // 571.42K is a point on the count-up toward one million, shown with two decimals and a K
        // suffix.
        Assert.Contains("coinsTxt: 571.42K", Screen);
        Click("addMoneyBtn");
        Engine.Run(0.5f);
        // addMoneyBtn adds a further amount, bringing the total to about 1.01M once the count-up
        // ends.
        Assert.Contains("coinsTxt: 1.01M", Screen);

        // With over a million coins the ticket upgrade succeeds, so the reset has a level 2 to
        // restore to 1.
        Click("upgradeTicketBtn");
        Click("resetBtn");
        Engine.Run(1f);

        Assert.Equal(0UL, Coins);
        Assert.Equal(1, Location.ticketLevel);
        Assert.Contains("coinsTxt: 0", Screen);
    }

    [Fact]
    public void DebugTimerCountsGameTimeUntilCleared()
    {
        // 65 s of game time is shown as minutes and seconds; only the 01:0 prefix is checked,
        // because the timer keeps running.
        StartGame(65f);
        Assert.Contains("timerTxt: 01:0", Screen);

        Click("clearBtn");
        Engine.Run(2.5f);
        // Clearing restarts the timer from zero, so 2.5 s later it reads 00:02.
        Assert.Contains("timerTxt: 00:02", Screen);
    }

    [Fact]
    public void ATapShowsAnEffectAtThatPointForAMoment()
    {
        StartGame();
        Game.Command("tap 100 200");

        GameObject effect = Obj("tapObj");
        Assert.True(effect.activeSelf);
        // The effect moves to the tapped point, its Animator gets the Start trigger, and it hides
        // again within half a second.
        Assert.Equal(100f, effect.transform.position.x);
        Assert.Contains("Start", effect.GetComponentInChildren<Animator>().triggers);
        Engine.Run(0.5f);
        Assert.False(effect.activeSelf);
    }

    [Fact]
    public void PopupShowsAMessageFormattedOnlyWithArgumentsAndHides()
    {
        StartGame();
        Popup.Instance.ShowMessage("Saved {0} coins", 5);
        Assert.Contains("Message: Saved 5 coins", Screen);
        Assert.Equal(1f, Popup.Instance.CanvasGroup.alpha);

        // Without arguments the text is shown as it is, so braces that are not a valid format are
        // kept.
        Popup.Instance.ShowMessage("{not a format}");
        Assert.Contains("Message: {not a format}", Screen);

        // Hiding sets the canvas group's alpha to 0 and stops it from catching raycasts.
        Popup.Instance.Hide();
        Assert.Equal(0f, Popup.Instance.CanvasGroup.alpha);
        Assert.False(Popup.Instance.CanvasGroup.blocksRaycasts);
    }
}
