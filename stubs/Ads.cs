// Stand-in for the ad network's rewarded videos (UnityEngine.Advertisements). No ad is fetched or
// shown: a video is always loaded, and showing one writes a line to the log and reports it watched.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Rewarded video watched: " + placementId);
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
