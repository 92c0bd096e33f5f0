/*
 * Fakes a blob shadow by casting a ray from this object along ShadowDirection and placing,
 * orienting, scaling and fading the parent of ShadowPlane at the hit point. The shadow renderer is
 * hidden when nothing is hit within MaxShadowDist. Visibility events from VisibleSender switch
 * Update on and off, and Static computes one placement and then stops updating.
 */
using UnityEngine;

public class TH_FakeShadow : MonoBehaviour {

	public VisibleEventSender VisibleSender;

	public Vector3 ShadowDirection = new Vector3(0,-1,0);
	public float SurfaceDist = 0.1f;
	public float MaxShadowDist = 5.0f;
	public float MaxShadowScaleMult = 2.0f;

	public Transform ShadowPlane;
	public Transform Orientation;
	public LayerMask layerMask;

	public string PropertyName = "_TintColor";
	public float MaxAlpha = 1.0f;

	public bool StartStatic;

	RaycastHit m_Hit;
	Material m_ShadowMaterial;
	Color m_OriginalColor;

	Vector3 m_ScaleBase;

	bool m_IsVisible;

	Transform m_OrientationParent;

	bool m_Static;

	public bool Static {
		set {
			m_Static = value;

			// Runs Update once so that a frozen shadow still sits at the current ground point
			// before updates stop.
			if(m_Static) {
				Update();
				enabled = false;
			}
			else if(m_IsVisible) {
				enabled = true;
			}
		}
		get {
			return m_Static;
		}
	}
	
	void Awake() {
		m_OrientationParent = ShadowPlane.parent;

		m_Static = StartStatic;

		VisibleSender.BecameVisibleEvent += () => {
			m_IsVisible = true;
			if(!m_Static) {
				enabled = true;
			}
		};

		VisibleSender.BecameInvisibleEvent += () => {
			m_IsVisible = false;
			enabled = false;
		};

		m_ShadowMaterial = ShadowPlane.renderer.material;
		m_OriginalColor = m_ShadowMaterial.GetColor(PropertyName);

		m_ScaleBase = m_OrientationParent.localScale;
	}

	void Start() {
		if(m_Static) {
			Update();
			enabled = false;
		}
	}

	void Update () {
		if(Physics.Raycast(transform.position, ShadowDirection, out m_Hit, MaxShadowDist, layerMask.value)) {
			ShadowPlane.renderer.enabled = true;
			m_OrientationParent.position = m_Hit.point - ShadowDirection * SurfaceDist;

			//Compute orientation
			m_OrientationParent.LookAt(m_OrientationParent.position + m_Hit.normal);
			m_OrientationParent.Rotate(new Vector3(90,0,0));	// planes are rotated by default on x axis
			// Crossing Orientation.right with the surface normal gives a forward direction lying
			// in the surface, so the plane keeps the heading of Orientation while facing along the
			// normal.
			Vector3 orientToProject = Vector3.Cross(Orientation.right, m_Hit.normal);
			m_OrientationParent.LookAt(m_OrientationParent.position + orientToProject, m_Hit.normal);

			// Example: with MaxShadowDist 5 and a hit 2.5 away, t is 0.5, so the scale is base ×
			// 1.5 (with MaxShadowScaleMult 2) and alpha is half of MaxAlpha. A hit at distance 0
			// gives the base scale and full alpha.
			float t = 1.0f - m_Hit.distance / MaxShadowDist;
			m_OrientationParent.localScale = m_ScaleBase * Mathf.Lerp(MaxShadowScaleMult, 1.0f, t);

			float alpha = Mathf.Lerp(0.0f, MaxAlpha, t);
			m_ShadowMaterial.SetColor(PropertyName, new Color(m_OriginalColor.r, m_OriginalColor.g, m_OriginalColor.b, alpha));
		}
		else {
			ShadowPlane.renderer.enabled = false;
		}
	}

	void OnEnable() {
	}

	void OnDisable() {
	}
}
