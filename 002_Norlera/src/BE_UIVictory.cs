/*
 * Runs the level victory sequence as a chain of tween groups. StartAnimation fills the labels and
 * the star. Each step then enables one group, plays a sound after the first tween's delay, and
 * hooks the next step to that first tween's onFinished. Between the second and fourth groups, an
 * Update-driven handler counts the life bonus up over a time proportional to its size. The chain
 * ends by raising VictoryAnimationFinishedEvent and showing the buttons. Start resets every tween
 * and hides the object until StartAnimation is called.
 */
using UnityEngine;
using System;

using Norlera.Controller;

[AddComponentMenu("Custom/BE/UI/Victory")]
public class BE_UIVictory : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty delegate, so Step08 can raise it even with no subscribers.
    /// </summary>
    public event Action VictoryAnimationFinishedEvent = () => { };

	public UnityEngine.ParticleSystem PSStars;

	public UITweener[] Tween01_BGPickup;
	public UITweener[] Tween02_LifeBonus;
	public UITweener[] Tween03_Total;
	public UITweener[] Tween04_FinalScore;
	public UITweener[] Tween05_Star;
	public UITweener[] Tween07_Buttons;

	public UILabel UILblPickupScore;
	public UILabel UILblLifeBonus;
	public UILabel UILblFinalScore;
    public UILabel UILblHighscoreOthers;
	public BE_UIGearCount GearCount;
	
	public GameObject StarGlow;

    public GameObject BtnNext;

    public Animation NewHighScore;

	bool m_IsStarWon;
    /// <summary>
    /// Seconds of count-up per life point; the life animation lasts LifeScore times this value.
    /// </summary>
    public float LifeAddInterval = 0.02f;
    int m_VisualLifeScore;
    float m_LifeAddTimer;
    float m_LifeAnimationDuration;

    UIStar m_UIStar;
    /// <summary>
    /// Called every frame from Update. It holds an empty delegate except while the life bonus is
    /// counting up, when it holds OnAnimateLifeScore.
    /// </summary>
    Action m_Track01Handler = () => { };
	
    //// METHODS ///////////////////////////////////////////////////////////////

    private void Awake()
    {
		m_UIStar = transform.FindChild("Stars").GetComponentInChildren<UIStar>();
    }

	private void Start ()
    {
		ResetAll();
	}

    private void Update()
    {
        m_Track01Handler();
    }

	public void StartAnimation ()
    {
        GameDataController gdc = DataController.Instance.GameData;

        // The star is looked up from the level using this session's total score. StarType.None
        // means no star, which later makes Step06 skip the star tweens.
        StarType starType = gdc.BrokenEngineController.Level().Star(BE_SessionDataLevel.TotalScore);

        gameObject.SetActive(true);
		
		m_IsStarWon = starType != StarType.None;
		
		UILblPickupScore.text = BE_SessionDataLevel.PickupScore.ToString();
		UILblLifeBonus.text = "0";
		UILblFinalScore.text = BE_SessionDataLevel.TotalScore.ToString();

        HighscoreEntry hscore = gdc.BrokenEngineController.DeviceHighscore();

        // With no stored device highscore, the label shows an entry built from this session's
        // total and the account name.
        if (hscore == null)
        {
            hscore = new HighscoreEntry(BE_SessionDataLevel.TotalScore,gdc.AccountGlobalController.AccountName);
        }

        UILblHighscoreOthers.text = hscore.ToString();
	
		if (m_IsStarWon)
		{
			m_UIStar.SetStar(starType);
		}
		
		Step01();
	}

    private void OnEnable()
    {

	}
	
	/// <summary>
	/// Each tween in every group is passed to UITweenReset with true, then the object stays hidden
	/// until StartAnimation activates it.
	/// </summary>
	private void ResetAll ()
    {
		foreach (UITweener tween in Tween01_BGPickup) { UITweenReset.Reset(tween, true); }
		foreach (UITweener tween in Tween02_LifeBonus) { UITweenReset.Reset(tween, true); }
		foreach (UITweener tween in Tween03_Total) { UITweenReset.Reset(tween, true); }
		foreach (UITweener tween in Tween04_FinalScore) { UITweenReset.Reset(tween, true); }
		foreach (UITweener tween in Tween05_Star) { UITweenReset.Reset(tween, true); }
		foreach (UITweener tween in Tween07_Buttons) { UITweenReset.Reset(tween, true); }
	
        gameObject.SetActive(false);
	}

    void Step01()
    {
		foreach (UITweener tween in Tween01_BGPickup)
        {
			tween.enabled = true;
		}
		// The sound waits for the first tween's delay so it starts with that tween. Only element 0
		// of each group drives the next step, so every group array needs at least one element.
		StartCoroutine(BE_Helper.CrPlayAfterDelay(Tween01_BGPickup[0].delay, BE_Audio_OneShot.Woosh));
		Tween01_BGPickup[0].onFinished = Step02;
	}

    private void Step02(UITweener tween)
    {
		foreach (UITweener tween2 in Tween02_LifeBonus) 
        {
			tween2.enabled = true;
		}
        StartCoroutine(BE_Helper.CrPlayAfterDelay(Tween02_LifeBonus[0].delay, BE_Audio_OneShot.Woosh));
		Tween02_LifeBonus[0].onFinished = Step03;
	}

    private void Step03(UITweener tween)
    {
        // The duration grows with the bonus: 150 life points at the default 0.02 gives 3 seconds.
        m_LifeAnimationDuration = BE_SessionDataLevel.LifeScore * LifeAddInterval;

        BE_UIManager.Instance.LifeRunEmpty(m_LifeAnimationDuration);

		m_Track01Handler = OnAnimateLifeScore;
	
		BE_AudioManager.Instance.PlayScoreLoop();
	}

    void OnAnimateLifeScore()
    {
        // time
        m_LifeAddTimer += Time.deltaTime / m_LifeAnimationDuration;

		// audio
		float pitch = 1.0f + m_LifeAddTimer;
		// Pitch rises from 1 toward 2 as the count-up progresses.
		BE_AudioManager.Instance.ScoreLoopPitch(pitch);
		
		// visual
		m_VisualLifeScore = Mathf.CeilToInt(Mathf.Lerp(0,BE_SessionDataLevel.LifeScore,m_LifeAddTimer));
        UILblLifeBonus.text = m_VisualLifeScore.ToString();
		
		// Progress can overshoot 1 on the last frame, so the exact total is written. The handler
		// is cleared before Step04 so this branch runs only once.
		if(m_LifeAddTimer > 1.0f)
        {
            UILblLifeBonus.text = BE_SessionDataLevel.LifeScore.ToString();
			
			m_Track01Handler = () => { };
			
			Step04();
		}
	}

    private void Step04()
    {
		BE_AudioManager.Instance.StopScoreLoop();

		foreach (UITweener tween in Tween03_Total)
        {
		    tween.enabled = true;
		}
		StartCoroutine(BE_Helper.CrPlayAfterDelay(Tween03_Total[0].delay, BE_Audio_OneShot.Woosh));
		Tween03_Total[0].onFinished = Step05;
	}

    private void Step05(UITweener tween)
    {
        // The gear display appears only when at least one gear was collected.
        if (BE_SessionDataLevel.GearsCollected > 0)
        {
		    GearCount.ShowGears();
        }

		foreach (UITweener tween2 in Tween04_FinalScore) 
        {
            tween2.enabled = true;
        }
        StartCoroutine(BE_Helper.CrPlayAfterDelay(Tween04_FinalScore[0].delay, BE_Audio_OneShot.NewStarIn));
		Tween04_FinalScore[0].onFinished = Step06;
	}

    private void Step06 (UITweener tween)
    {
	    // Without a star, Step07 is called directly with null, which makes it skip the star sound,
	    // glow and particles.
	    if (m_IsStarWon)
	    {
            foreach (UITweener tween2 in Tween05_Star)
            {
		        tween2.enabled = true;
		    }
            StartCoroutine(BE_Helper.CrPlayAfterDelay(Tween05_Star[0].delay, BE_Audio_OneShot.NewStarIn));
		    Tween05_Star[0].onFinished = Step07;
	    }
	    else
	    {
		    Step07(null);
	    }
	}

    void Step07(UITweener tween)
    {
		// play effects and score sound 
	    if (tween != null)
	    {
		    BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.NewStarOut);
            StarGlow.SetActive(true);
            PSStars.Play();
	    }

        // play new highscore animation
		if (BE_SessionDataLevel.IsNewHighscore)
		{
		 	BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Chimes);
		 	BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Woosh);

		    NewHighScore.Play();
		    // Step08 is delayed by the length of the highscore animation clip.
		    StartCoroutine(BE_Helper.CrCallAfterDelay(NewHighScore.clip.length,Step08));
		}
        else
        {
            Step08();
        }
	}

    void Step08()
    {
        VictoryAnimationFinishedEvent();

        // setup button for level continue
        GameDataController gdc = DataController.Instance.GameData;
        bool gotoNextLevel = gdc.BrokenEngineController.CanGoToNextLevel();
        // The next-level button is shown only when the controller allows moving on.
        BtnNext.SetActive(gotoNextLevel);

        foreach (UITweener tween in Tween07_Buttons)
        {
		    tween.enabled = true;
		}
	
		// The button group sets no onFinished, so the sequence ends here.
		StartCoroutine(BE_Helper.CrPlayAfterDelay(Tween07_Buttons[0].delay, BE_Audio_OneShot.Woosh));
    }
}
