/*
 * While enabled, a NEW_SLIDE event shows the panel with a sound; the close button hides it, plays
 * a click and raises NEW_SLIDE_CLOSE.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Announces a newly opened slide; closing it may bring the rating prompt.
/// </summary>
public class NewSlidePanel : MonoBehaviour
{
    [SerializeField] private GameObject panel;
    [SerializeField] private Button closeBtn;
    [SerializeField] private AudioClip openPanelSfx;
    [SerializeField] private AudioClip buttonClickSfx;

    private void OnEnable()
    {
        EventManager.Instance.StartListening(EventKind.NEW_SLIDE, OpenPanel);
        closeBtn.onClick.AddListener(ClosePanel);
    }

    private void OnDisable()
    {
        EventManager.Instance.StopListening(EventKind.NEW_SLIDE, OpenPanel);
        closeBtn.onClick.RemoveAllListeners();
    }

    private void OpenPanel()
    {
        panel.SetActive(true);
        AudioManager.Instance.PlaySfx(openPanelSfx);
    }

    private void ClosePanel()
    {
        panel.SetActive(false);
        AudioManager.Instance.PlaySfx(buttonClickSfx);
        // NEW_SLIDE_CLOSE is raised only after the panel is hidden, so its listeners find it
        // closed.
        EventManager.Instance.TriggerEvent(EventKind.NEW_SLIDE_CLOSE);
    }
}
