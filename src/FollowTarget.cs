/*
 * Copies a target transform's world position onto this object each frame, optionally keeping its
 * own z; SetTarget swaps the target, and a null target stops following.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    private Transform _transform;
    public Transform m_target;
    
    public bool m_ignoreZ = false;
    private Vector3 _pos;

    // Start is called before the first frame update
    void Start()
    {
        _transform = transform;
    }

    public void SetTarget(Transform p_target)
    {
        m_target = p_target;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (m_target != null)
        {
            if (m_ignoreZ)
            {
                _pos = m_target.position;
                // Only x and y follow the target; z keeps this object's current value.
                _pos.z = _transform.position.z;
                _transform.position = _pos;
            } else
            {
                _transform.position = m_target.position;
            }
        }
    }
}
