/*
 * A HUD button bound to one ball at a time: pressing it toggles the ball between crushed and
 * uncrushed, and its sprite follows the ball's state. Show binds a ball and plays the show tween.
 * When the ball dies, the handlers are removed and Ball is set to null, which marks the slot free
 * for ST_UIHud to reuse.
 */
using UnityEngine;
using System;

public class ST_UIBallCrush : MonoBehaviour 
{
    private UITweener m_Tweener;
    private UISprite m_Sprite;

    public int Index;

    //Properties
    public ST_BallController Ball
    {
        get;
        private set;
    }

    public ST_PoolManager.ST_PoolTypeBalls BallType
    {
        get;
        private set;
    }

    //UnityEngine functions

    private void Awake () 
    {
        this.m_Tweener = this.GetComponent<UITweener>();
        this.m_Sprite = this.GetComponent<UISprite>();

        this.GetComponent<UIButtonEvent>().OnPressEvent += this.OnPressButtonHandler;

        this.m_Tweener.ResetVisual(false);
	}
	
    //Member functions
    public void Show(ST_BallController ball)
    {
        this.Ball = ball;
        this.BallType = this.Ball.transform.parent.GetComponent<ST_BallType>().BallType;
        this.UpdateSpriteImage();
        this.Ball.BallDeadEvent += this.DeadHandler;
        this.Ball.CrushCompleteEvent += this.UpdateSpriteImage;
        this.Ball.UnCrushCompleteEvent += this.UpdateSpriteImage;
        this.m_Tweener.Play(true);
    }

    public void OnPressButtonHandler(bool pressed)
    {
        // Presses made while no ball is bound are ignored.
        if (pressed && this.Ball != null)
        {
            if (this.Ball.CurrentState == ST_BallController.State.Crushed)
            {
                this.Ball.UnCrush();
            }
            else
            {
                this.Ball.Crush();
            }
        }
    }

    private void UpdateSpriteImage()
    {
        if (this.Ball.CurrentState == ST_BallController.State.Crushed)
        {
            // Sprite names are built from the pool type name: BlueBall gives
            // HUD_ST_BlueBall_Crush, so the atlas needs both variants for each ball type.
            this.m_Sprite.spriteName = "HUD_ST_" + this.BallType.ToString() + "_Crush";
        }
        else
        {
            this.m_Sprite.spriteName = "HUD_ST_" + this.BallType.ToString() + "_UnCrush";
        }
    }

    private void DeadHandler()
    {
        this.m_Tweener.Play(false);
        this.Ball.BallDeadEvent -= this.DeadHandler;
        this.Ball.CrushCompleteEvent -= this.UpdateSpriteImage;
        this.Ball.UnCrushCompleteEvent -= this.UpdateSpriteImage;
        this.Ball = null;
    }
}
