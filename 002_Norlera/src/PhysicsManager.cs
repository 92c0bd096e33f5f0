/*
 * Applies global physics settings at Awake, chosen per device. PhysicsData holds gravity, sleep,
 * solver and layer-collision values. PhysicsManager takes the first DeviceExceptionData entry
 * whose DeviceId matches the device model regardless of case, or DefaultData when none matches. It
 * then writes the chosen values to Unity's Physics class.
 */
using System;

using UnityEngine;





[Serializable]
public class CollisionMatrixEntry
{
    public Layers_Ench                 layer1;
    public Layers_Ench                 layer2;
    public bool                     ignoreCollision;
}


[Serializable]
public class PhysicsDeviceExceptionData
{
    public string                   DeviceId;
    public PhysicsData              Data;
}


[Serializable]
public class PhysicsData
{
    public CollisionMatrixEntry[]   CollisionMatrixExceptions;
    public Vector3                  Gravity = new Vector3( 0.0f, -9.81f, 0.0f );
    public float                    BounceThreshold = 0.1f;
    public float                    SleepVelocity = 0.15f;
    public float                    SleepAngularVelocity = 0.14f;
    public float                    MaxAngularVelocity = 7.0f;
    public float                    MinPenetrationForPenalty = 0.01f;
    public int                      SolverIterationCount = 6;
}


/// <summary>
/// Handles the setting up of physics
/// </summary>
public class PhysicsManager : MonoBehaviour
{
    public PhysicsData              DefaultData;
    public PhysicsDeviceExceptionData[]
                                    DeviceExceptionData;


    private void Awake()
    {
        // Both sides are upper-cased, so a DeviceId of "abc-1" matches a model reported as
        // "ABC-1". The loop stops at the first match, so a later entry with the same id is never
        // used.
        string deviceId = SystemInfo.deviceModel.ToUpper();
        PhysicsData data = DefaultData;
        foreach( PhysicsDeviceExceptionData devException in DeviceExceptionData ) {
            if( deviceId.Equals( devException.DeviceId.ToUpper() ) ) {
                data = devException.Data;
                break;
            }
        }
        
        ApplySettings( data );
    }


    private void ApplySettings( PhysicsData data )
    {
        //setup collision matrix
        foreach( CollisionMatrixEntry matrixEntry in data.CollisionMatrixExceptions ) {
            // Layers are cast to int, so each Layers_Ench value must equal a Unity layer index. An
            // entry with ignoreCollision set to false re-enables collision between its two layers.
            Physics.IgnoreLayerCollision( (int)matrixEntry.layer1, (int)matrixEntry.layer2, matrixEntry.ignoreCollision );
        }

        Physics.gravity = data.Gravity;
        Physics.bounceThreshold = data.BounceThreshold;
        Physics.sleepVelocity = data.SleepVelocity;
        Physics.sleepAngularVelocity = data.SleepAngularVelocity;
        Physics.maxAngularVelocity = data.MaxAngularVelocity;
        Physics.minPenetrationForPenalty = data.MinPenetrationForPenalty;
        Physics.solverIterationCount = data.SolverIterationCount;
    }
}
