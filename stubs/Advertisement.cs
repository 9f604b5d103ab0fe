// Stand-in for Unity Ads (an ad service, not its code): no network; ready once initialised, each
// show prints what it did and reports the video finished at once.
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
        public static bool isInitialized;

        public static void Initialize(string gameId)
        {
            isInitialized = true;
            Console.WriteLine("Unity Ads: started");
        }

        public static bool IsReady(string placementId = null) => isInitialized;

        public static void Show(string placementId = null, ShowOptions showOptions = null)
        {
            Console.WriteLine($"Unity Ads: {placementId ?? "video"} shown");
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
