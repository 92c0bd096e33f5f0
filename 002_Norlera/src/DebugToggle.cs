using UnityEngine;

/// <summary>
/// Every Interval seconds hides one object in ToggledObjects and reshows the previous one, cycling
/// through the array.
/// </summary>
public class DebugToggle : MonoBehaviour {
	public float       Interval = 4f;
	public GameObject[] ToggledObjects;

	private int m_disabledIndex = 0;
	private float m_Timer = 0f;

	void Update () {
		m_Timer += Time.deltaTime;

		if (m_Timer > Interval) {
			m_Timer = 0;

			if (m_disabledIndex == 0) {
				ToggledObjects[m_disabledIndex].SetActive(false);
			}
			else {
				ToggledObjects[m_disabledIndex - 1].SetActive(true);

				if (m_disabledIndex < ToggledObjects.Length) {
					ToggledObjects[m_disabledIndex].SetActive(false);
				}
				else {
					// After the last object is reshown, the index returns to 0 (with the increment below),
					// so the next tick hides the first one again.
					m_disabledIndex = -1;
				}
			}

			m_disabledIndex++;
		}
	}
}
