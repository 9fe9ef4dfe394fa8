/*
 * On awake, shows the Android sprite in the assigned image when both references are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageOS : MonoBehaviour
{
    public Image m_image;

    public Sprite m_android;
    public Sprite m_iOS;

    void Awake()
    {
        if (m_image != null && m_android != null)
        {
            m_image.sprite = m_android;
        }
    }
}
