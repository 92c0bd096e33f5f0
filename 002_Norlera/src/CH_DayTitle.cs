/*
 * Animated day title that can sit on the left or right of the screen. Awake caches the child
 * tweeners, the anchor, the title label with its localizer and the background sprite, and records
 * the label's starting x. Start resets every tweener, and Show and Hide play them forward or in
 * reverse.
 */
using UnityEngine;

public class CH_DayTitle : MonoBehaviour
{
	public float PercentualOffset = 0.1f;
	
	private UIAnchor m_Anchor;
	private UILabel m_LblTitle;
	private UILocalize m_LclTitle;
	private UISprite m_SprtBg;
	
	private UITweener[] m_Tweeners;
	
	private float m_TitleOriginalX;
	/// <summary>
	/// Starts true, so the prefab is taken to be laid out for the left side.
	/// </summary>
	private bool m_LeftAligned = true;
	
	
	void Awake()
	{
		m_Tweeners = GetComponentsInChildren<UITweener>();
		
		m_Anchor = GetComponent<UIAnchor>();
		m_LblTitle = transform.FindChild("LblTitle").GetComponent<UILabel>();
		m_LclTitle = m_LblTitle.GetComponent<UILocalize>();
		m_SprtBg = GetComponentInChildren<UISprite>();
		
		m_TitleOriginalX = m_LblTitle.transform.localPosition.x;
	}
	
	void Start()
	{
		
		foreach(UITweener t in m_Tweeners)
		{
			t.ResetVisual(false);
		}
	}
	
	public void SetSide(bool isLeft)
	{
		// Mirroring only on a real change keeps repeated calls for the same side from flipping the
		// layout back.
		if(m_LeftAligned != isLeft)
		{
			m_LeftAligned = isLeft;
			
			TweenPosition tp = GetComponentInChildren<TweenPosition>();
			// Negating x mirrors the slide tween across the center. Only the first TweenPosition
			// among the children is changed.
			tp.from = new Vector3(tp.from.x * -1, tp.from.y, tp.from.z);
			tp.to = new Vector3(tp.to.x * -1, tp.to.y, tp.to.z);
			
			// With a starting x of 40, the label sits at 40 on the left and at -40 on the right.
			float newLblX = (m_LeftAligned)? m_TitleOriginalX : ( -1 * m_TitleOriginalX);
			m_LblTitle.transform.SetLocalX(newLblX);
			
			if(m_LeftAligned)
			{
				m_LblTitle.pivot = UIWidget.Pivot.TopLeft;
				m_Anchor.side = UIAnchor.Side.TopLeft;
				m_SprtBg.pivot = UIWidget.Pivot.TopLeft;
			}
			else
			{
				m_LblTitle.pivot = UIWidget.Pivot.TopRight;
				m_Anchor.side = UIAnchor.Side.TopRight;
				m_SprtBg.pivot = UIWidget.Pivot.TopRight;
			}
		}
	}
	
	public void SetTitle(string title)
	{
		// The title string is used as a localization key, and the label text comes from Localize.
		m_LclTitle.key = title;
		m_LclTitle.Localize();
	}
	
	public void Show()
	{
		foreach(UITweener t in m_Tweeners)
		{
			t.Play(true);
		}
	}
	
	public void Hide()
	{
		foreach(UITweener t in m_Tweeners)
		{
			t.Play(false);
		}
	}
}
