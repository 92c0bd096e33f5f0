// The game's ST_AudioManager: every Stomp sound as AudioData, music and the looping sounds paused in menus.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the Stomp sounds. Awake binds them all to this GameObject. Looping sources (the card
/// switch and each ball's roll, registered by the balls) are paused around the menus.
/// </summary>
public class ST_AudioManager : MonoBehaviour
{
    private static ST_AudioManager m_Instance;
    public static ST_AudioManager Instance
    {
        get
        {
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof(ST_AudioManager)) as ST_AudioManager;
            }
            return m_Instance;
        }
    }

    void OnDestroy()
    {
        m_Instance = null;
    }

    public AudioData Music;

    public AudioData[] JumpSounds;
    public Vector2 JumpPitchRange = new Vector2(0.9f, 1.1f);
    public AudioData[] LandSounds;
    public Vector2 LandPitchRange = new Vector2(0.8f, 1.2f);
    public AudioData[] CrushSounds;
    public Vector2 CrushPitchRange = new Vector2(0.9f, 1.3f);

    public AudioData BallAppears;
    public AudioData BallDie;
    public AudioData Bounce;
    public AudioData CandyBase;
    public AudioData CandyBig;
    public AudioData CardOn;
    public AudioData ChangeDirection;
    public AudioData GearCollect;
    public AudioData JumpBreak;
    public AudioData LandBig;
    public AudioData SecretFound;
    public AudioData SpeedUp;
    public AudioData Stick;
    public AudioData SwitchCardStay;

    private List<AudioSource> m_PauseInMenu = new List<AudioSource>();
    private List<AudioSource> m_Paused = new List<AudioSource>();
    private float m_OriginalMusicVolume;

    void Awake()
    {
        Music.Init(gameObject);
        foreach (AudioData ad in JumpSounds)
            ad.Init(gameObject);
        foreach (AudioData ad in LandSounds)
            ad.Init(gameObject);
        foreach (AudioData ad in CrushSounds)
            ad.Init(gameObject);
        BallAppears.Init(gameObject);
        BallDie.Init(gameObject);
        Bounce.Init(gameObject);
        CandyBase.Init(gameObject);
        CandyBig.Init(gameObject);
        CardOn.Init(gameObject);
        ChangeDirection.Init(gameObject);
        GearCollect.Init(gameObject);
        JumpBreak.Init(gameObject);
        LandBig.Init(gameObject);
        SecretFound.Init(gameObject);
        SpeedUp.Init(gameObject);
        Stick.Init(gameObject);
        SwitchCardStay.Init(gameObject);

        m_PauseInMenu.Add(SwitchCardStay.AS);
        m_OriginalMusicVolume = Music.AS.volume;
    }

    public void RegisterLoopingSound(AudioSource source)
    {
        m_PauseInMenu.Add(source);
    }

    public void PauseLoopingSounds()
    {
        foreach (AudioSource source in m_PauseInMenu)
        {
            // Only sources playing now are resumed later.
            if (source != null && source.isPlaying)
            {
                source.Pause();
                m_Paused.Add(source);
            }
        }
    }

    public void ResumeLoopingSounds()
    {
        foreach (AudioSource source in m_Paused)
        {
            if (source != null)
                source.Play();
        }
        m_Paused.Clear();
    }

    public void PlayJumpSound()
    {
        PlayRandom(JumpSounds, JumpPitchRange);
    }

    public void PlayLandSound()
    {
        PlayRandom(LandSounds, LandPitchRange);
    }

    public void PlayCrushSound()
    {
        PlayRandom(CrushSounds, CrushPitchRange);
    }

    private void PlayRandom(AudioData[] sounds, Vector2 pitchRange)
    {
        // One sound of the set at a random pitch between x and y.
        AudioSource source = sounds[Random.Range(0, sounds.Length)].AS;
        source.pitch = Random.Range(pitchRange.x, pitchRange.y);
        source.Play();
    }

    public void StartMusic()
    {
        // A running fade-out would stop the music just restarted.
        Go.killAllTweensWithTarget(Music.AS);
        Music.AS.volume = m_OriginalMusicVolume;
        Music.AS.Play();
    }

    public void StopMusic()
    {
        // Time-scale independent, so the fade also runs while paused.
        Go.to(Music.AS, 1f, new GoTweenConfig().floatProp("volume", 0f).setUpdateType(GoUpdateType.TimeScaleIndependentUpdate).onComplete(OnMusicFadeComplete));
    }

    private void OnMusicFadeComplete(AbstractGoTween tween)
    {
        Music.AS.Stop();
    }

    public void Mute(bool mute)
    {
        AudioListener.volume = mute ? 0 : 1;
    }
}
