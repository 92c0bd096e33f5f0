// Stand-in for NGUI's Localization and UILocalize: language files of "KEY = value" lines, the chosen language kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the strings of the current language. A language is a TextAsset named after it: one of
/// 'languages' (set on the scene's object), else Resources.Load(name), i.e. Resources/English.txt
/// for "English". Its lines read KEY = value (split at the first '='; both sides trimmed; blank
/// lines and lines starting with // skipped; \n in a value becomes a new line; a later key wins).
/// The choice is saved under PlayerPrefs "Language" and every object then gets OnLocalize(this).
/// </summary>
public class Localization : MonoBehaviour
{
	const string StartingLanguage = "English";
	static Localization mInstance;

	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	/// <summary>The scene's Localization, or a new one kept across scenes.</summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			if (!string.IsNullOrEmpty(value))
			{
				if (languages != null)
					foreach (TextAsset asset in languages)
						if (asset != null && asset.name == value) { Load(asset); return; }
				TextAsset txt = Resources.Load(value, typeof(TextAsset)) as TextAsset;
				if (txt != null) { Load(txt); return; }
			}
			mDictionary.Clear();
			PlayerPrefs.DeleteKey("Language");
		}
	}

	void Awake ()
	{
		if (mInstance != null && mInstance != this) { Destroy(gameObject); return; }
		mInstance = this;
		DontDestroyOnLoad(gameObject);
		currentLanguage = PlayerPrefs.GetString("Language", StartingLanguage);
		if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0 && languages[0] != null)
			currentLanguage = languages[0].name;
	}

	void OnDestroy () { if (mInstance == this) mInstance = null; }

	void Load (TextAsset asset)
	{
		mLanguage = asset.name;
		PlayerPrefs.SetString("Language", mLanguage);
		mDictionary = Parse(asset.text);
		foreach (Transform t in FindObjectsOfType(typeof(Transform)))
			if (t.parent == null) t.gameObject.BroadcastMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
	}

	static Dictionary<string, string> Parse (string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		if (text == null) return dict;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim().TrimStart('\uFEFF');
			if (line.Length == 0 || line.StartsWith("//", StringComparison.Ordinal)) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return dict;
	}

	/// <summary>The text of the key in the current language, or the key itself when missing.</summary>
	public string Get (string key)
	{
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}

	/// <summary>Get on the instance.</summary>
	public static string Localize (string key) { return instance != null ? instance.Get(key) : key; }
}

/// <summary>Sets the text of the UILabel beside it (or the sprite name of a UISprite) to the localized key, on Start, on enable and on a language change.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;
	string mLanguage;
	bool mStarted;

	void OnLocalize (Localization loc) { if (mLanguage != loc.currentLanguage) Localize(); }
	void OnEnable () { if (mStarted && Localization.instance != null) Localize(); }

	void Start ()
	{
		mStarted = true;
		if (Localization.instance != null) Localize();
	}

	public void Localize ()
	{
		Localization loc = Localization.instance;
		UIWidget w = GetComponent<UIWidget>();
		UILabel lbl = w as UILabel;
		UISprite sp = w as UISprite;
		// With no key yet, the label's own text is the key.
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) key = lbl.text;
		string val = string.IsNullOrEmpty(key) ? "" : loc.Get(key);
		if (lbl != null) lbl.text = val;
		else if (sp != null)
		{
			sp.spriteName = val;
			sp.MakePixelPerfect();
		}
		mLanguage = loc.currentLanguage;
	}
}
