/*
 * Keeps the player's progress as plain serializable fields, whose initialisers give a new player's
 * starting state, plus helpers that read or change it. AddCurrency is the one place that changes
 * the spendable balance and the running count together, and MissionCurrent and SkinSelected turn
 * stored values into objects, or into null when there is nothing to return.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved state. Game saves it with JsonUtility, encrypted, in Path.
/// </summary>
[Serializable]
public class UserData
{
    public List<int> m_skins = new List<int> { 1 };
    public List<string> m_backgrounds = new List<string> { "bg01" };
    public int m_skinSelected;
    public string m_backgroundSelected;
    public List<int> m_animationSkinUnlocked = new List<int>();
    public List<string> m_animationBackgroundUnlocked = new List<string>();
    public List<int> m_adRewardStack = new List<int>();
    public List<int> m_giftStack = new List<int>();
    public List<MissionData> m_missionStack = new List<MissionData>();
    public Mission m_mission;
    public bool m_musicMute;
    public bool m_sfxMute;
    public bool m_localNotificationReminderAsked;
    public int m_currency;
    public int m_currencyCount;
    public int m_bestScore;
    public int m_nextGiftTimestamp;
    public int m_nextMissionTimestamp = -1;
    public int m_minigameCount;
    public int m_missionCount;
    public int m_gameCounter;
    public int m_giftCounter;
    public int m_forcedAd;
    public int m_forcedAdCounter;
    public int m_purchaseCount;
    public int m_playTime;
    public int m_shareCount;
    public int m_adWatchCount;
    public int m_deadCount;
    public int m_minigameFailCount;
    public int m_adRewardCounter;
    public int m_newSkin;

    public static string Path
    {
        get { return System.IO.Path.Combine(Application.persistentDataPath, "user.dat"); }
    }

    /// <summary>
    /// Owning skin 35 doubles every gain. m_currencyCount keeps the lifetime total.
    /// </summary>
    public void AddCurrency(int p_value)
    {
        if (m_skins.Contains(35))
        {
            // The doubled amount goes into both totals: AddCurrency(10) with skin 35 owned adds 20
            // to m_currency and 20 to m_currencyCount, and a negative value is doubled as well.
            p_value *= 2;
        }
        m_currency += p_value;
        m_currencyCount += p_value;
    }

    /// <summary>
    /// A saved empty mission counts as none.
    /// </summary>
    public Mission MissionCurrent
    {
        get
        {
            if (m_mission != null && !string.IsNullOrEmpty(m_mission.m_missionData))
            {
                return m_mission;
            }
            return null;
        }
    }

    public SkinSetting SkinSelected
    {
        // List.Find gives null when no skin in Game.Data has the selected id; note that
        // m_skinSelected starts at 0, while the owned list starts with skin 1.
        get { return Obdevel.Game.Data.m_skins.Find(s => s.m_id == m_skinSelected); }
    }
}
