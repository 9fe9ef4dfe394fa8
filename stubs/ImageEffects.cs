// Stand-in for the Standard Assets image effect BlurOptimized: a component that is enabled or not.
namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour { }
}
