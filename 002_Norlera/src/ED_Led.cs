/*
 * A floor LED that lights once per level when a "Body" collider enters. It marks its ED_LightCount
 * as lit, plays particles, and reports a point 2.8 above itself to ED_Controller, then swaps the
 * off model for the on model after 0.52 s. A reset restores the unlit state.
 */
using UnityEngine;
using System.Collections;

public class ED_Led : MonoBehaviour 
{
	private ED_LightCount m_LightCount;

	private GameObject m_GoOff;
	private GameObject m_GoOn;

	private ParticleSystem m_PSOn;

	private void Awake()
	{
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;

		m_GoOn = transform.FindChild("ed_led_ON").gameObject;
		m_GoOff = transform.FindChild("ed_led_OFF").gameObject;

		m_LightCount = GetComponent<ED_LightCount>();
		// The visibility reported to ED_LightCount is the off model's renderer visibility.
		m_LightCount.IsVisible = CheckIsVisible;

		m_PSOn = GetComponentInChildren<ParticleSystem>();
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Body")
		{
			m_LightCount.NumUnlit = 0;

			m_PSOn.Play();

			ED_Controller.Instance.LightOn(transform.position.x, transform.position.y + 2.8f);

			// Disabled so the LED lights only once until the next reset.
			collider.enabled = false;

			StartCoroutine("LedOnCR");
		}
	}

	private IEnumerator LedOnCR()
	{
		yield return new WaitForSeconds(0.52f);

		m_GoOn.SetActive(true);
		m_GoOff.SetActive(false);
	}

	private void ResetLevelHandler()
	{
		StopCoroutine("LedOnCR");
		m_LightCount.NumUnlit = 1;
		collider.enabled = true;

		m_GoOn.SetActive(false);
		m_GoOff.SetActive(true);
	}

	private bool CheckIsVisible()
	{
		return m_GoOff.renderer.isVisible;
	}
}
