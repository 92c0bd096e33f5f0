using UnityEngine;

/// <summary>
/// Keeps the sound and music switches and writes each change through to PlayerPrefsHelper.
/// </summary>
public class AudioPreferences : MonoBehaviour 
{
	#region Constants
	const string PPID_AudioEnabled = "AudioEnabled";
	const string PPID_MusicEnabled = "MusicEnabled";
	#endregion

	#region Properties
	static AudioPreferences m_Instance = null;

	/// <summary>
	/// These stay false until Awake reads the stored values. AddComponent runs Awake at once, so
	/// Instance returns loaded values.
	/// </summary>
	bool m_AudioEnabled = false;
	bool m_MusicEnabled = false;
	#endregion

	#region Accessors
	public static AudioPreferences Instance 
	{
		get 
		{
			if(!m_Instance) // if not initialized by Awake yet...
			{
				// - Find the object in our scene and set the m_Instance field
				m_Instance = FindObjectOfType(typeof(AudioPreferences)) as AudioPreferences;

				//couldn't find instance, create it.
				if(!m_Instance) // if this instance is null/destroyed/removed
				{ 
					m_Instance = new GameObject ("AudioPreferences").AddComponent<AudioPreferences>();
				}
			}
			return m_Instance;
		}
	}

	public bool AudioEnabled 
	{ 
		get 
		{
			return m_AudioEnabled;
		}
		set 
		{
			m_AudioEnabled = value;
			PlayerPrefsHelper.SetBool(PPID_AudioEnabled, value);
		}
	}
	public bool MusicEnabled 
	{ 
		get 
		{
			return m_MusicEnabled;
		}
		set 
		{
			m_MusicEnabled = value;
			PlayerPrefsHelper.SetBool(PPID_MusicEnabled, value);
		}
	}
	#endregion

	void Awake()
	{
		// Survives scene loads. Both settings default to true when nothing is stored yet.
		DontDestroyOnLoad(this.gameObject);

		m_AudioEnabled = PlayerPrefsHelper.GetBool(PPID_AudioEnabled, true);
		m_MusicEnabled = PlayerPrefsHelper.GetBool(PPID_MusicEnabled, true);
	}
}
