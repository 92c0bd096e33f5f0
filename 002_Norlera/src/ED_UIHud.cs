/*
 * Holds the in-game HUD widgets and turns pause clicks into PausePressEvent. The fade calls set
 * the overlay's target alpha before playing: 1 for black, 0.5 for screens.
 */
using UnityEngine;

public class ED_UIHud : MonoBehaviour
{
	public UIButtonEvent 	BtnPause;
	public UITweener 		PauseTween;
	public UISprite 		SprtFade;
	public TweenAlpha 		FadeTween;
	public UILabel 			LblScore;
	public UILabel 			LblTimeLeft;
	public ED_UIComboBar 	ComboBar;
	
	public event System.Action ScreenPressEvent = delegate{};
	public event System.Action PausePressEvent = delegate{};

	void Awake()
	{
		BtnPause.OnClickEvent += OnPauseClickHandler;
		PauseTween.ResetVisual(false);
		FadeTween.ResetVisual(false);
	}
	
	void OnFullScreenPressHandler(bool pressed)
	{
		if(pressed)
		{
			ScreenPressEvent();
		}
	}
	
	void OnPauseClickHandler()
	{
		PausePressEvent();
	}

	public void PauseBtnEnabled(bool isEnabled)
	{
		BtnPause.enabled = isEnabled;
		PauseTween.Play(isEnabled);
	}

	public void FadeToBlack()
	{
		FadeTween.to = 1f;
		FadeTween.Play(true);
	}

	public void FadeToScreens()
	{
		FadeTween.to = 0.5f;
		FadeTween.Play(true);
	}

	public void FadeToGame()
	{
		FadeTween.from = 0f;
		// Plays backward toward a from value of 0, which clears the overlay from whatever level it
		// was faded to.
		FadeTween.Play(false);
	}
}
