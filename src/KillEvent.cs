using UnityEngine;

/// <summary>
/// The player hit a bomb at m_contact.
/// </summary>
public class KillEvent
{
    public Vector3 m_contact;

    public KillEvent(Vector3 p_contact)
    {
        m_contact = p_contact;
    }
}
