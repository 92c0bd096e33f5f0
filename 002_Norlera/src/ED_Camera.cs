/*
 * Orthographic follow camera for the scene's CharacterController, clamped so the view stays inside
 * the ED_ZoneBuilder area. With AutoFollow set, LateUpdate smooth-damps toward the target plus a
 * velocity lead and Offset. SmoothZoom tweens OrthographicSize and Offset, and each size change
 * recalculates the clamp limits. Level reset clears Offset and restores the lead factor.
 */
using UnityEngine;

public class ED_Camera : MonoBehaviour {
	
	private CharacterController m_TargetCC;
	private Transform m_Transform;
	private Vector3 m_Velocity;
	private Vector3 m_Offset;

	private float m_MinX; 
	private float m_MaxX;
	private float m_MinY;
	private float m_MaxY;
	private float m_CamZ;

	public float SmoothTime = 0.3f;
	public float ZoomSize = -2f;
	public Vector3 ZoomOffset;
	public float VelocityInfluence = 0.4f;

	[HideInInspector]
	public bool AutoFollow = false;

	private ED_ZoneBuilder m_ZoneBuilder;
	private Camera m_Camera;
	private float m_VelocityInfluence;
	private float m_OriginalOrthographicSize;

	public float OrthographicSize {
		get {
			return m_Camera.orthographicSize;
		}
		set {
			// Because the limits are recomputed here, each step of a size tween also updates the
			// clamp range.
			m_Camera.orthographicSize = value;
			UpdateCameraLimits();
		}
	}

	public Vector3 Offset {
		get {
			return m_Offset;
		}
		set {
			m_Offset = value;
		}
	}


	void Awake() {
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;

		m_Camera = Camera.main;
		m_OriginalOrthographicSize = OrthographicSize;

		m_TargetCC= FindObjectOfType(typeof(CharacterController)) as CharacterController;
		m_Transform = transform;
		m_CamZ = m_Transform.position.z;
		m_ZoneBuilder = FindObjectOfType(typeof(ED_ZoneBuilder)) as ED_ZoneBuilder;
		UpdateCameraLimits();

	}

	private void UpdateCameraLimits() {

		// The difference between the viewport corners is the visible world size, and halving it
		// gives the margin the camera centre must keep from each edge. For example, size 5 at 16:9
		// gives 8.89 by 5.
		Vector3 limitScreenSize = 
			m_Camera.ViewportToWorldPoint(new Vector3(1f, 1f, 0f)) - 
			m_Camera.ViewportToWorldPoint (new Vector3(0f, 0f, 0f));

		limitScreenSize *= 0.5f;

		// The zone's left edge is 0.5 left of its transform x. With x 0, Width 40 and a half-width
		// of 8.89, MinX is 8.39 and MaxX is 30.61. Vertically the zone is centred on its y,
		// spanning plus or minus Height/2.
		m_MinX = m_ZoneBuilder.transform.position.x - 0.5f + limitScreenSize.x;
		m_MaxX = m_MinX + m_ZoneBuilder.Width - limitScreenSize.x*2;
		m_MinY = m_ZoneBuilder.transform.position.y - m_ZoneBuilder.Height/2f + limitScreenSize.y;
		m_MaxY = m_ZoneBuilder.transform.position.y + m_ZoneBuilder.Height/2f - limitScreenSize.y;
	}

	void Start () {
		SetPos(m_TargetCC.transform.position);
	}

	public void UpdateFollow() {
		// The lead is velocity.x times the factor, so 10 units/s at 0.4 aims 4 units ahead. The
		// factor stays 0 until a level reset copies VelocityInfluence, and after a zoom-in only
		// the next reset restores it.
		Vector3 pos = m_TargetCC.transform.position + new Vector3(m_TargetCC.velocity.x * m_VelocityInfluence, 0f, 0f);

		SetPos(Vector3.SmoothDamp(m_Transform.position, pos + m_Offset, ref m_Velocity, SmoothTime));
	}

	private void SetPos(Vector3 nextPos) {
		float x = Mathf.Clamp(nextPos.x, m_MinX, m_MaxX);
		float y = Mathf.Clamp(nextPos.y, m_MinY, m_MaxY);
		// Z is kept at the value read in Awake.
		m_Transform.position = new Vector3(x, y, m_CamZ);
	}

	void LateUpdate () {
		// Following runs in LateUpdate so it uses the target's position after this frame's
		// movement.
		if (AutoFollow) {
			UpdateFollow();
		}
	}

	public void SmoothZoom(bool zoomIn) {
		if (zoomIn) {
			m_VelocityInfluence = 0f;
			// The true flag makes the size tween relative, so ZoomSize is added to the current
			// size: 5 plus -2 gives 3. Zoom-out tweens back to the size recorded in Awake.
			Go.to(this, 0.5f, new GoTweenConfig().floatProp("OrthographicSize", ZoomSize, true));
			Go.to(this, 0.5f, new GoTweenConfig().vector3Prop("Offset", ZoomOffset));
		}
		else {
			Go.to(this, 0.5f, new GoTweenConfig().floatProp("OrthographicSize", m_OriginalOrthographicSize));
			Go.to(this, 0.5f, new GoTweenConfig().vector3Prop("Offset", Vector3.zero));
		}
	}

	void ResetLevelHandler () {
		m_Offset = Vector3.zero;
		m_VelocityInfluence = VelocityInfluence;
	}
}
