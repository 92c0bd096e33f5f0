/*
 * Serializable audio settings edited as plain fields; Init adds an AudioSource to a given
 * GameObject, copies each setting onto it and keeps it in AS for later playback control.
 */
using System;
using UnityEngine;





[Serializable]
public class AudioData
{
    public AudioClip AudioClip;
    public bool PlayOnAwake;
    public bool Loop;
    public float Volume = 1.0f;
    public float Pitch = 1.0f;
    
    public int Priority = 128;
    public float Pan2d;

    [HideInInspector]
    public AudioSource AS;
    [HideInInspector]
    public bool Paused;

    public void Init( GameObject parent )
    {
        // Each call adds a new component, so calling Init twice leaves two sources on the parent.
        AS = parent.AddComponent<AudioSource>();

        AS.clip = AudioClip;
        AS.playOnAwake = PlayOnAwake;
        AS.loop = Loop;

        AS.volume = Volume;
        AS.pitch = Pitch;
        AS.priority = Priority;
        AS.pan = Pan2d;
    }
}
