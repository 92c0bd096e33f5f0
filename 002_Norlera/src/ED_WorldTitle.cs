/*
 * Animates a world title banner that can sit on the left or the right. Start resets the child
 * tweeners; Show plays them all forward and Hide plays them back. When the side changes, SetSide
 * mirrors the slide tween's x values and the title's x offset, and switches the pivots and anchor
 * side.
 */
using UnityEngine;

public class ED_WorldTitle : MonoBehaviour 
{
	private UIAnchor m_Anchor;
	private UILabel m_LblTitle;
	private UILocalize m_LclTitle;

	private UISprite m_SprtBg;
	private UITweener[] m_Tweeners;
	private bool m_LeftAligned = true;
	private float m_TitleOriginalX;
	public float PercentualOffset = 0.1f;

	void Awake () 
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
		foreach(UITweener tween in m_Tweeners)
		{
			tween.ResetVisual(false);
		}
	}

	public void SetSide(bool isLeft)
	{
		// Acts only when the side changes, because each call negates the tween's x values, for
		// example a from x of 200 becomes -200.
		if(m_LeftAligned != isLeft)
		{
			m_LeftAligned = isLeft;
			
			// Change animation
			TweenPosition tween = GetComponentInChildren<TweenPosition>();
			tween.from = new Vector3(tween.from.x*-1f, tween.from.y, tween.from.z);
			tween.to = new Vector3(tween.to.x*-1f, tween.to.y, tween.to.z);
			
			// Right alignment mirrors the original x, so 30 becomes -30.
			float titleNewPosX = (m_LeftAligned ? m_TitleOriginalX : -1f*m_TitleOriginalX);
			
			m_LblTitle.transform.SetLocalX(titleNewPosX);
			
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
		// The title is a localization key; Localize then updates the label text.
		m_LclTitle.key = title;
		m_LclTitle.Localize();
		
	}

	public void Show()
	{
		foreach(UITweener tween in m_Tweeners)
		{
			tween.Play(true);
		}
	}

	public void Hide()
	{
		foreach(UITweener tween in m_Tweeners)
		{
			tween.Play(false);
		}
	}
}
