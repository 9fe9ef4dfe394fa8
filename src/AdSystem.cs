/*
 * Shows video ads through two providers, Unity Ads and Vungle, and reports the outcome as
 * notifications. The first AdSystem to start becomes the static instance, initializes both SDKs
 * and subscribes. Rewarded requests go through DisplayAdVideo, which stores the requester in
 * _sender and sets _watching until a provider callback clears it. Those callbacks unmute audio,
 * reset the user's m_forcedAd and publish a VideoAdCompleteEvent carrying the sender back.
 * Skippable Unity videos take a separate path that publishes VideoAdSkippableCompleteEvent and
 * leaves _watching alone.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class VideoAdSkippableCompleteEvent
{
    public bool m_complete;

    public VideoAdSkippableCompleteEvent(bool p_complete)
    {
        this.m_complete = p_complete;
    }
}

/// <summary>
/// m_sender lets each listener tell whether the result answers its own request.
/// </summary>
public class VideoAdCompleteEvent
{
    public bool m_complete;
    public Object m_sender;

    public VideoAdCompleteEvent(bool p_complete, Object p_sender)
    {
        this.m_complete = p_complete;
        this.m_sender = p_sender;
    }
}

public class AdSystem : MonoBehaviour
{
    /// <summary>
    /// The parity of _loopAd picks the provider: even tries Unity Ads and odd tries Vungle.
    /// </summary>
    private static int _loopAd;
    private static bool _watching;
    private static AdSystem _instance;

    private Object _sender;

    void Start()
    {
        if (_instance == null)
        {
            _instance = this;
            Vungle.init("YOUR_VUNGLE_ANDROID_APP_ID", "YOUR_VUNGLE_IOS_APP_ID", string.Empty);
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
            NotificationSystem.Subscribe(this);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
    }

    /// <summary>
    /// The Vungle finish callback is attached only while this component is enabled.
    /// </summary>
    void OnEnable()
    {
        Vungle.onAdFinishedEvent += HandleAdComplete;
    }

    void OnDisable()
    {
        Vungle.onAdFinishedEvent -= HandleAdComplete;
    }

    public static bool IsReadyAdVideo()
    {
        return Advertisement.IsReady("rewardedVideo") || Vungle.isAdvertAvailable();
    }

    public static bool IsReadySkippableVideo()
    {
        return Advertisement.IsReady("video");
    }

    /// <summary>
    /// When the skippable placement is not ready, nothing is shown and no event is published.
    /// </summary>
    public static void DisplayAdSkippableVideo()
    {
        if (Advertisement.IsReady("video"))
        {
            var options = new ShowOptions { resultCallback = _instance.HandleShowResultSkippable };
            Advertisement.Show("video", options);
            AudioSystem.MuteAll(true);
        }
    }

    /// <summary>
    /// Requests made while _watching is set are dropped. Each pass checks the provider that matches
    /// the parity of _loopAd and then advances it, so successive ads alternate when both providers
    /// are ready. Example: _loopAd = 4 with Unity ready shows Unity and leaves 5. The next call
    /// tries Vungle first; if Vungle is unavailable, it moves to 6 and shows Unity. If neither is
    /// ready, all ten passes run and _loopAd grows by ten without changing parity. Nothing is shown
    /// and no event is published.
    /// </summary>
    public static void DisplayAdVideo(Object p_sender)
    {
        if (!_watching)
        {
            _instance._sender = p_sender;
            bool display = false;
            for (int i = 0; !display && i < 10; ++i)
            {
                if (Advertisement.IsReady("rewardedVideo") && _loopAd % 2 == 0)
                {
                    var options = new ShowOptions { resultCallback = _instance.HandleShowResult };
                    Advertisement.Show("rewardedVideo", options);
                    AudioSystem.MuteAll(true);
                    display = true;
                    _watching = true;
                }
                else if (Vungle.isAdvertAvailable() && _loopAd % 2 == 1)
                {
                    Vungle.playAd(false, string.Empty, 6);
                    AudioSystem.MuteAll(true);
                    display = true;
                    _watching = true;
                }

                ++_loopAd;
            }
        }
    }

    void HandleShowResultSkippable(ShowResult result)
    {
        Obdevel.Game.User.m_forcedAd = 0;
        AudioSystem.MuteAll(false);

        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                NotificationSystem.Publish(new VideoAdSkippableCompleteEvent(true));
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                NotificationSystem.Publish(new VideoAdSkippableCompleteEvent(false));
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                NotificationSystem.Publish(new VideoAdSkippableCompleteEvent(false));
                break;
        }
    }

    /// <summary>
    /// Vungle reports completion as IsCompletedView, so a partial view yields m_complete false.
    /// </summary>
    void HandleAdComplete(AdFinishedEventArgs p_arg)
    {
        _watching = false;
        Obdevel.Game.User.m_forcedAd = 0;
        AudioSystem.MuteAll(false);
        NotificationSystem.Publish(new VideoAdCompleteEvent(p_arg.IsCompletedView, _sender));
    }

    void HandleShowResult(ShowResult result)
    {
        _watching = false;
        Obdevel.Game.User.m_forcedAd = 0;
        AudioSystem.MuteAll(false);

        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                NotificationSystem.Publish(new VideoAdCompleteEvent(true, _sender));
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                NotificationSystem.Publish(new VideoAdCompleteEvent(false, _sender));
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                NotificationSystem.Publish(new VideoAdCompleteEvent(false, _sender));
                break;
        }
    }
}
