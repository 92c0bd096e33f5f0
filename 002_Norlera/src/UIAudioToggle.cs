using System;
using UnityEngine;

/// <summary>
/// The sound switch of a pause or settings screen: a click flips AudioPreferences.AudioEnabled,
/// shows it (On/Off objects) and raises MuteAudioEvent or UnmuteAudioEvent.
/// </summary>
public class UIAudioToggle : MonoBehaviour
{
	public GameObject On;
	public GameObject Off;

	public event Action MuteAudioEvent = delegate { };
	public event Action UnmuteAudioEvent = delegate { };

	void OnEnable () { UpdateVisual(); }

	void OnClick ()
	{
		if (!enabled) return;
		bool audioEnabled = !AudioPreferences.Instance.AudioEnabled;
		AudioPreferences.Instance.AudioEnabled = audioEnabled;
		UpdateVisual();
		if (audioEnabled) UnmuteAudioEvent();
		else MuteAudioEvent();
	}

	void UpdateVisual ()
	{
		bool audioEnabled = AudioPreferences.Instance.AudioEnabled;
		if (On != null) On.SetActive(audioEnabled);
		if (Off != null) Off.SetActive(!audioEnabled);
	}
}
