using UnityEngine;

/// <summary>
/// No analytics service is connected here: each event is written to the log.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    public void SendEvent(string eventName)
    {
        Debug.Log("Analytics event: " + eventName);
    }
}
