/*
 * Filters the enter and exit events of a sibling DualTrigger by ball type and republishes them as
 * TriggerEnterEvent and TriggerExitEvent. The mode is fixed in Awake. With AnyBall it counts balls
 * inside and reports only the first entry and the last exit. With a specific colour it maps the
 * colour to a pool ball type and forwards every matching enter and exit without counting. Both
 * events start with empty delegates, so they can be raised with no subscribers.
 */
using UnityEngine;
using System;

public class ST_TriggerBallFilter : MonoBehaviour 
{

    //Member variables
    public ST_BallTriggerType TriggeredBy;
    private ST_PoolManager.ST_PoolTypeBalls m_AllowedBallType;
    private int m_NumInTrigger;

    //Events
    public event Action<Collider> TriggerEnterEvent = delegate(Collider act){};
    public event Action<Collider> TriggerExitEvent = delegate(Collider act){};

    // The possible types for triggering this function
    public enum ST_BallTriggerType
    {
        AnyBall         = 0,
        Yellow          = 1,
        Blue            = 2,
        Green           = 3,
        Red             = 4
    }

    //UnityEngine functions

    private void Awake() 
    {
        this.m_NumInTrigger = 0;
        // A DualTrigger on the same object is required, and its events are the only input.
        DualTrigger dt = this.GetComponent<DualTrigger>();
        if (this.TriggeredBy == ST_BallTriggerType.AnyBall)
        {
            dt.EnterEvent += this.HandleDtEnterAny;
            dt.ExitEvent += this.HandleDtExitAny;
        }
        else
        {
            switch (TriggeredBy)
            {
                case ST_BallTriggerType.Blue:
                    this.m_AllowedBallType = ST_PoolManager.ST_PoolTypeBalls.BlueBall;
                    break;

                case ST_BallTriggerType.Red:
                    this.m_AllowedBallType = ST_PoolManager.ST_PoolTypeBalls.RedBall;
                    break;

                case ST_BallTriggerType.Green:
                    this.m_AllowedBallType = ST_PoolManager.ST_PoolTypeBalls.GreenBall;
                    break;

                case ST_BallTriggerType.Yellow:
                    this.m_AllowedBallType = ST_PoolManager.ST_PoolTypeBalls.YellowBall;
                    break;

                default:
                    break;
            }
            dt.EnterEvent += this.HandleDtEnterSpecific;
            dt.ExitEvent += this.HandleDtExitSpecific;
        }
	}

    //Custom event handlers

    //Routed on trigger enter
    private void HandleDtEnterSpecific(Collider other) 
    {
        // The ball's type comes from its collider's parent. The specific handlers do no counting,
        // so two matching balls give two enter events.
        if (other.transform.parent.GetComponent<ST_BallType>().BallType == this.m_AllowedBallType)
        {
            this.TriggerEnterEvent(other);
        }
    }

    //Routed on trigger exit
    private void HandleDtExitSpecific(Collider other) 
    {
        if (other.transform.parent.GetComponent<ST_BallType>().BallType == this.m_AllowedBallType)
        {
            this.TriggerExitEvent(other);
        }
    }

    //Routed on trigger enter
    private void HandleDtEnterAny(Collider other) 
    {
        this.m_NumInTrigger++;
        if (this.m_NumInTrigger == 1) //THe first to enter
        {
            this.TriggerEnterEvent(other);
        }
    }

    //Routed on trigger exit
    private void HandleDtExitAny(Collider other) 
    {
        this.m_NumInTrigger--;
        if (this.m_NumInTrigger == 0) //THe last to leave
        {
            this.TriggerExitEvent(other);
        }
    }
}
