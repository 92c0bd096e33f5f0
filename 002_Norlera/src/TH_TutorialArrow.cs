/*
 * Arrow that turns each frame to face the target given to Show, and whose texture shows only while
 * the component is enabled.
 */
using UnityEngine;

public class TH_TutorialArrow : MonoBehaviour {
	private Vector3 m_Target;
	private UITexture m_TexArrow;

	void Awake () {
		m_TexArrow = GetComponentInChildren<UITexture>();
		enabled = false;
	}

	void OnEnable () {
		m_TexArrow.enabled = true;
	}
	
	void OnDisable () {
		m_TexArrow.enabled = false;
	}

	public void Show (Vector3 target) {
		m_Target = target;
		enabled = true;
	}

	public void Hide () {
		enabled = false;
	}

	// Update is called once per frame
	void Update () {
		// Uses its own height as the target's y, so the arrow turns only around the vertical axis.
		transform.LookAt(new Vector3(m_Target.x, transform.position.y, m_Target.z));
	}
}
