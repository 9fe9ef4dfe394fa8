using System;
using UnityEngine;

[Serializable]
public class BackgroundSetting
{
    public string m_id;
    /// <summary>
    /// Number of owned skins that unlocks it; zero or less never unlocks it this way.
    /// </summary>
    public int m_unlockThreshold;
    public Sprite m_sprite;
}
