/*
 * Forwards AudioEvent calls to SendAudioEvent. Its empty default handler lets the event be raised
 * with no subscribers.
 */
using System;

using UnityEngine;

public class AnimationAudioEventSender : MonoBehaviour {
	public event Action<string> SendAudioEvent = (string id) => {};

	public void AudioEvent(string id) {
		SendAudioEvent(id);
	}
}
