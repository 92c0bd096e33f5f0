using System;
using UnityEngine;

/// <summary>
/// The music switch of a pause or settings screen: a click flips AudioPreferences.MusicEnabled,
/// shows it (On/Off objects) and raises MuteMusicEvent or UnmuteMusicEvent.
/// </summary>
public class UIMusicToggle : MonoBehaviour
{
	public GameObject On;
	public GameObject Off;

	public event Action MuteMusicEvent = delegate { };
	public event Action UnmuteMusicEvent = delegate { };

	void OnEnable () { UpdateVisual(); }

	void OnClick ()
	{
		if (!enabled) return;
		bool musicEnabled = !AudioPreferences.Instance.MusicEnabled;
		AudioPreferences.Instance.MusicEnabled = musicEnabled;
		UpdateVisual();
		if (musicEnabled) UnmuteMusicEvent();
		else MuteMusicEvent();
	}

	void UpdateVisual ()
	{
		bool musicEnabled = AudioPreferences.Instance.MusicEnabled;
		if (On != null) On.SetActive(musicEnabled);
		if (Off != null) Off.SetActive(!musicEnabled);
	}
}
