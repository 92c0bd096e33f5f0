/*
 * Moves the menu camera onto one of the Targets transforms, either tweened over ShiftDuration or
 * instantly, and raises ArrivedEvent once it is in place.
 */
using System;
using UnityEngine;

public class ED_MenuCam : MonoBehaviour 
{
    public Transform[] Targets;                        // List of all level transforms
    public float ShiftDuration = 0.6f;                // Time it takes to animate

    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public event Action ArrivedEvent = () => {};

    public void AnimateToIndex(int index)
    {
        transform.positionTo(ShiftDuration, Targets[index].position)
            .setOnCompleteHandler(HandleComplete);
        transform.eularAnglesTo(ShiftDuration, Targets[index].rotation.eulerAngles);
    }

    public void JumpToIndex(int index)
    {
        transform.position = Targets[index].position;
        transform.rotation = Targets[index].rotation;
        ArrivedEvent();
    }

    void HandleComplete(AbstractGoTween tween)
    {
        ArrivedEvent();
    }
}
