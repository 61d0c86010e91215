using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One location in the locations panel. An unlocked location is switched to on click; the next
/// locked one is unlocked and switched to once the player's level has reached it.
/// </summary>
public class LocationButton : MonoBehaviour
{
    [SerializeField] private int locationNumber;
    [SerializeField] private Button button;
    [SerializeField] private Text label;

    /// <summary>
    /// The panel is hidden most of the time, so the button also refreshes whenever it is shown.
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.LEVEL_UP, UpdateButton);
        EventManager.Instance.StartListening(EventKind.LOCATION_SWITCHED, UpdateButton);
        button.onClick.AddListener(OnClick);
        UpdateButton();
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.LEVEL_UP, UpdateButton);
        EventManager.Instance.StopListening(EventKind.LOCATION_SWITCHED, UpdateButton);
        button.onClick.RemoveListener(OnClick);
    }

    private void UpdateButton()
    {
        int unlockedCount = GameManager.Instance.progress.locationProgressList.Count;
        LocationParameters location = GameManager.Instance.GetGlobalSettings().locations.Find(q => q.number == locationNumber);

        if (locationNumber < unlockedCount)
        {
            label.text = "Location " + locationNumber.ToString();
            button.interactable = true;
        }
        else
        {
            label.text = "Level " + location.unlocksAtLevel.ToString();
            button.interactable = locationNumber == unlockedCount && GameManager.Instance.level >= location.unlocksAtLevel;
        }
    }

    private void OnClick()
    {
        if (locationNumber >= GameManager.Instance.progress.locationProgressList.Count)
        {
            GameManager.Instance.UnlockLocation(locationNumber);
        }
        GameManager.Instance.SwitchLocation(locationNumber);
    }
}
