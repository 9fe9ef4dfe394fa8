// Stand-in for the Vungle ads plug-in: ready once initialised; playing an ad reports it and
// answers at the next frame with a completed view unless a test sets otherwise.
using System;

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    static bool _initialized;
    public static bool TestReady = true;
    public static bool TestCompleted = true;

    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string androidAppId, string iosAppId, string windowsAppId) { _initialized = true; }
    public static void onPause() { }
    public static void onResume() { }
    public static bool isAdvertAvailable() { return _initialized && TestReady; }

    public static void playAd(bool incentivized, string user, int orientation)
    {
        UnityEngine.Host.Report("ad: vungle");
        var args = new AdFinishedEventArgs { IsCompletedView = TestCompleted };
        UnityEngine.Host.Later(() => onAdFinishedEvent?.Invoke(args));
    }
}
