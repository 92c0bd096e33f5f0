/*
 * Central store and player for the game's sounds, found through a cached scene lookup. Awake
 * initialises every AudioData slot on this GameObject, puts Run on the list paused during menus,
 * subscribes to animation audio events and records the starting music volume. Gameplay objects
 * play slots directly through Instance, while the music is restarted at the recorded volume and
 * faded out by a tween.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ED_AudioManager : MonoBehaviour {

	private static ED_AudioManager m_Instance;
	/// <summary>
	/// On first access, and again whenever the cached reference is null or destroyed, the first
	/// ED_AudioManager in the scene is looked up; with none present this returns null.
	/// </summary>
	public static ED_AudioManager Instance {
		get {
			if (!m_Instance) {
				m_Instance = FindObjectOfType (typeof(ED_AudioManager)) as ED_AudioManager;
			}
			return m_Instance;
		}
	}

	void OnDestroy() {
		Destroy (m_Instance);
		m_Instance = null;
	}

	public AudioClip ClipTreadmill;
	public AudioClip ClipEnemyPropeller;

	public float MusicFadeDuration = 4f;

	// Sounds.
	public AudioData Music;
	public AudioData LightOn;
	public AudioData Multiplier;
	public AudioData Jump;
	public AudioData JumpPad;
	public AudioData Slide;
	public AudioData Land;
	public AudioData LandAfterFalling;
	public AudioData Hit;
	public AudioData HitHead;
	public AudioData HitBush;
	public AudioData HitElectric;
	public AudioData Turn;
	public AudioData ComboBreaker;
	public AudioData Fall;
	public AudioData Teleport;
	public AudioData Pickup;
	public AudioData GearPickup;
	public AudioData Crash;
	public AudioData Run;

	public Vector2 JumpPitchRange = new Vector2(0.9f, 1.1f);
	public Vector2 LandPitchRange = new Vector2(0.4f, 0.8f);

	List<AudioData> m_PauseInMenu = new List<AudioData>();

	private float m_OriginalMusicVolume;

	void Awake() {
		Music.Init(gameObject);
		LightOn.Init(gameObject);
		Multiplier.Init(gameObject);
		Jump.Init(gameObject);
		JumpPad.Init(gameObject);
		Slide.Init(gameObject);
		Land.Init(gameObject);
		LandAfterFalling.Init(gameObject);
		Hit.Init(gameObject);
		HitHead.Init(gameObject);
		HitBush.Init(gameObject);
		HitElectric.Init(gameObject);
		Turn.Init(gameObject);
		ComboBreaker.Init(gameObject);
		Fall.Init(gameObject);
		Teleport.Init(gameObject);
		Pickup.Init(gameObject);
		GearPickup.Init(gameObject);
		Crash.Init(gameObject);
		Run.Init(gameObject);

		m_PauseInMenu.Add(Run);

		// Only senders that exist when this Awake runs get subscribed; ones created later are not
		// heard here.
		UnityEngine.Object[] aaes = FindObjectsOfType(typeof(AnimationAudioEventSender));
		foreach (AnimationAudioEventSender aae in aaes) {
			aae.SendAudioEvent += AnimationAudioEventHandler;
		}

		// Read after Init so StartMusic can put back the level that a StopMusic fade has tweened
		// down to 0.
		m_OriginalMusicVolume = Music.AS.volume;

	}

	static Dictionary<string, int> ve;

	/// <summary>
	/// Alternate step events give Run different pitches: "EdisonStep1" plays it at 0.8 and
	/// "EdisonStep2" at 1; any other id is ignored.
	/// </summary>
	private void AnimationAudioEventHandler(string id) {
		switch(id) {
			case "EdisonStep1":
				Run.AS.pitch = 0.8f;
				Run.AS.Play();
				break;
			case "EdisonStep2":
				Run.AS.pitch = 1f;
				Run.AS.Play();
				break;
		}
	}

	/// <summary>
	/// Paused is set only on sounds that were playing, so ResumeLoopingSounds restarts just those
	/// and leaves already stopped sounds silent.
	/// </summary>
	public void PauseLoopingSounds() {
		foreach(AudioData ad in m_PauseInMenu) {
			if (ad.AS.isPlaying) {
				ad.AS.Pause();
				ad.Paused = true;
			}
		}
	}

	public void ResumeLoopingSounds() {
		foreach(AudioData ad in m_PauseInMenu) {
			if (ad.Paused) {
				ad.Paused = false;
				ad.AS.Play();
			}
		}
	}

	public void StartMusic() {
		// Killing tweens first keeps an unfinished StopMusic fade from lowering the volume again
		// or calling Stop after this restart.
		Go.killAllTweensWithTarget(Music.AS);

		Music.AS.volume = m_OriginalMusicVolume;
		Music.AS.Play();
	}

	public void StopMusic() {
		// The one-second fade runs in unscaled time, so it still completes while the time scale is
		// 0; OnMusicFadeComplete then stops playback.
		Go.to(Music.AS, 1f, new GoTweenConfig().floatProp("volume", 0f).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).onComplete(OnMusicFadeComplete));
	}

	public void PlayMultiplier(int amount) {
		// Pitch climbs 0.05 per unit from 0.7 with no clamp: amount 2 gives 0.8, and amount 6
		// gives 1.0.
		Multiplier.AS.pitch = 0.7f + amount * 0.05f;
		Multiplier.AS.Play();
	}

	private void OnMusicFadeComplete(AbstractGoTween tween) {
		Music.AS.Stop();
	}

	public void Mute(bool mute) {
		// This sets the global listener volume, so it silences all audio and not only these slots.
		AudioListener.volume = mute ? 0 : 1;
	}
}
