/*
 * Runs the flow of one level. Awake finds the scene's components, loads save data and the active
 * upgrades, and registers a state machine over intro, play, pause, tip, result and dead screen;
 * Start wires the UI buttons and enters Intro. Gameplay objects report lights, pickups, pads and
 * death through the Instance singleton, which passes movement calls to ED_Movement and scoring
 * calls to ED_ScoreManager. LEDs lit are counted against the unlit total taken at intro, and
 * reaching zero switches to Result. Per-frame work runs only through m_UpdateHandler, which holds
 * UpdateInGame only while in play.
 */
using UnityEngine;
using System.Collections;

public class ED_Controller : MonoBehaviour
{
	public float BonusTime = 60.0f; //How many seconds will give bonus points at victory
	/// <summary>
	/// Probability from 0 to 1 that EnterIntro enables one random gear; 0.2 gives roughly one intro
	/// in five.
	/// </summary>
	public float GearChance = 0.2f;
	public float TipSkipDelay = 0.5f;

	/// <summary>
	/// Wait at the start of ResultAfterTheBreakCR before the time bonus is computed and the level
	/// is recorded as finished.
	/// </summary>
	public float HandleLastFramesGameplayDelay = 0.5f;
	public float ResultScreenDelay = 2f;
	public float AppearDelay = 0.2f;

	public float RagdollDuration = 1f;

	public enum State
	{
		Intro,
		InGame, 
		Paused,
		Tip,
		Result,
		DeadScreen
	}

	/// <summary>
	/// Each event starts with an empty delegate, so it can be raised with no subscribers and no
	/// null check.
	/// </summary>
	public event System.Action ResetLevelEvent = delegate {};
	public event System.Action StartGameplayEvent = delegate {};
	public event System.Action StartResultEvent = delegate {};
	public event System.Action GearAddedEvent = delegate {};

	/// <summary>
	/// Invoked every frame by Update; state enter and exit methods add and remove handlers, so only
	/// the handlers of the current state run.
	/// </summary>
	System.Action m_UpdateHandler = delegate {};


	SimpleStateMachine<State> m_StateMachine;

	static ED_Controller m_Instance = null;
	
