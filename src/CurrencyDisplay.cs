/*
 * Shows the user's currency as formatted text, drawn at Start unless m_disableInit is set, and
 * redrawn with an immediate "ScoreUp" animation on each CurrencyUpdateEvent it subscribes to.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyDisplay : MonoBehaviour {

    public Animator m_animator;
    public Text m_text;
    public bool m_disableInit;

    private void Start()
    {
        if (m_disableInit==false)
        {
            UpdateDisplay(); 
        }

        NotificationSystem.Subscribe(this);
    }

    public void HandleEvent(CurrencyUpdateEvent p_event)
    {
        UpdateDisplay();
        m_animator.CrossFade("ScoreUp", 0);
    }

    void UpdateDisplay()
    {
        m_text.text = Obdevel.Utils.FormatNumber(Obdevel.Game.User.m_currency);
    }
}
