/*
 * Builds and manages the ornament menu. One element is created from a prefab for each ornament in
 * the current location's settings, and the whole set is rebuilt whenever the location switches.
 * Upgrades, soft-currency changes and level-ups are passed on to every element so each can refresh
 * its own button. The open event and the two close buttons only toggle the panel. Closing also
 * raises CLOSE_ORNAMENT_MENU so other listeners learn the menu has closed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrnamentsMenu : MonoBehaviour
{

    [SerializeField] private GameObject menuPanel;
    [SerializeField] private Button closeBtn;
    [SerializeField] private Button backPanelBtn;
    [SerializeField] private AudioClip openPanelSfx;
    [SerializeField] private AudioClip buttonClickSfx;
    [Space]
    [SerializeField] private GameObject menuElementPrefab;
    [SerializeField] private Transform menuScroll;
    /// <summary>
    /// Holds the elements built for the current location only; each rebuild replaces the list
    /// rather than clearing it.
    /// </summary>
    private List<OrnamentMenuElement> ornamentMenuElements = new List<OrnamentMenuElement>();
    
    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.UPGRADE_ORNAMENT, UpdateButtonStates); 
        EventManager.Instance.StartListening(EventKind.PLAYER_SOFT_CURRENCY_UPDATED, UpdateButtonStates); 
        EventManager.Instance.StartListening(EventKind.LEVEL_UP, UpdateButtonStates);
        EventManager.Instance.StartListening(EventKind.OPEN_ORNAMENT_MENU, OpenPanel); 
        EventManager.Instance.StartListening(EventKind.LOCATION_SWITCHED, LocationSwitched); 

        closeBtn.onClick.AddListener(ClosePanel);
        backPanelBtn.onClick.AddListener(ClosePanel);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.UPGRADE_ORNAMENT, UpdateButtonStates); 
        EventManager.Instance.StopListening(EventKind.PLAYER_SOFT_CURRENCY_UPDATED, UpdateButtonStates);        
        EventManager.Instance.StopListening(EventKind.LEVEL_UP, UpdateButtonStates);
        EventManager.Instance.StopListening(EventKind.OPEN_ORNAMENT_MENU, OpenPanel); 
        EventManager.Instance.StopListening(EventKind.LOCATION_SWITCHED, LocationSwitched); 

        // RemoveAllListeners drops every runtime listener on these buttons, not only ClosePanel.
        closeBtn.onClick.RemoveAllListeners();
        backPanelBtn.onClick.RemoveAllListeners();
    }


    private void Start() 
    {        
        // Builds the first set of elements; later rebuilds come only from LOCATION_SWITCHED.
        LocationSwitched();       
    }

    private void LocationSwitched() 
    {
        // destroy old menu elements
        if (ornamentMenuElements.Count > 0) 
        {
            for (int i = 0; i < ornamentMenuElements.Count; i++)
            {
              // Destroy takes effect at the end of the frame, so the old objects linger briefly;
              // the list is then swapped for a new one so no references to them remain.
              Destroy (ornamentMenuElements[i].gameObject);
            }
        }

        LocationSettings locationSettings = GameManager.Instance.GetCurrentLocationSettings();

        ornamentMenuElements = new List<OrnamentMenuElement>();

        for (int i = 0; i < locationSettings.ornaments.Count; i++)
        {
            // The prefab must carry an OrnamentMenuElement, or GetComponent returns null and
            // SetOrnament throws.
            OrnamentMenuElement menuElement = Instantiate ( menuElementPrefab, menuScroll ).GetComponent<OrnamentMenuElement>();
            menuElement.SetOrnament (locationSettings.ornaments[i], locationSettings);
            ornamentMenuElements.Add(menuElement);
        }
    }

    private void OpenPanel()
    {
        menuPanel.SetActive (true);
        AudioManager.Instance.PlaySfx (openPanelSfx);
    }

    private void UpdateButtonStates()
    {
        for (int i = 0; i < ornamentMenuElements.Count; i++)
        {
            ornamentMenuElements[i].UpdateButtonState();
        }
    }

    private void ClosePanel()
    {
        menuPanel.SetActive (false);
        AudioManager.Instance.PlaySfx (buttonClickSfx);
        EventManager.Instance.TriggerEvent (EventKind.CLOSE_ORNAMENT_MENU);
    }
}
