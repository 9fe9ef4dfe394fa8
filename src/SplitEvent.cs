using UnityEngine;

/// <summary>
/// An item split, by the player or by another item, with the item's type and where it happened.
/// </summary>
public class SplitEvent
{
    public bool m_player;
    public int m_id;
    public Vector3 m_pos;

    public SplitEvent(bool p_player, int p_id, Vector3 p_pos)
    {
        m_player = p_player;
        m_id = p_id;
        m_pos = p_pos;
    }
}
