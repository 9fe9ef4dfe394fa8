// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements): every placement is ready once
// initialised; showing an ad reports it and answers, as the network does, at the next frame with
// the result the stand-in is set to (Finished unless a test sets otherwise).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool _initialized;
        public static bool TestReady = true;
        public static ShowResult TestResult = ShowResult.Finished;

        public static void Initialize(string gameId) { _initialized = true; }
        public static bool IsReady(string placementId) { return _initialized && TestReady; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Host.Report("ad: " + placementId);
            ShowResult result = TestResult;
            Host.Later(() => showOptions.resultCallback?.Invoke(result));
        }
    }
}
