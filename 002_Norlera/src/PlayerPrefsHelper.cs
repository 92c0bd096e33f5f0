using UnityEngine;

/// <summary>
/// Bool switches kept in PlayerPrefs as "1" or "0"; a key never set gives the default.
/// </summary>
public static class PlayerPrefsHelper
{
	public static bool GetBool(string key, bool defaultValue)
	{
		string value = PlayerPrefs.GetString(key);
		if (string.IsNullOrEmpty(value))
		{
			return defaultValue;
		}
		return value == "1";
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetString(key, value ? "1" : "0");
	}
}
