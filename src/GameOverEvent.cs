/*
 * Defines plain event payloads for a run: death with its contact point, game start with a delay
 * flag, collection, score update, and game over with its totals.
 */
using UnityEngine;

public class DeathEvent
{
    public Vector3 m_contact;

    public DeathEvent(Vector3 p_contact)
    {
        m_contact = p_contact;
    }
}

public class StartGameEvent
{
    public bool m_delay;

    public StartGameEvent(bool p_delay)
    {
        m_delay = p_delay;
    }
}

public class CollectEvent
{

}

public class ScoreUpdateEvent
{
    public bool m_newBestScore;

    public ScoreUpdateEvent(bool p_newBestScore)
    {
        m_newBestScore = p_newBestScore;
    }
}

public class GameOverEvent
{
    public int m_score;
    public bool m_newBestScore;
    public int m_itemCount;
    public int m_currencyCount;
    public int m_timer;
    public bool m_displayForcedAd;

    /// <summary>
    /// Currency count comes before item count here, unlike the field order; the timer is truncated
    /// to an int, so 12.9 becomes 12.
    /// </summary>
    public GameOverEvent(int p_score, bool p_newBestScore, int p_currencyCount, int p_itemCount, float p_timer, bool p_displayForcedAd)
    {
        m_displayForcedAd = p_displayForcedAd;
        m_score = p_score;
        m_newBestScore = p_newBestScore;
        m_itemCount = p_itemCount;
        m_currencyCount = p_currencyCount;
        m_timer = (int)p_timer;
    }
}
