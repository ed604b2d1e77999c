// Plain stand-in for Unity Ads: always ready; Show "plays" no video and calls back at once with
// Result, Finished unless a test sets another.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public bool pause { get; set; }
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static ShowResult Result = ShowResult.Finished;

        public static bool isReady() { return true; }

        public static void Show(string zoneId, ShowOptions options)
        {
            Debug.Log("Unity Ads: video shown");
            if (options != null && options.resultCallback != null) options.resultCallback(Result);
        }
    }
}
