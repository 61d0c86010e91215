using UnityEngine;

public class VibrationsManager : Singleton<VibrationsManager>
{
    public void VibrateMedium()
    {
        // Does nothing while the saved vibrationOn flag is off.
        if (GameManager.Instance.progress.vibrationOn)
        {
            Handheld.Vibrate();
        }
    }

    public void ToggleVibration()
    {
        GameManager.Instance.progress.vibrationOn = !GameManager.Instance.progress.vibrationOn;
    }
}
