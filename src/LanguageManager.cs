/*
 * Lazily loads a key-to-string dictionary for the device's system language, falling back to the
 * default language, and answers string lookups from it. The LanguageSettings asset is loaded from
 * Resources on first use and does the XML parsing.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageManager
{
	static private SystemLanguage defaultLanguage = SystemLanguage.English;
	static public SystemLanguage DefaultLanguage
	{
		get { return defaultLanguage; }
		set
		{
			if (value != defaultLanguage)
				defaultLanguage = value;
		}
	}

	static SystemLanguage currentSystemLanguage = SystemLanguage.Unknown;
	static public SystemLanguage CurrentLanguage
	{
		get 
		{ 
			// Reading the current language triggers loading first, so the value reflects whichever
			// language actually loaded.
			Init();
			return currentSystemLanguage; 
		}
	}

	static LanguageSettings languageSettings;
	static public LanguageSettings LanguageSettings
	{
		get
		{
			if (languageSettings == null)
			{
				languageSettings = UnityEngine.Resources.Load<LanguageSettings>("LanguageSettings");
				if (string.IsNullOrEmpty(languageSettings.m_selectedLanguage))
				{
					languageSettings.m_selectedLanguage = DefaultLanguage.ToString();
				}
			}
			return languageSettings;
		}
	}
	
	static Dictionary<string, string> _languageDictionary;
	
	static public void SetLanguage(SystemLanguage language)
	{
		// A language with no XML asset leaves both the current language and the dictionary
		// unchanged.
		Dictionary<string, string> dict = LanguageSettings.LoadLanguageXML(language.ToString());
		if ( dict != null )
		{
			currentSystemLanguage = language;
			_languageDictionary = dict;
		}
	}
	
	static public void Init()
	{
		// Runs only while no dictionary is loaded, so once a load succeeds, or after SetLanguage,
		// later calls do nothing.
		if ( _languageDictionary == null )
		{
			currentSystemLanguage = Application.systemLanguage;
			// We will load default Language as System Language
			Dictionary<string, string> dict = LanguageSettings.LoadLanguageXML(currentSystemLanguage.ToString());
			if ( dict != null )
			{
				_languageDictionary = dict;
			}
		}

		// A second attempt that runs only when the system language had no asset. If the default
		// language has none either, the dictionary stays null and lookups return their keys.
		if ( _languageDictionary == null )
		{
			// We will load default Language
			currentSystemLanguage = defaultLanguage;
			Dictionary<string, string> dict = LanguageSettings.LoadLanguageXML(currentSystemLanguage.ToString());
			if ( dict != null )
			{
				_languageDictionary = dict;
			}
		}
	}
	
	static public bool HasStringForKey( string p_key )
	{
		Init();

		if (string.IsNullOrEmpty(p_key))
			return false;
		
		if ( _languageDictionary != null && _languageDictionary.ContainsKey(p_key) )
			return true;
		
		return false;
	}
	
	static public string GetStringForKey(string p_key)
	{
		Init();

		if (string.IsNullOrEmpty(p_key))
			return string.Empty;
		
		if ( _languageDictionary == null )
			return p_key;
		
		if ( _languageDictionary.ContainsKey(p_key))
			return _languageDictionary[p_key];

		return p_key;
	}
}
