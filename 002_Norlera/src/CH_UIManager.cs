/*
 * Drives the in-game HUD and overlay screens from controller, dish and button events. During setup
 * it shows an optional level tip and then the intro, counting taps (or the G key) until it starts
 * gameplay. Game start hides the overlay and shows the timer, pause button and recipe; game end
 * shows the victory screen. The pause and victory menus report choices back here, and the time and
 * score labels refresh whenever the controller or dish reports a change.
 */
using UnityEngine;
using System;
using static Norlera.Model.Chef;

public class CH_UIManager : MonoBehaviour
{
	public GameObject BtnPause;
	public UILabel LblTime;
	public UILabel LblScore;

	public Color TimeWarnColor = Color.red;

	public event Action BtnPauseEvent = delegate {};

	public CH_UIRecipe UIRecipe;

	public GameObject Screens;
	public UISprite SprtScreenBg;
	public CH_UIIntro UIIntro;
	public CH_UIPaused UIPaused;
	public CH_UIVictory UIVictory;

	private CH_UITip[] m_UITips;
	private int m_TapIndex;
	private CH_UITip m_CurrentTip;

	private void Awake()
	{
		CH_Controller.Instance.GameSetupEvent += OnGameSetup;
		CH_Controller.Instance.GameStartedEvent += OnGameStarted;
		CH_Controller.Instance.GameEndedEvent += OnGameEnded;
		CH_Controller.Instance.TimeChangedEvent += OnTimeChanged;
		CH_Controller.Instance.ScoreChangedEvent += OnScoreChanged;

		CH_Dish.Instance.ScoreChangedEvent += OnScoreChanged;

		BtnPause.GetComponent<UIButtonEvent>().OnClickEvent += OnButtonPause;

		UIPaused.BtnContinueEvent += OnPauseMenuChoice;
		UIPaused.BtnRetryEvent += OnPauseMenuChoice;
		UIPaused.AudioToggle.MuteAudioEvent += delegate
		{
			CH_AudioManager.Instance.Mute(true);
		};
		UIPaused.AudioToggle.UnmuteAudioEvent += delegate
		{
			CH_AudioManager.Instance.Mute(false);
		};

		UIPaused.gameObject.SetActive(false);

		UIVictory.BtnRetryEvent += OnVictoryMenuChoice;
		UIVictory.BtnNextEvent += OnVictoryMenuChoice;
		UIVictory.BtnExitEvent += OnVictoryMenuChoice;
		
		// Tips are collected under Screens once, here; GetCurrentTip later picks the one for the
		// selected day and level.
		m_UITips = Screens.GetComponentsInChildren<CH_UITip>();

		LblScore.text = "0";
	}

	/// <summary>
	/// Runs in Start so the victory screen's own Awake has already cached its star transform, which
	/// ResetAll uses, before the screen is deactivated.
	/// </summary>
	private void Start()
	{
		UIVictory.ResetAll();
		UIVictory.gameObject.SetActive(false);
	}

	/// <summary>
	/// Deactivates every tip whose day or level does not match the selection. If several match, the
	/// last one in the array is returned; if none matches, the result is null.
	/// </summary>
	private CH_UITip GetCurrentTip()
	{
		CH_UITip result = null;

		foreach(CH_UITip tip in m_UITips)
		{
			if(tip.DayNum == Norlera.Controller.ChefController.SelectedDay && tip.LevelNum == Norlera.Controller.ChefController.SelectedLevel)
			{
				result = tip;
			}
			else
			{
				tip.gameObject.SetActive(false);
			}
		}

		return result;
	}

	#region UI actions

	public void OnButtonPause()
	{
		SetScreenBg(true);
		UIPaused.gameObject.SetActive(true);
		BtnPause.SetActive(false);

		BtnPauseEvent();
	}

	private void OnPauseMenuChoice()
	{
		SetScreenBg(false);
		UIPaused.gameObject.SetActive(false);
		BtnPause.SetActive(true);
	}

	private void OnVictoryMenuChoice()
	{
		UIVictory.gameObject.SetActive(false);
	}

	#endregion

	#region Game events

	private void OnGameSetup()
	{
		FingerGestures.OnTap += OnTapHandler;

		SetScreenBg(true);
		
		foreach(CH_UITip t in m_UITips)
		{
			t.enabled = false;
		}

		m_CurrentTip = GetCurrentTip();

		if(m_CurrentTip != null)
		{
			// With a tip, two taps are needed (tip, then intro); without one, a single tap starts
			// play.
			m_TapIndex = 2;
			UIIntro.enabled = false;
			m_CurrentTip.Load();
			m_CurrentTip.enabled = true;
		}
		else
		{
			m_TapIndex = 1;
		}

		BtnPause.SetActive(false);
		LblTime.enabled = false;
	}

	/// <summary>
	/// Pressing G is handled exactly like a finger tap.
	/// </summary>
	private void Update()
	{
		if(Input.GetKeyUp(KeyCode.G))
		{
			OnTapHandler(Vector2.zero);
		}	
	}

	/// <summary>
	/// Counts down the taps set in OnGameSetup. At 1 the tip is swapped for the intro; at 0 the
	/// handler unsubscribes and gameplay starts. Example: with a tip, 2 to 1 shows the intro and 1
	/// to 0 starts; without a tip, the first tap goes straight from 1 to 0.
	/// </summary>
	private void OnTapHandler(Vector2 fingerPos)
	{
		m_TapIndex--;

		if(m_TapIndex == 1)
		{
			m_CurrentTip.enabled = false;
			UIIntro.gameObject.SetActive(true);
			UIIntro.enabled = true;
		}

		if(m_TapIndex == 0)
		{
			FingerGestures.OnTap -= OnTapHandler;

			CH_Controller.Instance.StartGameplay();
		}
	}

	private void OnGameStarted()
	{
		SetScreenBg(false);
		UIIntro.enabled = false;

		BtnPause.SetActive(true);
		LblTime.enabled = true;

		// Pushes the rounded-up remaining time so the label is correct before the first
		// TimeChangedEvent, e.g. 59.2 s shows 01:00.
		OnTimeChanged(Mathf.CeilToInt(CH_SessionDataLevel.TimeLeft));

		UIRecipe.enabled = true;
	}

	private void OnGameEnded()
	{
		SetScreenBg(true);
		UIVictory.gameObject.SetActive(true);
		UIVictory.Setup();
		BtnPause.SetActive(false);

		UIRecipe.enabled = false;
	}

	/// <summary>
	/// Formats whole seconds as mm:ss, e.g. 125 gives 2 minutes and 5 seconds, "02:05". At or below
	/// the controller's EndWarnStart the label uses the warning color, otherwise white.
	/// </summary>
	private void OnTimeChanged(int time)
	{
		int minutes = (int)(time / 60f);
		int seconds = time - minutes * 60;

		LblTime.text = minutes.ToString("00") + ":" + seconds.ToString("00");

		if(time <= CH_Controller.Instance.EndWarnStart)
		{
			LblTime.color = TimeWarnColor;
		}
		else
		{
			LblTime.color = Color.white;
		}
	}
	
	private void OnScoreChanged()
	{
		LblScore.text = CH_SessionDataLevel.TotalScore.ToString();
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Showing plays the background tween backward and hiding plays it forward, so the tween's
	/// forward end is the hidden state.
	/// </summary>
	public void SetScreenBg(bool visible)
	{
		SprtScreenBg.GetComponent<UITweener>().Play(!visible);
	}

	#endregion
}
