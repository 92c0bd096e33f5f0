/*
 * Swings the material's alpha back and forth between From and To, taking Duration seconds each
 * way. The RGB captured on enable stays fixed.
 */
using UnityEngine;

public class AnimateAlpha : MonoBehaviour {
	public float From = 0f;
	public float To   = 1f;
	public float Duration = 1f;
	public Mathfx.LerpType LerpType;

	private Color m_OriginalColor;
	private float m_LerpVal;
	private float m_Direction = +1f;

	private void OnEnable() {
		m_OriginalColor = renderer.material.color;
	}

	private void Update() {
		if (m_Direction > 0) {
			if (m_LerpVal > 1f) {
				m_Direction = -1f;
			}
		}
		else {
			if (m_LerpVal < 0) {
				m_Direction = +1f;
			}
		}
		// The direction flips only after the value has already passed 1 or 0. The value passed to
		// Mathfx.Lerp can therefore lie up to one frame's step outside 0..1 before it turns.
		m_LerpVal += m_Direction * Time.deltaTime / Duration;
		float a = Mathfx.Lerp(From, To, m_LerpVal, LerpType);
		renderer.material.color = new Color(m_OriginalColor.r, m_OriginalColor.g, m_OriginalColor.b, a);
	}
}
