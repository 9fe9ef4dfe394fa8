/*
 * Lazily resolves the one scene instance of T; if several exist it destroys every copy, and when
 * none remains it creates a persistent new one.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				// try to find instance of class
				T[] list = FindObjectsOfType(typeof(T)) as T[];
				if (list.Length > 0) {
					if (list.Length == 1) {
						instance = list[0];
						instance.gameObject.name = typeof(T).Name;
					} else {
						Debug.LogError("Class " + typeof(T).Name + " exists multiple times in violation of singleton pattern. Destroying all copies");
						foreach (T obj in list) {
							Destroy(obj.gameObject);
						}
					}
				}

				// Also reached after duplicates were destroyed, since instance is still null then.
				if (instance == null)   //No instance found
				{
					GameObject go = new GameObject(typeof(T).Name, typeof(T));
					instance = go.GetComponent<T>();
					
					DontDestroyOnLoad(go);
				}
			}

			return instance;
		}

		// Replaces the cached instance without any checks.
		set {
			instance = value;
		}
	}
}
