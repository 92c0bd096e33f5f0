/*
 * Animates a bridge from one child animation clip split into a down range (frames 0 to 34) and an
 * up range (34 to 51). Down and Up act only when m_IsUp changes, then a coroutine plays the open
 * or close sound after a short wait, with smoke on the way down. FreezeUp and FreezeDown pose the
 * bridge instantly without sound.
 */
using UnityEngine;
using System;
using System.Collections;

public class ED_Bridge : MonoBehaviour {

	public const string SAnimDown = "bridge_down";
	public const string SAnimUp = "bridge_up";

	private Animation m_Animation;
	private bool m_IsUp;

	private ParticleSystem m_PSSmoke;

	public float AnimationSpeed = 1f;
	/// <summary>
	/// The clip length is divided by AnimationSpeed to give real playing time, so a 1.2-second
	/// range at speed 2 lasts 0.6 seconds.
	/// </summary>
	public float AnimDownDuration {
		get {
			return m_Animation[SAnimDown].length / AnimationSpeed;
		}
	}
	public float AnimUpDuration {
		get {
			return m_Animation[SAnimUp].length / AnimationSpeed;
		}
	}

	private AudioSource m_ASOpen;
	private AudioSource m_ASClose;

	public void Down () {
		// A repeated Down while already down does nothing, so the animation and sounds are not
		// restarted.
		if (m_IsUp) {
			m_IsUp = false;

			m_Animation.Play(SAnimDown);

			StartCoroutine("BridgeDownCR");
		}
	}

	public void Up () {
		if (!m_IsUp) {
			m_IsUp = true;

			m_Animation.Play(SAnimUp);

			StartCoroutine("BridgeUpCR");
		}
	}

	void Awake () {
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;

		m_PSSmoke = GetComponentInChildren<ParticleSystem>();
		if (m_PSSmoke != null) {
			m_PSSmoke.Prewarm();
		}

		m_Animation = GetComponentInChildren<Animation>();
		AnimationClip ac = m_Animation.clip;
		m_Animation.AddClip(ac, SAnimDown, 0, 34);
		m_Animation.AddClip(ac, SAnimUp, 34, 51);
		m_Animation[SAnimDown].wrapMode = WrapMode.Once;
		m_Animation[SAnimUp].wrapMode = WrapMode.Once;
		m_Animation[SAnimDown].speed = AnimationSpeed;
		m_Animation[SAnimUp].speed = AnimationSpeed;

		AudioSource[] s = GetComponents<AudioSource>();
		foreach (AudioSource source in s) {
			// The source whose clip name contains "Open" becomes the open sound, and any other
			// source becomes the close sound; if there are several, the last one wins.
			if (source.clip.name.Contains("Open")) {
				m_ASOpen = source;
			}
			else {
				m_ASClose = source;
			}
		}
	}

	/// <summary>
	/// Normalized time 0 of the down range is the raised pose. Sampling then stopping snaps the
	/// bridge to that pose without playing the animation.
	/// </summary>
	public void FreezeUp () {
		m_IsUp = true;

		m_Animation.Play(SAnimDown);
		m_Animation[SAnimDown].normalizedTime = 0f;
		m_Animation.Sample();
		m_Animation.Stop(SAnimDown);
	}

	public void FreezeDown () {
		m_IsUp = false;

		m_Animation.Play(SAnimDown);
		m_Animation[SAnimDown].normalizedTime = 1f;
		m_Animation.Sample();
		m_Animation.Stop(SAnimDown);
	}

	private IEnumerator BridgeDownCR () {
		yield return new WaitForSeconds(0.5f);

		m_ASOpen.Play();

		if (m_PSSmoke != null) {
			m_PSSmoke.Play();
		}
	}

	private IEnumerator BridgeUpCR () {
		yield return new WaitForSeconds(0.25f);

		m_ASClose.Play();
	}

	void ResetLevelHandler () {
	}
}