	/// <summary>
	/// Looked up lazily with FindObjectOfType; Unity's bool check treats a destroyed controller as
	/// false, so a stale reference triggers a fresh search.
	/// </summary>
	public static ED_Controller Instance
	{
		get
		{
			if (!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(ED_Controller)) as ED_Controller;
			}
			return m_Instance;
		}
	}
	
	/// <summary>
	/// Clears the static reference so the next scene's controller is looked up again rather than
	/// reusing this one.
	/// </summary>
	void OnDestroy()
	{
		Destroy(m_Instance);
		m_Instance = null;
	}

	public bool IsTutorial = false;

	ED_Movement m_Movement;
	ED_UIController m_UIController;
	ED_ScoreManager m_ScoreManager;
	ED_ScoreFeedbackManager m_ScoreFeedbackManager;
	ED_LightCount[] m_LightsInScene;
	int m_TotalLeds;
	int m_LightsLeft;
	Norlera.Controller.EdisonController m_EdisonController;
	ED_SpawnPoint m_SpawnPoint;
	ED_Hotspot m_Hotspot;
	ED_Gear[] m_Gears;

	/// <summary>
	/// Read once in Awake from the active upgrades; they feed the time bonus in
	/// ResultAfterTheBreakCR.
	/// </summary>
	public bool UpgradeDoubleTimeBonus { get; private set; }
	public bool UpgradeTenSecondsBonus { get; private set; }
	public bool UpgradeSecretObjectBonus { get; private set; }

	void Awake()
	{
		// Time.timeScale persists across scene loads, so this undoes a 0 left by the Paused or Tip
		// state.
		Time.timeScale = 1.0f;
		m_Movement = (ED_Movement)FindObjectOfType(typeof(ED_Movement));
		m_UIController = (ED_UIController)FindObjectOfType(typeof(ED_UIController));
		m_ScoreManager = (ED_ScoreManager)FindObjectOfType(typeof(ED_ScoreManager));
		m_ScoreFeedbackManager = GetComponent<ED_ScoreFeedbackManager>();
		m_SpawnPoint = (ED_SpawnPoint)FindObjectOfType(typeof(ED_SpawnPoint));
		m_Hotspot = (ED_Hotspot)FindObjectOfType(typeof(ED_Hotspot));
		m_Gears = (ED_Gear[])FindObjectsOfType(typeof(ED_Gear));

		// All states are registered here so that Start can call Initialize(State.Intro) on a
		// complete machine.
		m_StateMachine = new SimpleStateMachine<State>();
		m_StateMachine.AddState(State.Intro, new SimpleState(EnterIntro, ExitIntro));
		m_StateMachine.AddState(State.InGame, new SimpleState(EnterInGame, ExitInGame));
		m_StateMachine.AddState(State.Paused, new SimpleState(EnterPaused, ExitPaused));
		m_StateMachine.AddState(State.Tip, new SimpleState(EnterTip, ExitTip));
		m_StateMachine.AddState(State.Result, new SimpleState(EnterResult, ExitResult));
		m_StateMachine.AddState(State.DeadScreen, new SimpleState(EnterDeadScreen, ExitDeadScreen));

		m_LightsInScene = (ED_LightCount[])FindObjectsOfType(typeof(ED_LightCount));

		// Create runs before GameData is read so the Edison data and the level highscore are
		// available.
		DataController.Instance.Create();
		m_EdisonController = DataController.Instance.GameData.EdisonController;
		ED_SessionDataLevel.LevelSetup(m_EdisonController.Level().Highscore);

		UpgradeDoubleTimeBonus = m_EdisonController.IsUpgradeActive(Norlera.Controller.EdisonController.UpgradeId.DoubleTimeBonus);
		UpgradeTenSecondsBonus = m_EdisonController.IsUpgradeActive(Norlera.Controller.EdisonController.UpgradeId.TenSecondsBonus);
		UpgradeSecretObjectBonus = m_EdisonController.IsUpgradeActive(Norlera.Controller.EdisonController.UpgradeId.SecretObjectBonus);
	}
	
	/// <summary>
	/// The handlers are attached before Initialize, so the intro and the buttons it leads to are
	/// already wired when EnterIntro runs.
	/// </summary>
	void Start()
	{
		m_UIController.UIHud.PausePressEvent += StartPause;
		
		m_UIController.ScrnPause.BtnContinueEvent += UnPauseGame;
		m_UIController.ScrnPause.BtnExitEvent += ToLevelSelect;
		m_UIController.ScrnPause.BtnRetryEvent += RetryHandler;

		m_UIController.ScrnPause.AudioToggle.MuteAudioEvent += () => { ED_AudioManager.Instance.Mute(true); };
		m_UIController.ScrnPause.AudioToggle.UnmuteAudioEvent += () => { ED_AudioManager.Instance.Mute(false); };
		m_UIController.ScrnPause.MusicToggle.MuteMusicEvent += () => { ED_AudioManager.Instance.StopMusic(); };
		m_UIController.ScrnPause.MusicToggle.UnmuteMusicEvent += () => { ED_AudioManager.Instance.StartMusic(); };

		m_UIController.ScrnDied.BtnExitEvent += ToLevelSelect;
		m_UIController.ScrnDied.BtnRetryEvent += RetryHandler;

		m_UIController.ScrnVictory.BtnRetryEvent += RetryHandler;
		m_UIController.ScrnVictory.BtnExitEvent += ToLevelSelect;
		m_UIController.ScrnVictory.BtnNextEvent += ToNextLevel;

		m_StateMachine.Initialize(State.Intro);

		m_EdisonController.StartLevel();
	}


	void Update()
	{
		m_UpdateHandler();
	}

	/// <summary>
	/// Sums NumUnlit over every light in the scene; for example, lights with 4, 2 and 0 unlit give
	/// a total of 6. EnterIntro raises ResetLevelEvent before calling this, so subscribers reset
	/// first.
	/// </summary>
	void ResetLightsLeft()
	{
		ED_SessionDataLevel.LedsLit = 0;
		m_TotalLeds = 0;
		foreach (ED_LightCount lightCount in m_LightsInScene)
		{
			m_TotalLeds += lightCount.NumUnlit;
		}
		m_LightsLeft = m_TotalLeds;
	}

	/// <summary>
	/// The total and the session count both go up, but the level-local count is the one that ends
	/// the level. With a total of 6, the sixth call leaves 0 and switches to Result. The test is
	/// for equality only, so the switch fires once, at exactly zero.
	/// </summary>
	void IncreaseLedsLit()
	{
		m_EdisonController.TotalLedsLit++;

		ED_SessionDataLevel.LedsLit++;
		m_LightsLeft = m_TotalLeds - ED_SessionDataLevel.LedsLit;
		if(m_LightsLeft == 0)
		{
			m_StateMachine.SwitchState(State.Result);
		}
	}

	#region Public Interface

	/// <summary>
	/// Called by a light when it turns on; it scores, shows feedback at the given point, then
	/// counts the LED, which may end the level.
	/// </summary>
	public void LightOn(float xpos, float ypos)
	{
		m_ScoreManager.LightOn();
		ShowScoreFeedback(xpos, ypos);
		IncreaseLedsLit();
	}

	public void VZoneExit()
	{
		m_ScoreManager.ZonePassed();
	}

	public void DeathStart()
	{
		m_StateMachine.SwitchState(State.DeadScreen);
	}

	public bool IsPlayerSliding()
	{
		return m_Movement.CurrentState == ED_Movement.State.Sliding;
	}

	#endregion

	#region UI

	/// <summary>
	/// A ypos of 0 means "above the player": it is replaced by the player's y plus 1.9, so a real
	/// height of exactly 0 is also replaced. The z of -1.5 places the feedback in front of the
	/// scene.
	/// </summary>
	void ShowScoreFeedback(float xpos, float ypos = 0)
	{
		ypos = ypos == 0 ? PlayerPos().y + 1.9f : ypos;
		m_ScoreFeedbackManager.ShowFeedback(new Vector3(xpos, ypos, -1.5f));
	}

	#endregion

	#region Pause UI Callbacks

	void StartPause()
	{
		m_StateMachine.SwitchState(State.Paused);
	}

	void UnPauseGame()
	{
		m_StateMachine.SwitchState(State.InGame);
	}

	/// <summary>
	/// Restores the time scale because this can be reached from the pause screen, where it is 0.
	/// </summary>
	void ToLevelSelect()
	{
		Time.timeScale = 1.0f;
		GL_Loading.Instance.LoadScene(Scenes_Ench.ED_LevelSelection);
	}
	
	/// <summary>
	/// Returning to Intro runs EnterIntro, which resets playtime, raises ResetLevelEvent and
	/// recounts the lights.
	/// </summary>
	void RetryHandler()
	{
		m_Movement.StartWaiting();
		m_StateMachine.SwitchState(State.Intro);
	}

	/// <summary>
	/// From the tutorial, this unlocks level (0, 0), saves, and loads it. Otherwise it loads the
	/// next level only when CanGoToNextLevel allows it. In both cases the scene enum is parsed from
	/// LevelName, and Enum.Parse throws if no Scenes_Ench member has that name.
	/// </summary>
	void ToNextLevel()
	{
		if(IsTutorial)
		{
			Norlera.Controller.EdisonLevelController level = m_EdisonController.Level(0, 0);
			level.Unlocked = true;
			DataController.Instance.GameData.SaveData();
			m_EdisonController.SetCurrentSelection(level.World, level.Number);
			GL_Loading.Instance.LoadScene((Scenes_Ench)(System.Enum.Parse(typeof(Scenes_Ench), level.LevelName)));
		}
		else if(m_EdisonController.CanGoToNextLevel())
		{
			Norlera.Controller.EdisonLevelController nextLevel = m_EdisonController.NextLevel();
			m_EdisonController.SetCurrentSelection(nextLevel.World, nextLevel.Number);
			GL_Loading.Instance.LoadScene((Scenes_Ench)(System.Enum.Parse(typeof(Scenes_Ench), nextLevel.LevelName)));
		}
	}

	#endregion

	#region Public Interface
	public void StartSlideBar()
	{
		m_ScoreManager.StartSlideBar();
	}

	public void StopSlideBar()
	{
		m_ScoreManager.StopSlideBar();
	}

	public void SlideBarOn(float xpos, float ypos)
	{
		m_ScoreManager.SlideBarOn();
		ShowScoreFeedback(xpos, ypos);
		IncreaseLedsLit();
	}

	public Vector3 PlayerPos()
	{
		return m_Movement.transform.position;
	}

	public Vector3 NextPlayerPos(float dt)
	{
		return m_Movement.NextPosition(dt);
	}
	public void BreakCombo()
	{
		m_ScoreManager.BreakCombo();
	}

	public bool JumpPadStay(ED_JumpPad jumpPad)
	{
		return m_Movement.JumpPadStay(jumpPad);
	}

	public bool TeleportStay(ED_Teleport teleport)
	{
		return m_Movement.TeleportStay(teleport);
	}

	public void PassageEnter(ED_Passage passage)
	{
		m_Movement.PassageEnter(passage);
	}

	public void SpeedPadEnter(ED_SpeedPad speedPad)
	{
		m_Movement.SpeedPadEnter(speedPad);
	}

	public void SpeedPadStay(ED_SpeedPad speedPad)
	{
		m_Movement.SpeedPadStay(speedPad);
	}

	public void StartRagdoll(ED_ImpactTrigger.PartHit partHit)
	{
		m_Movement.StartRagdoll(partHit);
	}

	public void UpdateTreadmill(float treadmillValue)
	{
		m_Movement.UpdateTreadmill(treadmillValue);
	}

	public void StopTreadmill()
	{
		m_Movement.StopTreadmill();
	}

	public void FillCombo()
	{
		m_ScoreManager.FillCombo();
	}

	/// <summary>
	/// Feedback appears only once the multiplier is above 1, at the player's height because ypos
	/// defaults to 0.
	/// </summary>
	public void AddMultiplier(float xpos)
	{
		m_ScoreManager.AddMultiplier();
		if(m_ScoreManager.Multiplier > 1)
		{
			ShowScoreFeedback(xpos);
		}
	}

	public void SpeedUp(float speedValue, float speedUpDuration)
	{
		m_Movement.SpeedUp(speedValue, speedUpDuration);
	}

	/// <summary>
	/// Besides scoring, marks the current level's secret item as found and checks the two bonus
	/// achievements right away.
	/// </summary>
	public void SecretItemPickup(ED_SecretItem secretItem)
	{
		m_ScoreManager.SecretItemPickup();
		ShowScoreFeedback(PlayerPos().x);

		m_EdisonController.Level().SecretItemFound = true;

		m_EdisonController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.ED_FirstBonus);
		m_EdisonController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.ED_AllBonus);
	}

	public void GearPickup()
	{
		GearAddedEvent();
	}

	#endregion

	#region State Machine Callbacks

	//INTRO
	void EnterIntro()
	{
		ED_SessionDataLevel.Playtime = 0.0f;
		UISessionAchievements.Instance.ResetToGameState();
		ResetLevelEvent();
		if(!ED_AudioManager.Instance.Music.AS.isPlaying && AudioPreferences.Instance.MusicEnabled)
		{
			ED_AudioManager.Instance.StartMusic();
		}

		// Random.Range with floats picks a value from 0 to 1, while the int overload excludes its
		// maximum, so gearIndex is always a valid index into m_Gears.
		if(m_Gears.Length > 0 && UnityEngine.Random.Range(0f, 1f) < GearChance)
		{
			int gearIndex = Random.Range(0, m_Gears.Length);
			m_Gears[gearIndex].enabled = true;
		}

		// World and level are shown 1-based; world 0, level 2 is shown as "1-3".
		m_UIController.ShowIntro((Norlera.Controller.EdisonController.SelectedWorld + 1).ToString() + "-" +
                                (Norlera.Controller.EdisonController.SelectedLevel + 1).ToString());
		// Any tap during Intro starts play; ExitIntro removes the handler so later taps don't
		// switch state.
		FingerGestures.OnTap += IntroConfirmHandler;
		ResetLightsLeft();
	}

	void ExitIntro()
	{
		m_UIController.HideIntro();
		FingerGestures.OnTap -= IntroConfirmHandler;
		// AppearAfterIntroCR plays the spawn particles, waits AppearDelay, then raises
		// StartGameplayEvent, which starts timed objects such as electric pods.
		StartCoroutine(AppearAfterIntroCR());
	}

	void IntroConfirmHandler(Vector2 fingerPos)
	{
		m_StateMachine.SwitchState(State.InGame);
	}

	IEnumerator AppearAfterIntroCR()
	{
		m_SpawnPoint.PSAppear.Play();
		yield return new WaitForSeconds(AppearDelay);
		StartGameplayEvent();
	}

	//INGAME
	void EnterInGame()
	{
		m_UIController.ShowHud();
		// Adding UpdateInGame here, and removing it in ExitInGame, makes playtime advance only
		// while the state is InGame.
		m_UpdateHandler += UpdateInGame;
	}

	void ExitInGame()
	{
		m_UpdateHandler -= UpdateInGame;
		m_UIController.HideHud();
	}

	void UpdateInGame()
	{
		m_EdisonController.Playtime += Time.deltaTime;
		ED_SessionDataLevel.Playtime += Time.deltaTime;
		// Clamped at 0. With BonusTime 60 and 42.3 seconds played, the HUD shows 17.7.
		float timeLeft = Mathf.Max(0, BonusTime - ED_SessionDataLevel.Playtime);
		m_UIController.SetTimeLeft(timeLeft);

		// When one to five LEDs remain, each frame the hotspot is moved toward every unlit light
		// that is not visible, then finished.
		if(m_LightsLeft <= 5 && m_LightsLeft > 0)
		{
			foreach (ED_LightCount lightCount in m_LightsInScene)
			{
				if(lightCount.NumUnlit > 0 && !lightCount.IsVisible())
				{
					m_Hotspot.MoveToIntersection(lightCount.transform.position);
				}
			}
			m_Hotspot.Finish();
		}
	}

	//PAUSED
	void EnterPaused()
	{
		// A time scale of 0 freezes Time.deltaTime and WaitForSeconds until ExitPaused sets it
		// back to 1.
		Time.timeScale = 0.0f;
		ED_AudioManager.Instance.PauseLoopingSounds();
		m_UIController.ShowPause();
	}

	void ExitPaused()
	{
		Time.timeScale = 1.0f;
		ED_AudioManager.Instance.ResumeLoopingSounds();
		m_UIController.HidePause();
	}

	//TIP
	void EnterTip()
	{
		Time.timeScale = 0.0f;
		ED_AudioManager.Instance.PauseLoopingSounds();
		m_UIController.ShowTip();
		StartCoroutine(SkipTipCR());
	}

	void ExitTip()
	{
		Time.timeScale = 1.0f;
		ED_AudioManager.Instance.ResumeLoopingSounds();
		m_UIController.HideTip();
	}

	IEnumerator SkipTipCR()
	{
		yield return new WaitForSeconds(TipSkipDelay);
	}

	void TipConfirmHandler()
	{
		m_StateMachine.SwitchState(State.InGame);
	}

	//RESULTS
	void EnterResult()
	{
		StartResultEvent();
		m_ScoreManager.BreakCombo();
		StartCoroutine(ResultAfterTheBreakCR());
	}

	void ExitResult()
	{
		m_UIController.HideVictory();
	}

	IEnumerator ResultAfterTheBreakCR()
	{
		m_Movement.StartDance();

		yield return new WaitForSeconds(HandleLastFramesGameplayDelay);

		// With BonusTime 60 and 42.3 seconds played, timeLeft is ceil(17.7) = 18. The bonus is 18,
		// doubled to 36 with DoubleTimeBonus, plus 10 because timeLeft is above 0, plus 10 more
		// with TenSecondsBonus because timeLeft is at least 10: 56 in total, or 28 without
		// upgrades.
		int timeLeft = Mathf.CeilToInt(Mathf.Max(0, BonusTime - ED_SessionDataLevel.Playtime));
		ED_SessionDataLevel.TimeBonus = timeLeft * (UpgradeDoubleTimeBonus ? 2 : 1) + (timeLeft > 0 ? 10 : 0) + (UpgradeTenSecondsBonus && timeLeft >= 10 ? 10 : 0);

		ED_SessionDataLevel.TotalScore = ED_SessionDataLevel.Score + ED_SessionDataLevel.TimeBonus;

		ED_AudioManager.Instance.StopMusic();
		ED_AudioManager.Instance.PauseLoopingSounds();
		VictoryAudioManager.Instance.VictoryMusic.AS.Play();

		// The session result is always recorded; the tutorial skips the FinishedLevel progress
		// update.
		ED_SessionDataLevel.LevelFinished();
		if(!IsTutorial)
		{
			DataController.Instance.GameData.EdisonController.FinishedLevel();
		}

		// Victory music plays during this wait before the victory screen appears.
		yield return new WaitForSeconds(ResultScreenDelay);
		m_UIController.ShowVictory();
	}

	//DEAD
	void EnterDeadScreen()
	{
		StartResultEvent();
		StartCoroutine(EdisonDiedCR());
	}
	
	void ExitDeadScreen()
	{
		m_UIController.HideDiedScreen();
	}

	/// <summary>
	/// Disables pausing, then waits RagdollDuration so the ragdoll can play before the died screen
	/// shows LEDs lit against the total.
	/// </summary>
	IEnumerator EdisonDiedCR()
	{
		m_UIController.UIHud.PauseBtnEnabled(false);
		 
		yield return new WaitForSeconds(RagdollDuration);

		m_UIController.ShowDiedScreen(ED_SessionDataLevel.LedsLit, m_TotalLeds);
	}

	#endregion
}
