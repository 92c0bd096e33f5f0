/*
 * Central audio player for the game, found or created through a lazy singleton. Awake prepares
 * every AudioData against this GameObject and builds an enum-indexed table of one-shot sounds.
 * Gameplay code then drives the named looping and one-shot sources through the Start/Stop/Play
 * methods. Pause and resume act only on the looping sounds listed for the menu. A low-energy beep
 * runs each frame through an UpdateHandler callback between StartLowLife and StopLowLife.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Inspector pairing of a one-shot enum value with its audio; Awake copies these into the sorted
/// table and then clears this array.
/// </summary>
[Serializable]
public class BE_Audio_OneShotData
{
    public BE_Audio_OneShot Type;
    public AudioData Data;
}

[AddComponentMenu("Custom/BE/AudioManager")]
public class BE_AudioManager : MonoBehaviour
{
    public AudioData Music;
    public AudioData MusicVictory;
    public AudioData Engine;
    public AudioData Pickup;
    public AudioData WoodCut;
    public AudioData Alarm;
    public AudioData ScoreLoop;
    public AudioData LowEnergy;

    public BE_Audio_OneShotData[] OneShotDataBE;
    /// <summary>
    /// Indexed by the integer value of BE_Audio_OneShot, so lookup is one array access. A type with
    /// no inspector entry leaves its slot null.
    /// </summary>
    private AudioData[] m_SortedOneShotDataBE;

    /// <summary>
    /// Weights applied to the two speed inputs in SetEnginePitch.
    /// </summary>
    public float PropPitchBaseScale = 0.2f;
    public float PropPitchAddScale = 0.2f;

    private float m_PropellerInterval;
    private float m_PropellerTimer;

    public float MusicFadeDuration = 4;

    /// <summary>
    /// Looping sources that PauseLoopingSounds and ResumeLoopingSounds act on; music is not in this
    /// list.
    /// </summary>
    List<AudioData> m_PauseInMenu = new List<AudioData>();

    enum UpdateHandlers
    {
        LowLife,        
    }
    private UpdateHandler m_UpdateHandler;

    private float m_LowLifeTimer;


    private static BE_AudioManager m_Instance;
    /// <summary>
    /// Uses the scene's existing manager if there is one; otherwise it makes a new GameObject named
    /// AudioManager to hold it.
    /// </summary>
    public static BE_AudioManager Instance
    {
        get
        {
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof(BE_AudioManager)) as BE_AudioManager;
                if (!m_Instance)
                    m_Instance = new GameObject { name = "AudioManager" }.AddComponent(typeof(BE_AudioManager)) as BE_AudioManager;
            }
            return m_Instance;
        }
    }

    
    private float m_OriginalMusicVolume;

    void OnDestroy()
    {
        Go.killAllTweensWithTarget(Music.AS);
        Destroy(m_Instance);
        m_Instance = null;
    }

    void Awake()
    {
        m_UpdateHandler = new UpdateHandler();

        // The table is sized by the number of enum values. If two entries share a Type, the later
        // one overwrites the earlier.
        var arr = Enum.GetValues(typeof(BE_Audio_OneShot));
        m_SortedOneShotDataBE = new AudioData[arr.Length];
        foreach (var d in OneShotDataBE)
        {
            d.Data.Init(gameObject);
            m_SortedOneShotDataBE[(int)d.Type] = d.Data;            
        }
        Array.Clear(OneShotDataBE, 0, OneShotDataBE.Length);


        Music.Init(gameObject);
        MusicVictory.Init(gameObject);
        ScoreLoop.Init(gameObject);
        Engine.Init(gameObject);
        Pickup.Init(gameObject);
        WoodCut.Init(gameObject);
        Alarm.Init(gameObject);
        LowEnergy.Init(gameObject);


        m_PauseInMenu.Add(Engine);
        m_PauseInMenu.Add(WoodCut);
        m_PauseInMenu.Add(Alarm);
        m_PauseInMenu.Add(LowEnergy);        

        // Captured once so StartMusic can undo the volume fade left by StopMusic.
        m_OriginalMusicVolume = Music.AS.volume;
    }

    void Start()
    {
        MusicVictory.AS.Play();
        MusicVictory.AS.Stop();
    }

    void Update()
    {
        m_UpdateHandler.Update();
    }

    public void PlayOneShot(BE_Audio_OneShot type)
    {
        AudioSource audioSource = m_SortedOneShotDataBE[(int)type].AS;
        if (audioSource.clip != null) audioSource.Play();
    }

    public void PauseLoopingSounds()
    {
        // Only sources that were actually playing get marked, so resume restarts just those and
        // leaves stopped ones silent.
        foreach (var d in m_PauseInMenu)
        {
            if (d.AS.isPlaying)
            {
                d.AS.Pause();
                d.Paused = true;
            }
        }
    }
    public void ResumeLoopingSounds()
    {
        foreach (var d in m_PauseInMenu)
        {
            if (d.Paused)
            {
                d.Paused = false;
                d.AS.Play();
            }
        }
    }



    public void StartMusic()
    {
        // Kills any fade still running so it cannot drop the volume or stop the music that starts
        // here.
        Go.killAllTweensWithTarget(Music.AS);
        Music.AS.volume = m_OriginalMusicVolume;
        Music.AS.Play();
    }

    public void StopMusic()
    {        
        // Fades the volume to 0 over one second, then stops playback in OnMusicFadeComplete. The
        // fade ignores time scale, so it still finishes while the game is paused with timeScale at
        // 0.
        Go.to(Music.AS, 1.0f,
            new GoTweenConfig()
            .floatProp("volume", 0, false)
            .setUpdateType(GoUpdateType.TimeScaleIndependentUpdate)
            .onComplete(OnMusicFadeComplete));
    }

    void OnMusicFadeComplete(AbstractGoTween tween)
    {
        Music.AS.Stop();
    }

    public void Mute(bool mute)
    {        
        // Sets the global listener volume, so it affects every source and not just the ones
        // managed here.
        AudioListener.volume = (mute) ? 0 : 1;
    }

    public void PlayScoreLoop()
    {
        ScoreLoop.AS.Play();
    }

    public void ScoreLoopPitch(float val)
    {
        ScoreLoop.AS.pitch = val;
    }

    public void StopScoreLoop()
    {
        ScoreLoop.AS.Stop();
    }

    public void StartMusicVictory()
    {
        MusicVictory.AS.Play();
    }

    public void StopMusicVictory()
    {
        MusicVictory.AS.Stop();
    }

    public void StartEngine()
    {
        Engine.AS.Play();
    }

    public void StopEngine()
    {        
        Engine.AS.Stop();
    }

    public bool IsEnginePlaying()
    {
        return Engine.AS.isPlaying;
    }

    public void SetEnginePitch(float propBaseSpeed, float propAddSpeed)
    {        
        // Linear mix of the two speeds. For example, base 5 and add 2 with both scales at 0.2 give
        // 1.0 + 0.4 = 1.4.
        Engine.AS.pitch = propBaseSpeed * PropPitchBaseScale + (propAddSpeed) * PropPitchAddScale;
    }

    public void StartLowLife()
    {
        m_UpdateHandler.SetHandler((int)UpdateHandlers.LowLife, () => 
        {
            // Beeps get more frequent as energy falls. Energy 10 with warning level 20 gives a
            // beep every 0.5 s, while energy 2 gives 0.1, which is clamped to 0.2.
            float interval = Mathf.Max(BE_SessionDataLevel.EnergyMeter / BE_Twiggy.Instance.EnergyWarningLevel, 0.2f);

            m_LowLifeTimer += Time.deltaTime;
            if (m_LowLifeTimer >= interval)
            {
                // Subtracting rather than zeroing keeps the overshoot, so the beep rate stays
                // steady across frame lengths. The timer is never reset, so its value carries over
                // into the next StartLowLife.
                m_LowLifeTimer -= interval;
                LowEnergy.AS.Play();
            }
        });
    }

    public void StopLowLife()
    {
        m_UpdateHandler.RemoveHandler((int)UpdateHandlers.LowLife);
    }

    public void StartWoodCut()
    {
        WoodCut.AS.Play();
    }

    public void StopWoodCut()
    {        
        WoodCut.AS.Stop();
    }

    public void StartApproachingDanger()
    {

    }

    public void StopApproachingDanger()
    {

    }

    public void StartAlarmBrokenEngine()
    {
        Alarm.AS.Play();
    }

    public void StopAlarmBrokenEngine()
    {
        Alarm.AS.Stop();
    }

    public void PlayPickup(int multiplier)
    {
        // Pitch rises with the combo: multiplier 1 gives 1.4 and multiplier 2 gives 1.8. At the
        // maximum combo, the Combo and Cheer one-shots can both play together.
        Pickup.AS.pitch = 1.0f + 0.4f * multiplier;
        Pickup.AS.Play();

        if(multiplier >= 2)
        {
            PlayOneShot(BE_Audio_OneShot.Combo);
        }

        if (multiplier == BE_PickupManager.Instance.MaxScoreCombo)
        {
            PlayOneShot(BE_Audio_OneShot.Cheer);
        }
    }


        
}
