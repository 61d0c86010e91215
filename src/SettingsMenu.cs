/*
 * Runs the settings panel: it opens on OPEN_SETTINGS_MENU, closes from two buttons, and lets the
 * player toggle vibration, sound and notifications. Each toggle hands the change to its manager
 * and then reads the saved progress flag back to pick the button sprite. Start sets the same
 * sprites from saved progress when the scene loads. The contact button builds a mailto link whose
 * body carries device and game details for support.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SettingsMenu : MonoBehaviour
{

    [SerializeField] private GameObject menuPanel;
    [SerializeField] private Button vibrationBtn;
    [SerializeField] private Button soundBtn;
    [SerializeField] private Button contactUsBtn;
    [SerializeField] private Button whatsNewBtn;
    [SerializeField] private Button notificationsBtn;
    [SerializeField] private Button closeBtn;
    [SerializeField] private Button backPanelBtn;
    [SerializeField] private AudioClip openPanelSfx;
    [SerializeField] private AudioClip closePanelSfx;
    [SerializeField] private AudioClip buttonClickSfx;
    [SerializeField] private Sprite toggleOn;
    [SerializeField] private Sprite toggleOff;
    [SerializeField] private Sprite toggleNotificationsOn;
    [SerializeField] private Sprite toggleNotificationsOff;
    
    private void OnEnable()
    {
        vibrationBtn.onClick.AddListener(ToggleVibration);
        soundBtn.onClick.AddListener(ToggleSound);
        contactUsBtn.onClick.AddListener(ContactUs);
        whatsNewBtn.onClick.AddListener(WhatsNew);
        notificationsBtn.onClick.AddListener (ToggleNotifications);
        EventManager.Instance.StartListening (EventKind.OPEN_SETTINGS_MENU, OpenSettingsMenu);
        closeBtn.onClick.AddListener(CloseSettingsMenu);
        backPanelBtn.onClick.AddListener(CloseSettingsMenu);
    }

    private void OnDisable()
    {
        vibrationBtn.onClick.RemoveAllListeners();
        soundBtn.onClick.RemoveAllListeners();
        contactUsBtn.onClick.RemoveAllListeners();
        whatsNewBtn.onClick.RemoveAllListeners();
        notificationsBtn.onClick.RemoveAllListeners();
        EventManager.Instance.StopListening (EventKind.OPEN_SETTINGS_MENU, OpenSettingsMenu);
        closeBtn.onClick.RemoveAllListeners();
        backPanelBtn.onClick.RemoveAllListeners();
    }

    private void Start()
    {
        if (GameManager.Instance.progress.vibrationOn)
        {           
            vibrationBtn.transform.GetComponent<Image>().sprite = toggleOn;
        } else {            
            vibrationBtn.transform.GetComponent<Image>().sprite = toggleOff;
        }

        if (GameManager.Instance.progress.sfxOn)
        {           
            soundBtn.transform.GetComponent<Image>().sprite = toggleOn;
        } else {            
            soundBtn.transform.GetComponent<Image>().sprite = toggleOff;
        }

        // Only the off state is set here, so the notifications button's sprite in the scene must
        // already be the on one.
        if (!GameManager.Instance.progress.notificationsOn)
        {
            notificationsBtn.transform.GetComponent<Image>().sprite = toggleNotificationsOff;
        }
    }

    private void OpenSettingsMenu()
    {
        menuPanel.SetActive (true);
        AudioManager.Instance.PlaySfx (openPanelSfx);
    }

    private void CloseSettingsMenu()
    {
        menuPanel.SetActive (false);
        AudioManager.Instance.PlaySfx (closePanelSfx);
    }

    private void ToggleVibration()
    {
        // The manager flips the flag first and the sprite is then chosen from the new value;
        // swapping these steps would show the old state.
        VibrationsManager.Instance.ToggleVibration();
        if (GameManager.Instance.progress.vibrationOn)
        {           
            vibrationBtn.transform.GetComponent<Image>().sprite = toggleOn;
        } else {            
            vibrationBtn.transform.GetComponent<Image>().sprite = toggleOff;
        }
        AudioManager.Instance.PlaySfx (buttonClickSfx);
    }

    private void ToggleSound()
    {
        AudioManager.Instance.ToggleSfx();
        if (GameManager.Instance.progress.sfxOn)
        {
            soundBtn.transform.GetComponent<Image>().sprite = toggleOn;
        } else {
            soundBtn.transform.GetComponent<Image>().sprite = toggleOff;
        }
        AudioManager.Instance.PlaySfx (buttonClickSfx);
    }

    private void ContactUs()
    {
        string emailAddress = "support@studio.example";

        string subject = MyEscapeURL("Idle Waterpark Feedback/Bug");
        // The leading blank lines leave room for the player's message above the appended details.
        // GameObject.Find needs an active object named Version with a Text component, or this line
        // throws.
        string body = MyEscapeURL("\n\n\n\n\nSystem info:" + SystemInfo.operatingSystem + "\nCoins:" + GameManager.Instance.softCurrency + "\nApp version:" + GameObject.Find("Version").GetComponent<Text>().text + "\nDevice:" + SystemInfo.deviceModel + "\nDevice resulution:" + Screen.currentResolution);

        Application.OpenURL("mailto:" + emailAddress + "?subject=" + subject + "&body=" + body);
    }

    private string MyEscapeURL(string url)
	{
		string result = WWW.EscapeURL(url).Replace("+","%20");
     	return result;
    }

    private void WhatsNew()
    {
        AudioManager.Instance.PlaySfx (buttonClickSfx);
    }

    private void ToggleNotifications()
    {
        // Same order as the other toggles: change the setting first, then read the flag to choose
        // the sprite.
        NotificationsManager.Instance.ToggleNotifications();
        if (GameManager.Instance.progress.notificationsOn)
        {
            notificationsBtn.transform.GetComponent<Image>().sprite = toggleNotificationsOn;
        } else {
            notificationsBtn.transform.GetComponent<Image>().sprite = toggleNotificationsOff;
        }
        AudioManager.Instance.PlaySfx (buttonClickSfx);
    }
}
