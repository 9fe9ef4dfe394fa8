/*
 * Toggle button for music or effects mute. It reads the saved preference at Start, flips a local
 * copy on each press, swaps the sprite and writes the new value through AudioSystem.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mute : MonoBehaviour
{
    public MuteType m_type;
    public Image m_image;
    public Sprite m_on;
    public Sprite m_off;

    private bool _mute;

    void Start()
    {
        _mute = m_type == MuteType.Music ? Obdevel.Game.User.m_musicMute : Obdevel.Game.User.m_sfxMute;
        UpdateDisplay();
    }

    void UpdateDisplay()
    {
        m_image.sprite = _mute ? m_off : m_on;
    }

    public void SwitchMute()
    {
        _mute = !_mute;
        UpdateDisplay();
        if (m_type == MuteType.Music)
            AudioSystem.MuteMusic(_mute);
        else AudioSystem.MuteSFX(_mute);
    }
}
