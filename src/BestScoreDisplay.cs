/*
 * Shows the user's best score, refreshing on each BestScoreUpdateEvent after subscribing in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestScoreDisplay : MonoBehaviour
{
    public Text m_text;

    void Start()
    {
        UpdateDisplay();
        NotificationSystem.Subscribe(this);
    }

    public void UpdateDisplay()
    {
        m_text.text = Obdevel.Game.User.m_bestScore.ToString();
    }

    public void HandleEvent(BestScoreUpdateEvent p_event)
    {
        UpdateDisplay();
    }
}
