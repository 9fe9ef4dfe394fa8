/*
 * One skin's serializable data; RandomSkin filters on availability and rarity, and UserData finds
 * skins by m_id.
 */
using System;
using UnityEngine;

[Serializable]
public class SkinSetting
{
    public int m_id;
    public string m_name;
    public Availability m_availability;
    public Rarity m_rarity;
    public int m_currencyPrice;
    public Sprite m_sprite;
    public Sprite m_icon;
    public string m_urlAndroid;
    public string m_urlIOS;
}
