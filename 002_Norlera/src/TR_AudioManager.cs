/*
 * Holds three puzzle sound entries, initialized on this GameObject in Awake. Instance finds the
 * manager lazily, logs an error and returns null when none exists. Start sets the global listener
 * volume to 1 or 0 from AudioPreferences, but only when game data and its account controller
 * exist.
 */
using UnityEngine;

public class TR_AudioManager : MonoBehaviour 
{
	// Private/Public variables
	private static TR_AudioManager m_Instance;
	public AudioData PuzzlePick;
	public AudioData PuzzlePlace;
	public AudioData PuzzleHighlight;

	// Accessors
	public static TR_AudioManager Instance 
	{
		get 
		{
			if (!m_Instance) 
			{
				// try to find active instance
				m_Instance = FindObjectOfType(typeof(TR_AudioManager)) as TR_AudioManager;
				if (!m_Instance) { Debug.LogError("Requesting TR_AudioManager instance: no instance found!"); }
			}
			return m_Instance;
		}
	}

	private void OnDestroy() 
	{
		Destroy(m_Instance);
		m_Instance = null;
	}

	// Init
	private void Awake()
	{
		PuzzlePick.Init(gameObject);
		PuzzlePlace.Init(gameObject);
		PuzzleHighlight.Init(gameObject);
	}

	private void Start()
	{
		if(DataController.Instance.GameData != null && DataController.Instance.GameData.AccountGlobalController != null)
		{
			AudioListener.volume = AudioPreferences.Instance.AudioEnabled ? 1 : 0; //Set initial volume based on settings state
		}
	}
}
