/*
 * Runs an ED_Bridge through a repeating schedule once gameplay starts. After Delay, each entry
 * waits WaitUp, lowers the bridge, waits for the down animation plus WaitDown, raises it, waits
 * for the up animation, and then moves to the next entry, wrapping to the first. A level reset
 * stops the loop and rewinds the index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ED_Bridge))]
public class ED_BridgeTiming : MonoBehaviour {

	[Serializable]
	public class TimingEntry {
		public float WaitUp = 0f;
		public float WaitDown = 0f;
	}

	private ED_Bridge m_Bridge;

	public TimingEntry[] BridgeTimingEntries;

	public float Delay = 0f;

	private int m_TimingIndex;

	void Awake () {
		m_Bridge = GetComponent<ED_Bridge>();

		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		ED_Controller.Instance.StartGameplayEvent += StartGameplayHandler;

	}

	private IEnumerator BridgeCR () {
		yield return new WaitForSeconds(Delay);

		while (true) {
			yield return new WaitForSeconds(BridgeTimingEntries[m_TimingIndex].WaitUp);
			m_Bridge.Down();
			yield return new WaitForSeconds(m_Bridge.AnimDownDuration + BridgeTimingEntries[m_TimingIndex].WaitDown);
			m_Bridge.Up();
			yield return new WaitForSeconds(m_Bridge.AnimUpDuration);

			m_TimingIndex ++;
			if (m_TimingIndex >= BridgeTimingEntries.Length) {
				m_TimingIndex = 0;
			}
		}
	}

	void ResetLevelHandler () {
		StopCoroutine("BridgeCR");
		m_TimingIndex = 0;
	}

	void StartGameplayHandler () {
		// FreezeUp marks the bridge as up so the first Down in the cycle passes its state check;
		// with no entries the loop never starts, because indexing an empty array would throw.
		m_Bridge.FreezeUp();
		if (BridgeTimingEntries.Length > 0) {
			StartCoroutine("BridgeCR");
		}
	}
}
