/*
 * Serializable pair of speed and acceleration values, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]
public class ED_AgentSpeed
{
    public float Speed;
    public float Acceleration;
}
