using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class GiftSystem : MonoBehaviour {

    public static int LastReward = 0;
    static int[] giftRewardTemplate = new[] { 150, 150, 150, 150, 150, 300, 300, 500 };
    
    static GiftSystem Instance;
    
    public static int Timer
    {
        get
        {
			if (Obdevel.Game.User.m_giftCounter == 0)
				return 180;
			else if (Obdevel.Game.User.m_giftCounter == 1)
				return 600;
            else
                return 3 * Obdevel.Utils.HOUR;
        }
    }
    public static int RemainingTime
    {
        get
        {
            int timeStamp = Obdevel.Utils.Timestamp();
            return Obdevel.Game.User.m_nextGiftTimestamp - timeStamp;
        }
    }
    
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            NotificationSystem.Subscribe(this);
        }
    }
    
    public static int Claim()
    {
        int reward = 0;
        if (RemainingTime <= 0)
        {
			if (Obdevel.Game.User.m_giftCounter <= 0)
				reward = 500;
			else
			{
	            if(Obdevel.Game.User.m_giftStack.Count == 0)
	                NewGiftStack();
	            
	            reward = Obdevel.Game.User.m_giftStack[0];
	            Obdevel.Game.User.m_giftStack.RemoveAt(0);
			}
            Obdevel.Game.User.m_nextGiftTimestamp = Obdevel.Utils.Timestamp() + Timer;
            Obdevel.Game.User.AddCurrency(reward);
            Obdevel.Game.User.m_giftCounter++;

            LastReward = reward;
        }
        
        return reward;
    }
    
    public static void NewGiftStack()
    {
        System.Random rnd = new System.Random();
        int[] giftRewards = giftRewardTemplate.OrderBy(x => rnd.Next()).ToArray();
        Obdevel.Game.User.m_giftStack.Clear();
        Obdevel.Game.User.m_giftStack.AddRange(giftRewards);
    }
    
    public static void UnlockPromoteSkin(SkinSetting p_setting)
    {
        if (p_setting != null)
        {

            float delay = .5f; //delay to unlock Skin, just after opening url.
#if UNITY_ANDROID
            Application.OpenURL(p_setting.m_urlAndroid);
#elif UNITY_IPHONE
            Application.OpenURL(p_setting.m_urlIOS);
#endif

            if (!Obdevel.Game.User.m_skins.Contains(p_setting.m_id))
            {
				Instance.StartCoroutine(Instance.Unlocking(delay, p_setting));
            }
        }
    }

	IEnumerator Unlocking( float p_delay, SkinSetting p_setting )
	{
		yield return new WaitForSeconds(p_delay);
		if (!Obdevel.Game.User.m_skins.Contains(p_setting.m_id))
        {
			Obdevel.Game.User.m_animationSkinUnlocked.Add(p_setting.m_id);
			NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Promotion, p_setting.m_id));
			SceneSystem.Load("SceneGame");
        }
	}
}
