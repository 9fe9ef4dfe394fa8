/*
 * Sets a UI Text to the localized string for m_key once, when the object wakes up.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localize : MonoBehaviour {

	public Text m_text;
	public string m_key;

	void Awake()
	{
		m_text.text = LanguageManager.GetStringForKey(m_key);
	}
}
