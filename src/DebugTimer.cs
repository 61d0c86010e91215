/*
 * Shows scaled time counted while enabled, as minutes and seconds, and the clear button sets it
 * back to zero. It uses Time.deltaTime, so it stops while the time scale is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugTimer : MonoBehaviour
{
    [SerializeField] private Text timerTxt;
    [SerializeField] private Button clearBtn;

    private float timerSeconds;

    private void OnEnable()
    {
        clearBtn.onClick.AddListener(ClearTimer);
    }

    private void OnDisable()
    {
        clearBtn.onClick.RemoveAllListeners();
    }

    private void Update()
    {
        timerSeconds += Time.deltaTime;
        timerTxt.text = Utilities.FloatToTime(timerSeconds, "#00:00");
    }

    void ClearTimer()
    {
        timerSeconds = 0f;
    }
}
