/*
 * Drop shadow for a sprite. SetSprite clones the given sprite holder under this object, strips any
 * SprtOutline sprite, tints the remaining sprite with ShadowColor and stores the target. From then
 * on, Update places the shadow at the target's local position plus Offset, with the target's
 * rotation. SetSprite must run before Update, which reads m_Target.
 */
using UnityEngine;

public class CH_Shadow : MonoBehaviour
{
	public Color ShadowColor = new Color(0, 0, 0, 0.3f);
	/// <summary>
	/// Added to the target's local position every frame; the default shifts the shadow by +20 on x
	/// and -20 on y.
	/// </summary>
	public Vector3 Offset = new Vector3(20, -20, 0);
	private Transform m_Target;
	
	private Transform m_SpriteHolder;
	[HideInInspector]
	public UISprite SprtShadow;
	[HideInInspector]
	public UISpriteAnimation SprtAnimShadow;
	
	void Awake()
	{
	}
	
	void Update ()
	{
		UpdatePosition();
	}
	
	private void UpdatePosition()
	{
		transform.localPosition = m_Target.localPosition + Offset;
		transform.localRotation = m_Target.localRotation;
	}
	
	/// <summary>
	/// SprtShadow is still null when AddComponent runs OnEnable before SetSprite, and this check
	/// skips positioning in that case.
	/// </summary>
	void OnEnable()
	{
		if (SprtShadow)
		{
			UpdatePosition();
			SprtShadow.enabled = true;
			if (SprtAnimShadow)
			{
				SprtAnimShadow.enabled = true;
			}
		}
	}
	
	void OnDisable()
	{
		if (SprtShadow)
		{
			SprtShadow.enabled = false;
		}
		if (SprtAnimShadow)
		{
			SprtAnimShadow.enabled = false;
		}
	}
	
	/// <summary>
	/// Resets this object's scale to one and copies the holder's local scale and position onto the
	/// clone, so the shadow matches the original sprite's layout.
	/// </summary>
	public void SetSprite(Transform spriteHolder, Transform target)
	{
		transform.localScale = Vector3.one;
		GameObject shadowObj = (GameObject)Instantiate(spriteHolder.gameObject);
		shadowObj.transform.parent = transform;
		m_Target = target;
		
		shadowObj.transform.localScale = spriteHolder.transform.localScale;
		shadowObj.transform.localPosition = spriteHolder.transform.localPosition;
		
		UISprite outline = FindSprite(shadowObj.transform, "SprtOutline");
		if (outline)
		{
			// Destroy is deferred to the end of the frame, so the outline is detached first to keep
			// the search below from finding it.
			outline.transform.parent = null;
			Destroy(outline.gameObject);
		}
		// The first sprite found in the clone, either the clone itself or a direct child, becomes
		// the shadow and takes ShadowColor. SprtAnimShadow stays null if that sprite has no
		// UISpriteAnimation.
		SprtShadow = FindSprite(shadowObj.transform);
		SprtAnimShadow = SprtShadow.GetComponent<UISpriteAnimation>();
		SprtShadow.color = ShadowColor;
	}
	
	/// <summary>
	/// Searches only the holder and its direct children. An empty name returns the first UISprite
	/// found, checking the holder first. Otherwise it returns the first sprite whose GameObject
	/// name matches, or null if none does.
	/// </summary>
	public static UISprite FindSprite(Transform holder, string name = "")
	{
		UISprite sprt = holder.GetComponent<UISprite>();
		if (sprt)
		{
			if (name == string.Empty)
			{
				return sprt;
			}
			else if (sprt.name == name)
			{
				return sprt;
			}
		}
		foreach(Transform t in holder)
		{
			sprt = t.GetComponent<UISprite>();
			if (sprt)
			{
				if (name == string.Empty)
				{
					return sprt;
				}
				else if (sprt.name == name)
				{
					return sprt;
				}
			}
		}
		return null;
	}
}
