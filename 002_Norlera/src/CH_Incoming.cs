using UnityEngine;

/// <summary>
/// Marker at the top edge that tracks an ingredient still above the screen and grows as it nears.
/// </summary>
public class CH_Incoming : MonoBehaviour
{
	const float yNear = 20;
	/// <summary>
	/// Negative so the marker sits 30 units below the top of the scene.
	/// </summary>
	const float yFar = -30;
	const float distFactor = 300;
	const int IncomingIngredientDepth = 21;
	const float IncomingIngredientAlpha = 0.5f;
	
	private Transform m_Parent;
	private Transform m_Target;
	private UISprite m_SprtBg;
	
	[HideInInspector]
	public UISprite SprtIcon;
	
	private Vector3 m_OriginalArrowPos;
	private Vector3 m_IngredientOriginalScale;

	public Transform Parent
	{
		get {return m_Parent;}
	}
	
	void Awake()
	{
		
	}
	
	void Update()
	{
		UpdatePosition();
	}
	
	void UpdatePosition()
	{
		Vector3 targetPos = m_Target.localPosition;
		m_Parent.transform.localPosition = new Vector3(targetPos.x, CH_ScaleInfo.SceneHeight+yFar, 0);
		
		// Positive while the target is above the screen; at 300 units away the icon is at 20%
		// scale, at the edge full size. Lerp clamps beyond that range.
		float dist = m_Target.localPosition.y - CH_ScaleInfo.SceneHeight;
		
		// Scale the sprite accordingly
		SprtIcon.transform.localScale =
			Mathf.Lerp(1f, 0.2f, dist/distFactor) *
				m_IngredientOriginalScale;
	}
	
	void OnEnable()
	{
		// Null until Initialize runs, so pooled enables before setup do nothing.
		if (m_SprtBg!=null)
		{
			// Parks the marker off screen until the first Update positions it.
			m_Parent.localPosition = new Vector3 (0, -200, 0);	
			m_SprtBg.enabled = true;
			SprtIcon.enabled = true;
		}
	}
	void OnDisable()
	{
		if (m_SprtBg!=null)
		{
			m_SprtBg.enabled = false;
			SprtIcon.enabled = false;
		}
	}
	
	public void Initialize(Transform spriteHolder, UISprite sprtBg, Transform target)
	{
		// Instantiate the holder -
		// we need to create a holder with a default scale set on the Parent, since NGUI Widgets override any scale set on themselves.
		GameObject goParent = new GameObject();
		goParent.name = target.name + "_INCOMING";
		goParent.transform.parent = CH_PoolManager.Instance.Layer02;
		m_Parent = goParent.transform;
		
		// Store inputs
		m_SprtBg = sprtBg;
		m_Target = target;

		// Maintain a constant child-scale
		m_Parent.localScale = Vector3.one;

		// Icon - we assume it is an NGUI Widget - since this script is designed as such
		SprtIcon = InitSprite (spriteHolder.gameObject);
		SprtIcon.depth = IncomingIngredientDepth;
		SprtIcon.alpha = IncomingIngredientAlpha;

		// Reparents the background under the holder while keeping its local position and scale.
		PlaceSprite(m_SprtBg.transform);

		// Captured after setup so the distance scaling multiplies the copied icon's own scale.
		m_IngredientOriginalScale = SprtIcon.transform.localScale;

		m_SprtBg.enabled = false;
		SprtIcon.enabled = false;
	}
	
	UISprite InitSprite(GameObject goHolder)
	{
		// Works on a copy so the real ingredient's sprites stay untouched.
		GameObject goChild = (GameObject) Instantiate(goHolder);
		goChild.transform.parent = m_Parent;
		goChild.transform.localScale = goHolder.transform.localScale;
		goChild.transform.localPosition = goHolder.transform.localPosition;
		
		// Remove Outline
		UISprite outline = CH_Shadow.FindSprite(goChild.transform, "SprtOutline");
		
		if (outline!=null)
			Destroy(outline.gameObject);

		// An empty name is passed so the first sprite found in the copy becomes the icon.
		return CH_Shadow.FindSprite(goChild.transform, string.Empty);
	}
	
	void PlaceSprite(Transform holder)
	{
		Vector3 pos = holder.localPosition;
		Vector3 scale = holder.localScale;
		
		holder.parent = m_Parent;
		holder.localScale = scale;
		holder.localPosition = pos;
	}
}
