/*
 * Shows a skin's name and sprite in a UI Text and Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinSettingDisplay : MonoBehaviour
{
    public Text m_name;
    public Image m_image;

    public void SetSetting(SkinSetting p_setting)
    {
        m_name.text = p_setting.m_name;
        m_image.sprite = p_setting.m_sprite;
    }
}
