/*
 * A jump pad. While a "Body" collider stays inside and ED_Controller.JumpPadStay accepts it, the
 * pad replays its press animation and particles, then ignores triggers for TriggerTimeout seconds.
 * At rest and after a reset, the animation is sampled at its end pose.
 */
using UnityEngine;
using System.Collections;

public class ED_JumpPad : MonoBehaviour
{
	public const float TriggerTimeout = 0.2f;
	public const string StrPadAnimation = "Take 001";

	public float JumpImpulse = 10.0f;

	private Animation m_PadAnimation;
	private ParticleSystem m_PSUsed;

	private void Awake()
	{
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;

		m_PSUsed = GetComponentInChildren<ParticleSystem>();

		m_PadAnimation = GetComponentInChildren<Animation>();
		m_PadAnimation.Play();
		m_PadAnimation[StrPadAnimation].normalizedTime = 1.0f;
		m_PadAnimation.Sample();
	}

	private void OnTriggerStay(Collider other)
	{
		if(other.tag == "Body")
		{
			if(ED_Controller.Instance.JumpPadStay(this) == false) return;

			m_PadAnimation[StrPadAnimation].normalizedTime = 0.0f;
			m_PadAnimation.Play();

			m_PSUsed.Play();

			// Disabling the collider for 0.2 s keeps OnTriggerStay from firing again on the next
			// physics steps; TriggerTimeoutCR re-enables it.
			collider.enabled = false;
			StartCoroutine("TriggerTimeoutCR");
		}
	}

	private IEnumerator TriggerTimeoutCR()
	{
		yield return new WaitForSeconds(TriggerTimeout);
		collider.enabled = true;
	}

	private void ResetLevelHandler()
	{
		StopCoroutine("TriggerTimeoutCR");
		collider.enabled = true;
		m_PadAnimation[StrPadAnimation].normalizedTime = 1.0f;
		m_PadAnimation.Sample();
	}
}
