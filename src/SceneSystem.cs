/*
 * Loads a scene by name through Unity's SceneManager, replacing the open scenes.
 */
using UnityEngine.SceneManagement;

public static class SceneSystem
{
    public static void Load(string p_scene)
    {
        SceneManager.LoadScene(p_scene);
    }
}
