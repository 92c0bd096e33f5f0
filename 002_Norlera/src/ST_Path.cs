/*
 * Moves and rotates a kinematic rigidbody along a named spline by building one tween flow and
 * handing it to the sibling ST_FlowControl, which decides when it plays. Position and rotation are
 * two separate chains, both inserted at time zero of that flow, so they run side by side. Each
 * chain is padded by the same start and end delays. All tweens use fixed-update timing because
 * they write through Rigidbody.MovePosition and MoveRotation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent (typeof(ST_FlowControl))]
[RequireComponent (typeof(Rigidbody))]

public class ST_Path : MonoBehaviour
{
    //Inspector settings
    public float Duration = 5f;
    public string PathName = "Change To Unique Name";
    public GoEaseType EaseType;
    public GoLoopType LoopType;
    public float StartDelay;
    public float EndDelay;

    [CompactAttribute]
    public Vector3 StartRotation;

    public List<Vector3> RotationNodes;

    [HideInInspector]
    public bool UseStraightLines;

    //Properties
    public Vector3 RigidbodyMovePosition
    {
        // The tweens find this property by its string name, so renaming it breaks the path tween.
        get { return this.rigidbody.position; }
        set { this.rigidbody.MovePosition( value ); }
    }

    //Set rigidbody rotation
    public Vector3 RigidbodyMoveRotation
    {
        get { return rigidbody.rotation.eulerAngles; }
        set { rigidbody.MoveRotation( Quaternion.Euler( value ) ); }
    }

    //Member  variables
    private ST_FlowControl m_FlowControl;
    private GoTween m_Tween;
    private GoTweenChain m_Chain;
    private GoTweenChain m_ChainPath;

    //UnityEngine functions

    private void Awake()
    {
        this.m_FlowControl = this.GetComponent<ST_FlowControl>();
        // Interpolation smooths the rendered motion between the fixed steps in which the tweens
        // move the body.
        this.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        this.rigidbody.isKinematic = true;
    }

    private void Start()
    {
        this.SetupTween();
    }

    //On creating the flow
    private void  SetupTween() 
    {
        //Path
         GoSpline spline = new GoSpline(this.PathName, this.UseStraightLines);
        
        GoTweenConfig config = new GoTweenConfig();
        config.vector3PathProp("RigidbodyMovePosition", spline, true);
        config.easeType = this.EaseType;
        config.setUpdateType(GoUpdateType.FixedUpdate);
        
        this.m_Tween = new GoTween(this, this.Duration, config, null);
        
        GoTweenCollectionConfig chainConfigPath = new GoTweenCollectionConfig();
        chainConfigPath.setUpdateType(GoUpdateType.FixedUpdate);

        this.m_ChainPath = new GoTweenChain(chainConfigPath);
        this.m_ChainPath.appendDelay(this.StartDelay);
        this.m_ChainPath.append( this.m_Tween);
        this.m_ChainPath.appendDelay(this.EndDelay);

        //Rotation
        GoTweenCollectionConfig chainConfig = new GoTweenCollectionConfig();
        chainConfig.setUpdateType(GoUpdateType.FixedUpdate);
        this.m_Chain = new GoTweenChain(chainConfig);
        this.m_Chain.appendDelay(this.StartDelay);

        foreach(Vector3 target in this.RotationNodes)
        {
            config = new GoTweenConfig();
            config.setUpdateType(GoUpdateType.FixedUpdate);
            config.vector3Prop("RigidbodyMoveRotation", target, true);
            // Duration is split evenly across the nodes: a Duration of 5 with 4 nodes gives 1.25
            // seconds per rotation. With no nodes the loop body never runs, so the division never
            // happens.
            this.m_Chain.append(new GoTween(this, this.Duration / this.RotationNodes.Count, config, null));
        }

        this.m_Chain.appendDelay(this.EndDelay);
        
        GoTweenCollectionConfig collectionConfig = new GoTweenCollectionConfig();
        collectionConfig.setUpdateType(GoUpdateType.FixedUpdate);
        collectionConfig.loopType = this.LoopType;
        
        if (this.m_FlowControl.PathRepeat == ST_PathRepeat.Infinite)
        {
            // Infinite repeat is set as int.MaxValue iterations of the whole flow, covering both
            // chains together.
            collectionConfig.setIterations(int.MaxValue);
            Debug.Log(this.gameObject.name + " repeating for " +TimeSpan.FromSeconds(int.MaxValue * this.Duration).Hours + " hours");
        }

        GoTweenFlow flow = new GoTweenFlow(collectionConfig);
        flow.insert(0, this.m_ChainPath).insert(0, this.m_Chain);

        // Hands the flow over; ST_FlowControl.Setup decides whether it starts now, starts after a
        // delay, or waits for an explicit Play.
        this.m_FlowControl.Setup(flow);
    }
}
