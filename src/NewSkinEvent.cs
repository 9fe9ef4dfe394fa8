/*
 * Event that carries an unlocked skin's id and its unlock type.
 */
using UnityEngine;

public class NewSkinEvent
{
    public int m_id;
    public SkinUnlockType m_type;

    public NewSkinEvent(SkinUnlockType p_type, int p_id)
    {
        m_type = p_type;
        m_id = p_id;
    }
}
