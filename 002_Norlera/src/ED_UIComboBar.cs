/*
 * Shows a combo count as a sprite fill that tweens toward count / MaxLeds, with opacity rising
 * along with the fill.
 */
using UnityEngine;


public class ED_UIComboBar : MonoBehaviour
{
	public int MaxLeds = 8;

	public float StartAlpha = 50f;
	public float EndAlpha = 150f;

	private int m_Value;

	private UIFilledSprite m_Sprt;
	private GoTween m_Tween;

	public float FillAmount
	{
		get{ return m_Sprt.fillAmount; }
		set
		{ 
			m_Sprt.fillAmount = value; 
			m_Sprt.alpha = Mathf.Lerp(StartAlpha, EndAlpha, value);
		}
	}

	void Awake()
	{
		// The 0–255 inspector alphas become 0–1 here, once. With the defaults, FillAmount 0.5
		// lerps opacity to 100/255.
		StartAlpha 	/= 255f;
		EndAlpha 	/= 255f;
		
		m_Sprt = GetComponent<UIFilledSprite>();
	}

	public void SetValue(int newValue)
	{
		float newFill = (float)newValue / (float)MaxLeds;
		
		Go.removeTween(m_Tween);
		
		m_Tween = Go.to(this, 0.1f, new GoTweenConfig()
		                .floatProp("FillAmount",newFill, false));
	}

}
