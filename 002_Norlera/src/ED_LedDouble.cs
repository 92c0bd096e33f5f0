/*
 * A light with two stages that goes from off to half lit to fully lit as a "Body"-tagged collider
 * enters its trigger twice. At each stage it plays a particle system, reports a light position to
 * the controller and swaps the child models after a delay. The level reset event puts it back to
 * two unlit stages.
 */
using UnityEngine;
using System.Collections;

public class ED_LedDouble : MonoBehaviour {
	
	GameObject m_GoOff;
	GameObject m_GoHalf;
	GameObject m_GoOn;

	ED_LightCount m_LightCount;

	ParticleSystem m_PS1;
	ParticleSystem m_PS2;

	void Awake () {
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
	
		m_PS1 = transform.FindChild("PSOn1").GetComponent<ParticleSystem>();
		m_PS2 = transform.FindChild("PSOn2").GetComponent<ParticleSystem>();

		m_GoOff = transform.FindChild("ed_doubleLed_OFF").gameObject;
		m_GoHalf  = transform.FindChild("ed_doubleLed_HALF").gameObject;
		m_GoOn = transform.FindChild("ed_doubleLed_ON").gameObject;

		m_LightCount = GetComponent<ED_LightCount>();
		m_LightCount.IsVisible = CheckIsVisible;
	}	
		
	void OnTriggerEnter(Collider other) {
		if (other.tag=="Body") {
			m_LightCount.NumUnlit--;

			// NumUnlit counts down from 2, so the first entry lands in case 1 and the second in
			// case 0.
			switch (m_LightCount.NumUnlit) {
			case 1:
				StartCoroutine("LedOn1CR");
				m_PS1.Play();
				ED_Controller.Instance.LightOn(transform.position.x, transform.position.y + 2);
				break;
			case 0:
				StartCoroutine("LedOn2CR");
				m_PS2.Play();
				ED_Controller.Instance.LightOn(transform.position.x, transform.position.y + 2.8f);
				// Turning off the trigger stops further entries from counting below zero until the
				// reset turns it back on.
				collider.enabled = false;
				break;
			}
		}
	}

	IEnumerator LedOn1CR() {
		yield return new WaitForSeconds(0.52f);

		m_GoHalf.SetActive(true);
		m_GoOff.SetActive(false);
	}

	IEnumerator LedOn2CR() {
		yield return new WaitForSeconds(0.52f);

		m_GoHalf.SetActive(false);
		m_GoOn.SetActive(true);
	}

	void ResetLevelHandler() {
		// Pending swaps are stopped so that a delayed model change cannot override the reset
		// state.
		StopCoroutine("LedOn1CR");
		StopCoroutine("LedOn2CR");

		collider.enabled = true;
		m_LightCount.NumUnlit = 2;

		m_GoOn.SetActive(false);
		m_GoHalf.SetActive(false);
		m_GoOff.SetActive(true);
	}

	bool CheckIsVisible() {
		// The off model decides visibility only while both stages are unlit.
		return m_LightCount.NumUnlit == 2 ? m_GoOff.renderer.isVisible : m_GoHalf.renderer.isVisible;
	}
}
