// Stand-in for Unity's scene management (UnityEngine.SceneManagement) and event system
// (UnityEngine.EventSystems): a scene is a builder the host registered under its name; it is loaded
// at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
