/*
 * Loads a named scene through SceneSystem, either on demand or automatically after m_autoLoad
 * seconds.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour {

	public string m_sceneName;
	public float m_autoLoad;

	public void Start()
	{
		// A value of zero or below turns the automatic load off.
		if (m_autoLoad > 0f)
		{
			Invoke("Load", m_autoLoad);
		}
	}

	public void Load()
	{
		SceneSystem.Load(m_sceneName);
	}
}
