/*
 * An asset that holds the selected language name and a list of unique keys, and parses a language
 * XML file from Resources/Languages into a key-to-text dictionary.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


[CreateAssetMenu]
[Serializable]
public class LanguageSettings : ScriptableObject
{
	[HideInInspector] public string m_selectedLanguage;
	
	List<string> _keys = new List<string>();
	public List<string> Keys { get {return _keys;} }

	public void AddKey(string p_key)
	{
		if (!_keys.Contains(p_key))
		{
			_keys.Add(p_key);
		}
	}

	public Dictionary<string, string> LoadLanguageXML(string p_language = null)
	{
		if (string.IsNullOrEmpty(p_language))
			p_language = m_selectedLanguage;
		Dictionary<string, string> dict = null;
		List<TextAsset> assets = UnityEngine.Resources.LoadAll<TextAsset>("Languages/").ToList();
		// Matches on the asset name, for example "French" for SystemLanguage.French.ToString(). If
		// no asset matches, the method returns null.
		TextAsset asset = assets.Find(l => l.name == p_language);
		if ( asset != null)
		{
			dict = new Dictionary<string, string>();
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(asset.text);

			XmlElement rootNode = xmlDoc.DocumentElement;
			foreach (XmlElement child in rootNode.ChildNodes)
			{
				// Each child element's Key attribute becomes the key and its inner text becomes
				// the value. A repeated Key makes Dictionary.Add throw.
				dict.Add(child.Attributes["Key"].Value, child.InnerText);
			}
		}
		return dict;
	}
}
