/*
 * While enabled, an OPEN_LEVEL_UP event shows the hidden panel, writes the current level into it
 * and plays a sound; the close button hides it again with a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level-up screen, opened from the top bar's level-up button.
/// </summary>
public class LevelUpPanel : MonoBehaviour
{
    [SerializeField] private GameObject panel;
    [SerializeField] private Text newLevelTxt;
    [SerializeField] private Button closeBtn;
    [SerializeField] private AudioClip openPanelSfx;
    [SerializeField] private AudioClip buttonClickSfx;

    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.OPEN_LEVEL_UP, OpenPanel);
        closeBtn.onClick.AddListener(ClosePanel);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.OPEN_LEVEL_UP, OpenPanel);
        // RemoveAllListeners clears every closeBtn listener, not only ClosePanel.
        closeBtn.onClick.RemoveAllListeners();
    }

    private void OpenPanel()
    {
        panel.SetActive(true);
        // A level of 4 shows "Level 4".
        newLevelTxt.text = "Level " + GameManager.Instance.level.ToString();
        AudioManager.Instance.PlaySfx(openPanelSfx);
    }

    private void ClosePanel()
    {
        panel.SetActive(false);
        AudioManager.Instance.PlaySfx(buttonClickSfx);
    }
}
