/*
 * Exposes a rigidbody's position and rotation as Vector3 properties that a tween can set by name.
 * It also holds inspector settings for duration, easing, looping and a list of rotations.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ST_TweenRotationData
{
    public Vector3 rotation;
}

public class ST_TweenRotation : MonoBehaviour
{	
    //Inspector settings
    public float Duration = 5f;
    public GoEaseType EaseType;
    public GoLoopType LoopType;
    public Vector3[] RotationSequence;

    //Properties
    public Vector3 RigidbodyMovePosition
    {
        get { return rigidbody.position; }
        set { rigidbody.MovePosition( value ); }
    }

    //Set rigidbody rotation
    public Vector3 RigidbodyMoveRotation
    {
        get { return rigidbody.rotation.eulerAngles; }
        set { rigidbody.MoveRotation( Quaternion.Euler( value ) ); }
    }
}
