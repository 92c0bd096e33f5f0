// Stand-in for the EncryptedPlayerPrefs plug-in: the game only assigns its keys (STORE_BuyManager.Awake).

/// <summary>
/// The secret keys the plug-in would sign PlayerPrefs values with. The game's bought flags go through
/// PlayerPrefsHelper; nothing here reads the keys.
/// </summary>
public static class EncryptedPlayerPrefs
{
	public static string[] keys;
}
