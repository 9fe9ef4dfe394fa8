/*
 * Shows a skin by setting a SpriteRenderer's sprite from the skin's setting.
 */
using UnityEngine;

public class SkinDisplay : MonoBehaviour
{
    public SpriteRenderer m_renderer;

    public void SetSkin(SkinSetting p_setting)
    {
        m_renderer.sprite = p_setting.m_sprite;
    }
}
