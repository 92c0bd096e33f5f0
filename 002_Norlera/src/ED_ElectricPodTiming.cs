/*
 * Drives the sibling ED_ElectricPod on a schedule. Each level reset stops the cycle and sets the
 * pod to StartOn. Gameplay start waits Delay, then uses each ToggleWaitEntries value in turn as
 * the time until the next toggle, wrapping back to the first.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ED_ElectricPod))]
public class ED_ElectricPodTiming : MonoBehaviour
{
	ED_ElectricPod m_ElectricPod;
	int m_TimingIndex;

	public bool StartOn = true;
	public float WarnDuration = 0.4f;
	public float[] ToggleWaitEntries;
	public float Delay;
	
	void Awake()
	{
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		ED_Controller.Instance.StartGameplayEvent += StartGameplayHandler;
		m_ElectricPod = GetComponent<ED_ElectricPod>();
	}

	IEnumerator ShockCycleCR()
	{
		yield return new WaitForSeconds(Delay);

		while(true)
		{
			if(!m_ElectricPod.IsOn)
			{
				// Before switching on, the last WarnDuration of the wait is spent flashing the
				// warning twice in quarter steps; an entry of 2 with a WarnDuration of 0.4 gives a
				// 1.6-second wait, then four steps of 0.1.
				yield return new WaitForSeconds(ToggleWaitEntries[m_TimingIndex] - WarnDuration);

				m_ElectricPod.ShowWarn();
				yield return new WaitForSeconds(WarnDuration / 4.0f);
				m_ElectricPod.HideWarn();
				yield return new WaitForSeconds(WarnDuration / 4.0f);
				
				m_ElectricPod.ShowWarn();
				yield return new WaitForSeconds(WarnDuration / 4.0f);
				m_ElectricPod.HideWarn();
				yield return new WaitForSeconds(WarnDuration / 4.0f);
			}
			else
			{
				yield return new WaitForSeconds(ToggleWaitEntries[m_TimingIndex]);
			}
			
			m_ElectricPod.Toggle();
			m_TimingIndex++;
			if(m_TimingIndex >= ToggleWaitEntries.Length)
			{
				m_TimingIndex = 0;
			}
		}
	}

	void ResetLevelHandler()
	{
		// Stopping by name works because StartGameplayHandler starts the coroutine with the same
		// string.
		StopCoroutine("ShockCycleCR");
		m_TimingIndex = 0;
		if(StartOn)
		{
			m_ElectricPod.On();
		}
		else
		{
			m_ElectricPod.Off();
		}
	}

	void StartGameplayHandler()
	{
		if (ToggleWaitEntries.Length > 0)
		{
			StartCoroutine("ShockCycleCR");
		}
	}
}
