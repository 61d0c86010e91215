/*
 * Shows or hides an on-screen message panel via a static Instance that Awake points at the latest
 * awakened popup; the CanvasGroup's alpha and raycast blocking drive both visibility and click
 * blocking.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SimpleAndroidNotifications.Helpers
{
    /// <summary>
    ///     Helper class for showing notification messages and errors on screen.
    /// </summary>
    public class Popup : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public static Popup Instance;
        public Text Message;

        public void Awake()
        {
            Instance = this;
        }

        public void ShowMessage(string pattern, params object[] args)
        {
            // Formatting only when arguments are given lets a plain message containing literal
            // braces pass through, since string.Format would throw on them.
            if (args.Length > 0)
                pattern = string.Format(pattern, args);
            Message.text = pattern;
            CanvasGroup.blocksRaycasts = true;
            CanvasGroup.alpha = 1;
        }

        public void Hide()
        {
            CanvasGroup.blocksRaycasts = false;
            CanvasGroup.alpha = 0;
        }
    }
}
