/*
 * Asset holding shared game configuration read through Obdevel.Game.Data: UI sprites, skin,
 * background and mission lists, audio, rarity colours and the minigame price.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class GameData : ScriptableObject
{
    public string m_link;
    public Sprite m_iconBigPincer;
    public Sprite m_iconSlowMotion;
    public Sprite m_iconGold;
    public Sprite m_iconShield;
    public Sprite m_iconSpawn;
    public Sprite m_upgradeOn;
    public Sprite m_upgradeOff;
    /// <summary>
    /// Currency needed to play the minigame; InfoStack compares the user's balance with it.
    /// </summary>
    public int m_priceMinigame;
    /// <summary>
    /// Skin catalogue that InfoStack and Promote filter by availability, rarity and ownership.
    /// </summary>
    public List<SkinSetting> m_skins;
    public List<BackgroundSetting> m_backgrounds;
    public List<MissionData> m_missions;
    public Sprite m_button;
    public Sprite m_buttonLarge;
    public Sprite m_buttonDisabled;
    public Sprite m_buttonLargeDisabled;
    public GameObject m_shareSkin;
    public AudioDB m_audioDB;
    public Color m_colorRare;
    public Color m_colorLegendary;
    public Color m_colorSpecial;
    public Sprite m_hookDouble;
    public Sprite m_hookDoubleCatch;
    public Sprite m_hookNormal;
    public Sprite m_hookCatch;
    public Sprite m_hookIconDouble;
    public Sprite m_hookIconNormal;
    public GameSkinSetting m_defaultGameSkin;
}
