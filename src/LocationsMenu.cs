/*
 * Shows and hides the locations panel. It opens on OPEN_LOCATIONS_MENU and closes from either
 * button or from a LOCATION_SWITCHED event. Every close raises CLOSE_LOCATIONS, so other listeners
 * learn of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationsMenu : MonoBehaviour
{
    [SerializeField] private GameObject panel;
    [SerializeField] private Button closeBtn;
    [SerializeField] private Button backgroundCloseBtn;
    [SerializeField] private AudioClip openPanelSfx;
    [SerializeField] private AudioClip buttonClickSfx;

    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.OPEN_LOCATIONS_MENU, OpenPanel);
        EventManager.Instance.StartListening(EventKind.LOCATION_SWITCHED, ClosePanel);
        closeBtn.onClick.AddListener(ClosePanel);
        backgroundCloseBtn.onClick.AddListener(ClosePanel);
    }

    void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.OPEN_LOCATIONS_MENU, OpenPanel);
        EventManager.Instance.StopListening(EventKind.LOCATION_SWITCHED, ClosePanel);
        // Listeners are added in OnEnable and removed here, so disabling and re-enabling the
        // object never registers a handler twice.
        closeBtn.onClick.RemoveAllListeners();
        backgroundCloseBtn.onClick.RemoveAllListeners();
    }

    void OpenPanel()
    {
        panel.SetActive(true);
        AudioManager.Instance.PlaySfx(openPanelSfx);
    }

    void ClosePanel()
    {
        panel.SetActive(false);
        // The click sound also plays when the close comes from a location switch rather than a
        // button.
        AudioManager.Instance.PlaySfx(buttonClickSfx);
        EventManager.Instance.TriggerEvent(EventKind.CLOSE_LOCATIONS);
    }

}
