/// <summary>
/// Holds only the notifications setting: each ToggleNotifications call flips notificationsOn in
/// GameManager's progress.
/// </summary>
public class NotificationsManager : Singleton<NotificationsManager>
{
    public void ToggleNotifications()
    {
        GameManager.Instance.progress.notificationsOn = !GameManager.Instance.progress.notificationsOn;
    }
}
