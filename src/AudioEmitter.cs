/*
 * Plays a keyed effect on its own AudioSource. With m_random = 3 the key gets suffix 1 or 2, since
 * integer Random.Range excludes its maximum.
 */
using UnityEngine;

public class AudioEmitter : MonoBehaviour
{
    public AudioSource m_audioSource;
    public string m_key;
    public int m_random;

    public void Trigger()
    {
        if (m_random > 0)
        {
            AudioSystem.PlaySFX(m_key + Random.Range(1, m_random).ToString(), m_audioSource);
        }
        else
        {
            AudioSystem.PlaySFX(m_key, m_audioSource);
        }
    }
}
