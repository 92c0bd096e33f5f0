/*
 * Runs the in-game HUD. It relays full-screen presses and pause clicks as events, animates a fill
 * bar with a star particle effect, drives the fade overlay and assigns crush buttons to balls as
 * they appear. Crush buttons are gathered from CrushParent's children in Awake and stored by each
 * button's Index. Each new ball takes the first button whose Ball is null.
 */
using UnityEngine;
using System;

public class ST_UIHud : MonoBehaviour 
{
    //Inspector
    public Transform CrushParent;
    public UIButtonEvent BtnFullScreen;
    public UIButtonEvent BtnPause;
    public UITweener PauseTween;
    public UISprite SprtFade;
    public TweenAlpha FadeTween;
    public UIFilledSprite BarFill;
    public ParticleSystem PSBarFillStars;

    //Private
    private float m_BarFillAmount;
    private ST_UIBallCrush[] m_CrushButtons;

    //Events
    public event Action ScreenPressEvent = delegate(){};
    public event Action PausePressEvent = delegate(){};

    //Properties
    public float BarFillAmount
    {
        get
        {
            return this.m_BarFillAmount;
        }
        set
        {
            this.m_BarFillAmount = value;
            // The star particles track the fill's right edge: x runs from 20 at a fill of 0 to 520
            // at a fill of 1, so a fill of 0.5 puts them at 270.
            this.BarFill.fillAmount = value;

            //Update particle position
            this.PSBarFillStars.transform.SetLocalX( Mathf.Lerp(20f, 520f, value) );
        }
    }

    //Unity functions
    private void Awake()
    {
        //Init crush buttons
        this.m_CrushButtons = new ST_UIBallCrush[this.CrushParent.childCount];
        foreach(Transform child in this.CrushParent)
        {
            ST_UIBallCrush button = child.GetComponent<ST_UIBallCrush>();
            // Each child's Index must be unique and lie between 0 and childCount - 1; otherwise
            // the slot lookup fails or another button is overwritten.
            this.m_CrushButtons[button.Index] = button;
        }

        //Attach event to get crush updates
        ST_Controller.Instance.BallManager.BallAppearedEvent += this.ShowBallCrush;
        this.BtnFullScreen.OnPressEvent += this.OnFullScreenPressHandler;
        this.BtnPause.OnClickEvent += this.OnPauseClickHandler;
        this.PauseTween.ResetVisual(false);
        this.FadeTween.ResetVisual(false);
    }

    private void Update()
    {
        
    }

    //Custom functions
    //Custom event handlers
    private void OnFullScreenPressHandler(bool pressed)
    {
        if (pressed)
        {
            this.ScreenPressEvent();
        }
    }

    private void OnPauseClickHandler()
    {

        this.PausePressEvent();
    }

    public void UpdateBarFill(float fillAmount)
    {
        // Tweens the BarFillAmount property by name over one second. Stars play only for a nonzero
        // target and stop when the tween completes.
        Go.to(this, 1f, new GoTweenConfig().floatProp("BarFillAmount", fillAmount).onComplete(this.BarAnimComplete));
        if (fillAmount != 0f)
        {
            PSBarFillStars.Play();
        }
    }

    private void BarAnimComplete(AbstractGoTween tween)
    {
        PSBarFillStars.Stop();
    }


    public void PauseBtnEnabled(bool isEnabled)
    {
        this.BtnPause.enabled = isEnabled;
        this.PauseTween.Play(isEnabled);
    }

    private void ShowBallCrush(ST_BallController ballController)
    {
        foreach(ST_UIBallCrush button in this.m_CrushButtons)
        {
            if (button.Ball == null)
            {
                // If every button already has a ball, the new ball gets no button.
                button.Show(ballController);
                break;
            }
        }
    }

    public void FadeToBlack()
    {
        this.FadeTween.to = 1f;
        this.FadeTween.Play(true);
    }

    public void FadeToScreens()
    {
        this.FadeTween.to = 0.5f;
        this.FadeTween.Play(true);
    }

    public void FadeToGame()
    {
        this.FadeTween.from = 0f;
        this.FadeTween.Play(false);
    }
}
