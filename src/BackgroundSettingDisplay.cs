/*
 * Shows a background setting's sprite in a UI Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundSettingDisplay : MonoBehaviour
{
    public Image m_image;

    public void SetSetting(BackgroundSetting p_setting)
    {
        m_image.sprite = p_setting.m_sprite;
    }
}
