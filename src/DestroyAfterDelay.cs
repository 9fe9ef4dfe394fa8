using UnityEngine;

/// <summary>
/// Removes its GameObject m_delay seconds after Start.
/// </summary>
public class DestroyAfterDelay : MonoBehaviour
{
    public float m_delay;
    
    // Start is called before the first frame update
    void Start()
    {
        // A delay of zero destroys the object at the end of this frame.
        Destroy(gameObject, m_delay);
    }
}
