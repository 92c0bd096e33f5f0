/*
 * Plays an inspector-defined list of rotations on a kinematic rigidbody, one after another, each
 * with its own duration, ease and optional pauses before and after. The entries become one tween
 * chain inside a flow that is passed to the sibling ST_FlowControl, which owns playback. Every
 * tween runs in fixed update and writes rotation through the RigidbodyMoveRotation property, which
 * it looks up by name.
 */
using UnityEngine;
using System;

/// <summary>
/// One step of the sequence as edited in the inspector; Rotation is the tween's target for
/// RigidbodyMoveRotation.
/// </summary>
[Serializable]
public class ST_RotationEntry
{
    public float StartDelay;

    [CompactAttribute]
    public Vector3 Rotation = Vector3.zero;

    public float EndDelay;
    public float Duration = 5f;
    public GoEaseType EaseType;
}

[RequireComponent (typeof(ST_FlowControl))]
[RequireComponent (typeof(Rigidbody))]

public class ST_RotationSequence : MonoBehaviour 
{
    //Inspector settings
    public ST_RotationEntry[] Rotations;
    public GoLoopType LoopType;

    //Properties
    public Vector3 RigidbodyMovePosition
    {
        get { return this.rigidbody.position; }
        set { this.rigidbody.MovePosition( value ); }
    }
    
    //Set rigidbody rotation
    public Vector3 RigidbodyMoveRotation
    {
        // Reads back as Euler angles taken from the rigidbody's current quaternion.
        get { return rigidbody.rotation.eulerAngles; }
        set { rigidbody.MoveRotation( Quaternion.Euler( value ) ); }
    }

    
    //Member  variables
    [CompactAttribute]
    public Vector3 forward = Vector3.forward;
    
    private ST_FlowControl m_FlowControl;
    private GoTweenChain m_Chain;

    //UnityEngine functions

    private void Awake()
    {
        this.m_FlowControl = this.GetComponent<ST_FlowControl>();
        this.rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        this.rigidbody.isKinematic = true;
    }

    private void Start()
    {
        this.SetupTween();
    }

    //On creating the flow
    private void SetupTween() 
    {   
        //Rotation
        GoTweenCollectionConfig chainConfig = new GoTweenCollectionConfig();
        chainConfig.setUpdateType(GoUpdateType.FixedUpdate);
        this.m_Chain = new GoTweenChain(chainConfig);

        foreach(ST_RotationEntry entry in this.Rotations)
        {
            // Delays of zero or less add nothing to the chain, so an entry with both delays at 0
            // is just its rotation tween.
            if (entry.StartDelay > 0f)
            {
                this.m_Chain.appendDelay(entry.StartDelay);
            }
            GoTweenConfig config = new GoTweenConfig();
            config.setUpdateType(GoUpdateType.FixedUpdate);
            config.setEaseType(entry.EaseType);
            config.vector3Prop("RigidbodyMoveRotation", entry.Rotation, true);
            this.m_Chain.append(new GoTween(this, entry.Duration, config, null));
            if (entry.EndDelay > 0f)
            {
                this.m_Chain.appendDelay(entry.EndDelay);
            }
        }
        
        GoTweenCollectionConfig collectionConfig = new GoTweenCollectionConfig();
        collectionConfig.setUpdateType(GoUpdateType.FixedUpdate);
        collectionConfig.loopType = this.LoopType;
        
        // Only the Infinite setting changes the iteration count; otherwise it stays as the config
        // creates it.
        if (this.m_FlowControl.PathRepeat == ST_PathRepeat.Infinite)
        {
            collectionConfig.setIterations(int.MaxValue);
        }

        GoTweenFlow flow = new GoTweenFlow(collectionConfig);
        flow.insert(0, this.m_Chain);

        this.m_FlowControl.Setup(flow);
    }
}
