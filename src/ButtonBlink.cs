/*
 * Sets the "Facebook" and "Blink" parameters of the attached Animator from the inspector flag and
 * a blink switch, reapplying them on each enable and on every SetEnable call.
 */
using UnityEngine;

public class ButtonBlink : MonoBehaviour {

    public bool m_isFacebook;
    bool _enable;

    void Awake()
    {
        _enable = true;
    }

    void OnEnable()
    {
        UpdateDisplay();
    }

    void UpdateDisplay()
    {
        Animator animator = GetComponent<Animator>();

        if (animator)
        {
            animator.SetBool("Facebook", m_isFacebook);
            animator.SetBool("Blink", _enable);
        }
    }

    public void SetEnable(bool p_enable)
    {
        _enable = p_enable;
        UpdateDisplay();
    }
}
