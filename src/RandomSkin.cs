using System.Collections.Generic;
using Obdevel;

/// <summary>
/// Draws a Default skin, the kind the minigame hands out.
/// </summary>
public static class RandomSkin
{
    /// <summary>
    /// p_notOwned keeps to skins the player does not own; p_rare lets Rare skins in, else Common
    /// only. When that leaves none, any Default skin is drawn.
    /// </summary>
    public static SkinSetting GetRandom(bool p_notOwned = false, bool p_rare = false)
    {
        List<SkinSetting> skins = Game.Data.m_skins.FindAll(s => s.m_availability == Availability.Default && (p_rare || s.m_rarity == Rarity.Common) && (!p_notOwned || !Game.User.m_skins.Contains(s.m_id)));
        if (skins.Count == 0)
        {
            skins = Game.Data.m_skins.FindAll(s => s.m_availability == Availability.Default);
        }
        return skins[UnityEngine.Random.Range(0, skins.Count)];
    }
}
