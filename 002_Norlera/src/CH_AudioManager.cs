/*
 * Central audio component for the scene, found lazily as a singleton through Instance. Awake
 * initialises every AudioData on this object and collects the loops that pause with the menu. It
 * also subscribes to the dish's rotten and reset events, so the music pitch wobbles while the dish
 * is rotten. Per-frame work runs through an UpdateHandler keyed by the UpdateHandlers enum and
 * ticked in Update. Bounce and crush sounds pick a random clip and pitch, and StopMusic fades the
 * music out over one second before stopping it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Custom/BE/AudioManager")]
public class CH_AudioManager : MonoBehaviour
{
	private static CH_AudioManager m_Instance;
	/// <summary>
	/// Searches the scene only when the cached reference is missing or destroyed. OnDestroy clears
	/// it, so a later call searches again.
	/// </summary>
	public static CH_AudioManager Instance
	{
		get
		{
			if(!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(CH_AudioManager)) as CH_AudioManager;
			}
			return m_Instance;
		}
	}

	private void OnDestroy ()
	{
		m_Instance = null;
	}

    public AudioData Music;
    public float MusicFadeDuration = 4.0f;

    public AudioData[] BounceSounds;
    /// <summary>
    /// Minimum pitch in x and maximum in y for bounce sounds.
    /// </summary>
    public Vector2 BouncePitchRange = new Vector2(0.7f,1.3f);
    public AudioData[] CrushSounds;
    public Vector2 CrushPitchRange = new Vector2(0.9f,1.5f);
	public AudioData TurnGoldSound;
	public AudioData TurnRottenSound;
    public AudioData FlyDead;
    public AudioData FlyLaugh;
    public AudioData GreaseInPan;
	public AudioData PanHit;
	public AudioData RottenPan;
	public AudioData SendPan;

	public AudioData LoseTime;
	public AudioData SendCombo;
	public AudioData SendComboGold;
    public AudioData SendComplete;
	public AudioData SendIncomplete;

    public AudioData BlenderOn;
    public AudioData BoxSendItem;
    public AudioData CuttersCut;
    public AudioData CuttersInCloset;
    public AudioData FridgeGiveBonus;
    public AudioData FridgeGiveRotten;
    public AudioData FridgeEnter;
    public AudioData BoxTapped;
    public AudioData OvenClose;
    public AudioData OvenOpen;
    public AudioData ToasterAppears;
    public AudioData ToasterLaunch;
    public AudioData GearTapped;
    public AudioData CountDown;
    public AudioData PowerupTapped;
    public AudioData FlyDrinking;
    public AudioData FanHit;
    public AudioData RecipeReady;

    public AudioData StretchLoop;
    public AudioData FlyLoop;
    public AudioData CuttersFlyLoop;

    public AudioData TimerLoop;
	
	UpdateHandler m_UpdateHandler;

    public float RottenPitch = 0.7f;

    /// <summary>
    /// Loops paused by PauseLoopingSounds and restarted by ResumeLoopingSounds; filled in Awake.
    /// </summary>
    List<AudioData> m_PauseInMenu = new List<AudioData>();

    //// METHODS ///////////////////////////////////////////////////////////////
   
	private void Awake ()
    {
		// Created first because StartRottenMusic registers on it and Update ticks it.
		m_UpdateHandler = new UpdateHandler();

		// init
        Music.Init(gameObject);
		TurnGoldSound.Init(gameObject);
		TurnRottenSound.Init(gameObject);
		FlyDead.Init(gameObject);
		FlyLaugh.Init(gameObject);		
		GreaseInPan.Init(gameObject);
		PanHit.Init(gameObject);
		RottenPan.Init(gameObject);
		SendPan.Init(gameObject);
		
		LoseTime.Init(gameObject);
		SendCombo.Init(gameObject);
		SendComboGold.Init(gameObject);
		SendComplete.Init(gameObject);
		SendIncomplete.Init(gameObject);

        BlenderOn.Init(gameObject);
        BoxSendItem.Init(gameObject);
        CuttersCut.Init(gameObject);
        CuttersInCloset.Init(gameObject);
        FridgeGiveBonus.Init(gameObject);
        FridgeGiveRotten.Init(gameObject);
        FridgeEnter.Init(gameObject);
        BoxTapped.Init(gameObject);
        OvenClose.Init(gameObject);
        OvenOpen.Init(gameObject);
        ToasterAppears.Init(gameObject);
        ToasterLaunch.Init(gameObject);
        GearTapped.Init(gameObject);
        CountDown.Init(gameObject);
        PowerupTapped.Init(gameObject);
        FlyDrinking.Init(gameObject);
        FanHit.Init(gameObject);
        StretchLoop.Init(gameObject);
        FlyLoop.Init(gameObject);
        CuttersFlyLoop.Init(gameObject);
        TimerLoop.Init(gameObject);
        RecipeReady.Init(gameObject);
			
        foreach(AudioData ad in BounceSounds)
        {
            ad.Init(gameObject);
        }

        foreach(AudioData ad in CrushSounds)
        {
            ad.Init(gameObject);
        }

        m_PauseInMenu.Add(StretchLoop);
        m_PauseInMenu.Add(FlyLoop);
        m_PauseInMenu.Add(CuttersFlyLoop);
        m_PauseInMenu.Add(TimerLoop);
        m_PauseInMenu.Add(RecipeReady);

        // CH_Dish.Instance has to exist when this Awake runs. These subscriptions tie the rotten
        // pitch wobble to the dish's rotten and reset events.
        CH_Dish.Instance.RottenHitDishEvent += StartRottenMusic;
        CH_Dish.Instance.DishResetEvent += StopRottenMusic;
	}

    private void Start()
    {

    }

    private void Update()
    {
        m_UpdateHandler.Update();
    }
	
	public void PlayBounceSound()
	{
        // The int overload of Random.Range excludes its maximum, so any index from 0 to Length-1
        // can be picked. The float overload for pitch includes both ends. Each clip's single
        // AudioSource is reused, so replaying a clip restarts it.
        AudioSource source = BounceSounds[UnityEngine.Random.Range(0,BounceSounds.Length)].AS;
		source.pitch = UnityEngine.Random.Range(BouncePitchRange.x, BouncePitchRange.y);
		source.Play();
	}

    public void PlayCrushSound()
    {
        AudioSource source = CrushSounds[UnityEngine.Random.Range(0,CrushSounds.Length)].AS;
        source.pitch = UnityEngine.Random.Range(CrushPitchRange.x,CrushPitchRange.y);
        source.Play();
    }

    public void PauseLoopingSounds()
    {
        foreach(AudioData ad in m_PauseInMenu)
        {
            // Only loops that are playing get marked Paused, so ResumeLoopingSounds restarts just
            // those and leaves stopped loops silent.
            if(ad.AS.isPlaying)
            {
                ad.AS.Pause();
                ad.Paused = true;
            }
        }
    }

    public void ResumeLoopingSounds()
    {
        foreach(AudioData ad in m_PauseInMenu)
        {
            if(ad.Paused == true)
            {
                ad.Paused = false;
                ad.AS.Play();
            }
        }
    }
	
	//// MUSIC /////////////////////////////////////////////////////////////////

	enum UpdateHandlers
	{
	    RottenMusic
	}

	
    public void StartMusic()
    {
        // Pitch is reset only when the dish is not rotten, so music started during a rotten state
        // keeps the pitch set by the rotten handler.
        if(CH_Dish.Instance.CurrentState != CH_Dish.State.Rotten)
        {
		    Music.AS.pitch = 1.0f;
        }
		
        Music.AS.Play();
    }

    public void StopMusic()
    {
        // The fade ignores time scale, so it still runs when the game is paused. On completion,
        // iTween calls OnMusicFadeComplete on this object by name.
        iTween.AudioTo(gameObject,iTween.Hash("audiosource",Music.AS,
                                                    "volume",0.0f,
                                                    "time",1.0f,
                                                    "easetype",iTween.EaseType.linear,
                                                    "oncomplete", "OnMusicFadeComplete",
                                                    "ignoretimescale",true));
    }

    /// <summary>
    /// Invoked by name from the iTween fade in StopMusic; it stops the source once the volume
    /// reaches 0.
    /// </summary>
    void OnMusicFadeComplete()
    {
        Music.AS.Stop();
    }
	
	//// ROTTEN ////////////////////////////////////////////////////////////////
	
    public void StartRottenMusic()
    {
		// Registers under the RottenMusic key. The pitch maps a sine of time at 2 rad/s into 0.7
		// to 1.0: a sine of -1 gives 0.7 and 1 gives 1.0, repeating about every 3.14 seconds.
		m_UpdateHandler.SetHandler((int)UpdateHandlers.RottenMusic,() =>
		{
			Music.AS.pitch = 0.7f + ((Mathf.Sin(Time.time * 2.0f) + 1.0f) / 2.0f) * 0.3f;
		});
    }

	public void StopRottenMusic()
    {
		// Removing the handler ends the wobble, and the pitch then snaps back to 1.
		m_UpdateHandler.RemoveHandler((int)UpdateHandlers.RottenMusic);
        Music.AS.pitch = 1.0f;
    }

    public void Mute(bool mute)
    {
        // Sets the global listener volume, so this silences every AudioSource in the scene, not
        // only this manager's.
        AudioListener.volume = mute ? 0 : 1;
    }
}
