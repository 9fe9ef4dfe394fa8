using UnityEngine;

/// <summary>
/// Spins this object around its local z axis at m_speed degrees per second.
/// </summary>
public class AutoRotate : MonoBehaviour
{
    public float m_speed;

    private Transform _transform;
    private Vector3 _orientation;

    // Use this for initialization
    void Start ()
    {
        _transform = transform;
    }
    
    // Update is called once per frame
    void Update ()
    {
        // Reading the current angles back each frame keeps any x and y tilt.
        _orientation = _transform.localRotation.eulerAngles;
        _orientation.z += m_speed * Time.deltaTime;
        _transform.localRotation = Quaternion.Euler(_orientation);
    }
}
