// Stand-in for the ads service (UnityEngine.Advertisements): ready; Show prints the placement and
// reports Finished to the result callback. A test's own call may set it not ready or set the result.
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
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;

        internal static void Reset()
        {
            ready = true;
            result = ShowResult.Finished;
        }

        public static bool IsReady()
        {
            return ready;
        }

        public static bool IsReady(string placementId)
        {
            return ready;
        }

        public static void Show()
        {
            Show("video", null);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            EngineLoop.Print("Ad shown: " + placementId);
            options?.resultCallback?.Invoke(result);
        }
    }
}
