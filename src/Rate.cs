/*
 * Prompts the player to rate the app five seconds after a NEW_SLIDE_CLOSE event, unless they
 * already answered yes or never. A PlayerPrefs flag makes that answer permanent, while
 * canOpenPanel limits the prompt to once per 120 seconds within a session. Later only closes the
 * panel, so the prompt can return after the cooldown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rate : MonoBehaviour
{
    [SerializeField] private GameObject ratePanel;
    [SerializeField] private Button laterBtn;
    [SerializeField] private Button neverBtn;
    [SerializeField] private Button yesBtn;
    [SerializeField] private AudioClip openPanelSfx;
    [SerializeField] private AudioClip buttonClickSfx;

    private bool canOpenPanel = true;

    private void OnEnable()
    {
        EventManager.Instance.StartListening (EventKind.NEW_SLIDE_CLOSE, NewSlideClose);        
        laterBtn.onClick.AddListener(OnClickLater);
        neverBtn.onClick.AddListener(OnClickNever);
        yesBtn.onClick.AddListener(OnClickYes);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening (EventKind.NEW_SLIDE_CLOSE, NewSlideClose);        
        laterBtn.onClick.RemoveAllListeners();
        neverBtn.onClick.RemoveAllListeners();
        yesBtn.onClick.RemoveAllListeners();
    }

    private void NewSlideClose()
    {
        // GetInt returns 0 when the key has never been saved, so a new player is eligible.
        if (PlayerPrefs.GetInt ("RatedBefore") == 0)
        {
            if (canOpenPanel)
            {
                // Invoke calls by method name, so renaming OpenRate silently breaks the delay.
                Invoke ("OpenRate", 5f);
            }            
        }        
    }

    private void OpenRate()
    {
        // Below level 2 it returns before clearing canOpenPanel, so no cooldown starts and the
        // next slide close tries again.
        if (GameManager.Instance.level < 2) return;
        ratePanel.SetActive (true);
        AudioManager.Instance.PlaySfx (openPanelSfx);
        canOpenPanel = false;
        Invoke ("AllowOpenPanelNextTimeInSeconds", 120f);
    }

    private void AllowOpenPanelNextTimeInSeconds()
    {
        canOpenPanel = true;
    }    

    private void OnClickLater()
    {
        AudioManager.Instance.PlaySfx (buttonClickSfx);
        ratePanel.SetActive (false);
        AnalyticsManager.Instance.SendEvent ("RateLaterPressed");        
    }

    private void OnClickNever()
    {
        AudioManager.Instance.PlaySfx (buttonClickSfx);
        PlayerPrefs.SetInt ("RatedBefore", 1);
        ratePanel.SetActive (false);
        AnalyticsManager.Instance.SendEvent ("RateNeverPressed");
    }

    private void OnClickYes()
    {
        AudioManager.Instance.PlaySfx (buttonClickSfx);
        PlayerPrefs.SetInt ("RatedBefore", 1);
        // Opens the store page for this app's own identifier.
        Application.OpenURL ("market://details?id=" + Application.identifier);
        ratePanel.SetActive (false);
        AnalyticsManager.Instance.SendEvent ("RateYesPressed");
    }
}
