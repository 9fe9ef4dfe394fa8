/*
 * Tracks how long the app spends in the background and manages the gift reminder notification. On
 * pause it records the time and schedules notification 1 for when the next gift is ready. On
 * resume it cancels that notification. After more than m_thresholdBackgroundReboot seconds away,
 * it also clears the pools and reloads the game scene. The Escape key sends the app to the
 * background on Android and quits on other platforms.
 */
using UnityEngine;
using System;

public class LocalNotificationSystem : MonoBehaviour
{
    /// <summary>
    /// Measured in the same units as the timestamp difference it is compared with, the same values
    /// the notification delay treats as seconds.
    /// </summary>
    public static int m_thresholdBackgroundReboot = 600;

    public static LocalNotificationSystem _instance;

    private int _timeStamp;

	// Use this for initialization
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            
            _timeStamp = Obdevel.Utils.Timestamp();

            NotificationSystem.Subscribe(this);
        }
    }

    public static void RegisterPush()
    {
    }
	
	void OnApplicationPause( bool pauseStatus )
	{
		if (_instance != null)
		{
            if (!pauseStatus)
            {
                //  Resume Game
                int backgroundDuration = Obdevel.Utils.Timestamp() - _instance._timeStamp;
                // Example: paused at 1000 and resumed at 1700 gives 700, which is above 600, so
                // the scene reloads. A gap of exactly 600 does not reload it.
                bool rebootGame = backgroundDuration > m_thresholdBackgroundReboot;
                if (rebootGame)
                {
                    PoolManager.ClearAll();
                    UnityEngine.SceneManagement.SceneManager.LoadScene("SceneGame");
                }
                MinigameSystem.m_loopDisplay = 0;
                // Records the time again on resume so the next background period is measured from
                // now.
                _instance._timeStamp = Obdevel.Utils.Timestamp();
                ClearLocalNotification();
            }
            else
            {
                //  Pausing Game
				_instance._timeStamp = Obdevel.Utils.Timestamp();
                AddLocalNotification();
			}
		}
	}
    
    void ClearLocalNotification()
    {
        LocalNotification.CancelNotification(1);
    }

    void AddLocalNotification()
    {
        // Cancels first so only one reminder with id 1 is ever pending. No reminder is scheduled
        // when the gift can already be claimed.
        ClearLocalNotification();
        if (GiftSystem.RemainingTime > 0)
        {
        LocalNotification.SendNotification(1, TimeSpan.FromSeconds(GiftSystem.RemainingTime), string.Empty, LanguageManager.GetStringForKey("notification.gift"));
        }
    }

	// Update is called once per frame
    public void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        { 
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
				activity.Call<bool>("moveTaskToBack", true);
			}
			else
			{
				Application.Quit();
			}
        }
		
    }

}
