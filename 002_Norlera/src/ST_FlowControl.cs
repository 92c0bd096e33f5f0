/*
 * Collects tween flows handed in through Setup and drives them together, so play, reverse, pause,
 * rewind and destroy each apply to every collected flow. Awake must create the list before any
 * Setup call. Start records the transform pose that ResetFlow later restores. When PlayOnAwake is
 * set, each Setup call starts playback at once, or after TimeOffset seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ST_FlowControl : MonoBehaviour 
{
    /// <summary>
    /// Despite the name, this takes effect in Setup, not in Awake.
    /// </summary>
    public bool PlayOnAwake;
    public float TimeOffset;
    public ST_PathRepeat PathRepeat;

    //Member
    private List<GoTweenFlow> m_Flows;
    private Vector3 m_StartPos;
    private Quaternion m_StartRot;


    //Member functions

    //Play all
    public void PlayForward()
    {
        foreach(GoTweenFlow flow in this.m_Flows)
        {
            flow.playForward();
        }
    }

    //Play backwards all
    public void PlayBackwards()
    {
        foreach(GoTweenFlow flow in this.m_Flows)
        {
            flow.playBackwards();
        }
    }

    //Pause all
    public void Pause()
    {
        foreach(GoTweenFlow flow in this.m_Flows)
        {
            flow.pause();
        }
    }

    //Play all
    public void Play()
    {
        foreach(GoTweenFlow flow in this.m_Flows)
        {
            flow.play();
        }
    }



    private void Awake()
    {
        this.m_Flows = new List<GoTweenFlow>();
    }

    private void Start()
    {
        this.m_StartPos = transform.position;
        this.m_StartRot = transform.rotation;
    }
	
	/// <summary>
	/// Called by the path and rotation components from their Start; each call plays every flow
	/// gathered so far, not only the new one.
	/// </summary>
	public void Setup(GoTweenFlow flow)
    {
        this.m_Flows.Add(flow);

        if (this.PlayOnAwake)
        {
            if (this.TimeOffset > 0f)
            {
                WaitManager.Instance.WaitAndCall(this.TimeOffset, this.Play);
            }
            else
            {
                this.Play();
            }
        }
    }

    //Resets the object to its position on instantiation
    public void ResetFlow()
    {
        this.transform.position = m_StartPos;
        this.transform.rotation = m_StartRot;
        foreach(GoTweenFlow flow in this.m_Flows)
        {
            flow.rewind();
        }   
    }

    private void OnDestroy()
    {
        foreach(GoTweenFlow flow in this.m_Flows)
        {
            flow.destroy();
        }
    }
}
