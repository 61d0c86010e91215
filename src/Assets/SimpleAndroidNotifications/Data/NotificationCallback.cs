namespace Assets.SimpleAndroidNotifications.Data
{
    /// <summary>
    ///     Parsed notification data used for callback functions.
    /// </summary>
    public class NotificationCallback
    {
        /// <summary>
        /// Plain data holder with no behaviour; the fields stay 0 and null until they are set.
        /// </summary>
        public int Id;
        public string Data;
    }
}
