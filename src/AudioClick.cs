/*
 * Plays a back or confirm click sound on pointer down, chosen by m_negative.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioClick : MonoBehaviour, IPointerDownHandler
{
    public bool m_negative;

    public void OnPointerDown(PointerEventData ped)
    {
        AudioSystem.PlaySFX(m_negative ? "UIBack" : "UIOk");
    }
}
