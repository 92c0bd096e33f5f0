/*
 * Holds the game's sound set as AudioData entries, each initialised on this object in Awake, and
 * hands them out through a lazily found scene instance. Short cue sounds duck the music and theme
 * tracks: both fade to volume 0 over 0.3 seconds, then a coroutine waits for the cue clip's length
 * and fades them back to 1. Animation events from AnimationAudioEventSender objects found at Awake
 * are routed by string id to the trunk sounds. Start sets the global listener volume from
 * AudioPreferences.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Singleton class that manages all known audio clips in the game.
public class TH_AudioManager : MonoBehaviour
{
	private static TH_AudioManager m_Instance;

	// Regular audio
	public AudioData AmbientSound;
	public AudioData Music;
	public AudioData GizmosTheme;
	public AudioData RewardUnlocked;
	public AudioData OpenTrunk;
	public AudioData CloseTrunk;
	public AudioData PuzzlePieceFound;
	public AudioData PuzzlePieceInView;
	public AudioData ThunderDestination;
	public AudioData ThunderViewOFF;
	public AudioData ThunderViewON;
	public AudioData DingSound;

	public List<AudioData> GrammySounds;

	static Dictionary<string, int> afa;

	/// <summary>
	/// Searches the scene on first access, or again once the cached object is destroyed. If no
	/// instance is found it logs an error and returns null.
	/// </summary>
	public static TH_AudioManager Instance
	{
		get
		{
			if(!m_Instance)
			{
				m_Instance = FindObjectOfType( typeof( TH_AudioManager )) as TH_AudioManager;
				if( !m_Instance )
				{
					Debug.LogError( "Requesting TH_AudioManager instance: no instance found!" );
				}
			}
			return m_Instance;
		}
	}

	void OnDestroy()
	{
		StopCoroutine("ResumeMusicCR");
		Destroy (m_Instance);
		m_Instance = null;
	}

	void Awake()
	{
		// init audio data objects
		AmbientSound.Init(gameObject);
		Music.Init(gameObject);
		GizmosTheme.Init(gameObject);
		RewardUnlocked.Init(gameObject);
		OpenTrunk.Init(gameObject);
		CloseTrunk.Init(gameObject);
		PuzzlePieceFound.Init(gameObject);
		PuzzlePieceInView.Init(gameObject);
		ThunderDestination.Init(gameObject);
		ThunderViewON.Init(gameObject);
		ThunderViewOFF.Init(gameObject);
		DingSound.Init(gameObject);

		foreach(AudioData ad in GrammySounds)
		{
			ad.Init(gameObject);
		}

		// Only senders that exist when Awake runs are subscribed, so senders created later never
		// reach the handler.
		foreach(AnimationAudioEventSender aaev in FindObjectsOfType(typeof(AnimationAudioEventSender)))
		{
			aaev.SendAudioEvent += AnimationAudioEventHandler;
		}

	}

	void Start()
	{
		// Sets the global volume to 1 or 0, muting every source regardless of the music setting.
		AudioListener.volume = (AudioPreferences.Instance.AudioEnabled ? 1: 0);
	}

	/// <summary>
	/// The second source starts at volume 0 and rises to 1 while the first falls to 0. The first is
	/// paused rather than stopped, so it can resume where it left off. Both tweens ignore time
	/// scale.
	/// </summary>
	public void CrossfadeAudio(AudioSource asFirst, AudioSource asSecond, float duration)
	{
		asSecond.volume = 0;
		asSecond.Play ();

		Go.to (asFirst, duration, new GoTweenConfig().floatProp ("volume", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).onComplete (delegate(AbstractGoTween twn) {
			asFirst.Pause();
		}));

		Go.to (asSecond, duration, new GoTweenConfig().floatProp ("volume", 1).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

	/// <summary>
	/// Any id other than the two trunk ids is ignored.
	/// </summary>
	void AnimationAudioEventHandler(string id)
	{
		switch(id)
		{
		case "OpenTrunk":
			OpenTrunk.AS.Play();
			break;
		case "CloseTrunk":
			CloseTrunk.AS.Play();
			break;
		default:
			break;
		}
	}

	public void PlayDingSound()
	{
		// The break is sized to the clip. A 2 s ding gives a 0.3 s fade-out, a 2 s wait, then a
		// 0.3 s fade-in.
		StartMusicBreak(DingSound.AS.clip.length);
		DingSound.AS.Play();
	}

	public void PlayGrammySound(int index)
	{
		// index must be within GrammySounds, or the List indexer throws.
		StartMusicBreak(GrammySounds[index].AS.clip.length);
		GrammySounds[index].AS.Play();
	}

	/// <summary>
	/// Ducks only when both audio and music are enabled. The coroutine is started by name so
	/// OnDestroy can stop it by the same name. Each call starts its own coroutine.
	/// </summary>
	void StartMusicBreak(float waitDuration)
	{
		if (AudioPreferences.Instance.AudioEnabled && AudioPreferences.Instance.MusicEnabled)
		{
			Go.to(Music.AS, 0.3f, new GoTweenConfig().floatProp ("volume", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
			Go.to(GizmosTheme.AS, 0.3f, new GoTweenConfig().floatProp ("volume", 0).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
			
			StartCoroutine("ResumeMusicCR", waitDuration);
		}
	}

	IEnumerator ResumeMusicCR(float waitDuration)
	{
		// WaitForSeconds counts scaled game time, while the surrounding tweens use
		// time-scale-independent updates.
		yield return new WaitForSeconds(waitDuration);
		Go.to(Music.AS, 0.3f, new GoTweenConfig().floatProp ("volume", 1).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
		Go.to(GizmosTheme.AS, 0.3f, new GoTweenConfig().floatProp ("volume", 1).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate));
	}

}
