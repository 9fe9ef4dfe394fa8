/*
 * Shows a button as enabled or disabled by setting the Animator's "Disable" parameter and swapping
 * the background sprite among four shared game-data sprites, chosen by m_small and the enabled
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDisplay : MonoBehaviour {

    public Image m_background;
    public Image m_shadow;
    public bool m_small;

    Animator _animator;

    /// <summary>
    /// Starts false, so a button whose SetEnable is never called shows as disabled after Start; a
    /// call made before Start is kept and applied there.
    /// </summary>
    bool _enabled;

    public void SetEnable(bool p_enable)
    {
        _enabled = p_enable;
        UpdateDisplay();
    }

    void Start()
    {
        _animator = GetComponent<Animator>();
        UpdateDisplay();
	}

    void UpdateDisplay()
    {
        if (_animator != null )
        {
            _animator.SetBool("Disable", !_enabled);
        }

        if (_enabled)
        {
            if (m_background != null)
            {
                m_background.sprite = m_small? Obdevel.Game.Data.m_button : Obdevel.Game.Data.m_buttonLarge;
            }
        }
        else
        {
            if (m_background != null)
            {
                m_background.sprite = m_small ? Obdevel.Game.Data.m_buttonDisabled : Obdevel.Game.Data.m_buttonLargeDisabled;
            }
        }
    }
}
