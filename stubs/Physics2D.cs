// Stand-in for Unity's 2D physics: nothing is simulated; contacts come from the host.
namespace UnityEngine
{
    /// <summary>Physics is not simulated: a force only changes the body's velocity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public void AddForce(Vector2 force) { velocity = velocity + force; }
    }
}
