/*
 * Keychain stub: reads always return null and writes always return false.
 */
using UnityEngine;

public static class KeychainWrapper
{
	public static string GetValue(string p_key)
	{
		return null;
	}

	public static bool SetValue(string p_value, string p_key)
	{
		return false;
	}
}
