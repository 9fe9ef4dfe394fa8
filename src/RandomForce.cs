using UnityEngine;

/// <summary>
/// Pushes its body in a random direction, within m_force on each axis, each time it is enabled.
/// </summary>
public class RandomForce : MonoBehaviour
{
    public Vector2 m_force;

    private void OnEnable()
    {
        GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-m_force.x, m_force.x), Random.Range(-m_force.y, m_force.y)));
    }
}
