/*
 * Runs one level through a state machine of Intro, InGame, Paused, Tip and Result, where each
 * state's enter and exit methods set the time scale, show or hide screens and attach or remove the
 * HUD press handler that state uses. Awake registers the states, starts in Intro, wires UI buttons
 * and ball events to these handlers, and seeds the session data with the level's maximum candy and
 * highscore. Start then tells the stomp controller the level began. Other objects report pickups
 * through TryCollectCandy and CollectGear, which update ST_SessionDataLevel and the HUD bar, and
 * listeners follow the game through the public events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norlera.Controller;
using UnityEngine;

public class ST_Controller : MonoBehaviour {
  /// <summary>
  /// Each event starts with an empty delegate, so raising it with no subscribers does nothing
  /// instead of throwing.
  /// </summary>
  public  event Action          GameStartedEvent  = delegate {};
  public  event Action          GameEndedEvent    = delegate {};
  public  event Action          ResetEvent        = delegate {};
  public  event Action          PlayerDiedEvent   = delegate {};
  public  event Action          TipClosedEvent    = delegate {};
  public  event Action          GearAddedEvent    = delegate {};

  public  Vector3               OutOfScene        = new Vector3(-3000, 0, 0);
  
  public  float                 ResultScreenDelay = 1.3f;
  public  float                 TipTimeout        = 1f;

  /// <summary>
  /// Per-frame work for the current state: EnterInGame adds UpdateInGame and ExitInGame removes it,
  /// so playtime counts only while in game.
  /// </summary>
  private Action                m_UpdateHandler   = delegate {};
  private ST_MainBall           m_MainBall        = null;
  private ST_UIHud              m_UIHud           = null;
  private ST_UIScreens          m_UIScreens       = null;
  private ST_BallManager        m_BallManager     = null;
  private ST_Camera             m_StompCamera     = null;
  private ST_AcceleromterTilt   m_AcceleromterTilt= null;
  private SimpleStateMachine<State> m_StateMachine;
  StompController                   m_StompController;
  
  public enum State {
    Intro,
    InGame,
    Paused,
    Tip,
    Result
  }
  

  
  
  //----------------------------------------------------------------------------
  static private ST_Controller m_Instance = null;
  /// <summary>
  /// Found with a scene search on first use and cached in the static field; it is null if the scene
  /// has no ST_Controller.
  /// </summary>
  static public  ST_Controller  Instance {
    get {
      if (!m_Instance) {
        m_Instance = FindObjectOfType(typeof(ST_Controller)) as ST_Controller;
      }

      return m_Instance;
    }
  }

  private void OnDestroy() {
    Destroy(m_Instance);
    m_Instance = null;
  }

  /// <summary>
  /// This and the following component properties look up the object in the scene on first read if
  /// nothing was cached or set, and the setter replaces the cached reference.
  /// </summary>
  public ST_MainBall MainBall {
    get {
      if (m_MainBall == null) {
        m_MainBall = FindObjectOfType(typeof(ST_MainBall)) as ST_MainBall;
      }
      return m_MainBall;
    }
    set { m_MainBall = value; }
  }
  public ST_UIHud UIHud {
    get {
      if (m_UIHud == null) {
        m_UIHud = FindObjectOfType(typeof(ST_UIHud)) as ST_UIHud;
      }
      return m_UIHud;
    }
    set { m_UIHud = value; }
  }
  public ST_UIScreens UIScreens {
    get {
      if (m_UIScreens == null) {
        m_UIScreens = FindObjectOfType(typeof(ST_UIScreens)) as ST_UIScreens;
      }
      return m_UIScreens;
    }
    set { m_UIScreens = value; }
  }
  public  ST_BallManager BallManager {
    get {
      if (m_BallManager == null) {
        m_BallManager = FindObjectOfType(typeof(ST_BallManager)) as ST_BallManager;
      }
      return m_BallManager;
    }
    set { m_BallManager = value; }
  }
  public  ST_Camera StompCamera {
    get {
      if (m_StompCamera == null) {
        m_StompCamera = FindObjectOfType(typeof(ST_Camera)) as ST_Camera;
      }
      return m_StompCamera;
    }
    set { m_StompCamera = value; }
  }
  
  public ST_AcceleromterTilt AcceleromterTilt {
    get {
      if (m_AcceleromterTilt == null) {
        m_AcceleromterTilt = FindObjectOfType(typeof (ST_AcceleromterTilt)) as ST_AcceleromterTilt;
      }
      return m_AcceleromterTilt;
    }
    set { m_AcceleromterTilt = value; }
  }
  
  /// <summary>
  /// These upgrade flags are read once in Awake from the stomp controller and stay fixed for the
  /// level.
  /// </summary>
  public bool UpgradeAllCollectCandy {
    get;
    private set;
  }

  public bool UpgradeRange {
    get;
    private set;
  }

  public bool UpgradeJumpBreak {
    get;
    private set;
  }

  

  //----------------------------------------------------------------------------
  private void Awake() {
    // Paused and Tip set the global time scale to 0, and it outlasts scene loads, so the level
    // resets it before anything runs.
    Time.timeScale = 1.0f;
    
    m_StateMachine = new SimpleStateMachine<State>();
    m_StateMachine.AddState(State.Intro,  new SimpleState(EnterIntro, ExitIntro));
    m_StateMachine.AddState(State.InGame, new SimpleState(EnterInGame, ExitInGame));
    m_StateMachine.AddState(State.Paused, new SimpleState(EnterPaused, ExitPaused));
    m_StateMachine.AddState(State.Tip,    new SimpleState(EnterTip, ExitTip));
    m_StateMachine.AddState(State.Result, new SimpleState(EnterResult, ExitResult));

    // Intro is the first state, and the screen press that leaves it is attached in EnterIntro.
    m_StateMachine.Initialize(State.Intro);

    UIHud.PausePressEvent += PauseGame;
    
    UIScreens.PauseScreen.BtnContinueEvent += UnPauseGame;
    UIScreens.PauseScreen.BtnExitEvent += ToLevelSelect;
    UIScreens.PauseScreen.BtnRetryEvent += RetryHandler;
    UIScreens.PauseScreen.BtnCalibrateEvent += ShowCalibrateScreen;
    UIScreens.PauseScreen.AudioToggle.MuteAudioEvent += () => ST_AudioManager.Instance.Mute(true);
    UIScreens.PauseScreen.AudioToggle.UnmuteAudioEvent += () => ST_AudioManager.Instance.Mute(false);
    UIScreens.PauseScreen.MusicToggle.MuteMusicEvent += () => ST_AudioManager.Instance.StopMusic();
    UIScreens.PauseScreen.MusicToggle.UnmuteMusicEvent += () => ST_AudioManager.Instance.StartMusic();
    
    UIScreens.VictoryScreen.BtnRetryEvent += ReloadLevel;
    UIScreens.VictoryScreen.BtnExitEvent += ToLevelSelect;
    UIScreens.VictoryScreen.BtnNextEvent += ToNextLevel;
    
    UIScreens.CalibrateScreen.BtnApplyEvent += ApplyCalibration;
    UIScreens.CalibrateScreen.BtnResetEvent += ResetCalibration;
    
    // When the ball comes back alive, Reset fades the HUD back to the game and raises ResetEvent.
    MainBall.BallController.BallAliveEvent += Reset;
    MainBall.BallController.BallDyingStartEvent += PlayerDyingStartHandler;
    MainBall.BallController.BallDeadEvent += HandlePlayerDead;

    m_StompController = DataController.Instance.GameData.StompController;
    
    // The highest possible candy score is counted from the scene itself, so adding or removing
    // candy in a level changes it.
    ST_SessionDataLevel.LevelSetup(CountMaxCandy(), m_StompController.Level().Highscore);

    UpgradeAllCollectCandy  = m_StompController.IsUpgradeActive(StompController.UpgradeId.CandyHelpers);
    UpgradeRange            = m_StompController.IsUpgradeActive(StompController.UpgradeId.CandyRadius);
    UpgradeJumpBreak        = m_StompController.IsUpgradeActive(StompController.UpgradeId.JumpBreak);
  }
  
  private void Start() {
    DataController.Instance.GameData.StompController.StartLevel();
    UIHud.UpdateBarFill(0);
  }


  /// <summary>
  /// Adds BigScore for each big candy, BaseScore for every other candy and the Amount of each
  /// secret spawner; for example two normal candies and a spawner with Amount 3 give 2 × BaseScore
  /// + 3.
  /// </summary>
  private uint CountMaxCandy() {
    uint amount = 0;
    UnityEngine.Object[] candies = FindObjectsOfType(typeof(ST_Candy));
    foreach (ST_Candy candy in candies) {
      amount += candy.IsBig ? ST_Candy.BigScore : ST_Candy.BaseScore;
    }
    
    UnityEngine.Object[] containers = FindObjectsOfType(typeof(ST_SpawnSecretCandy));
    foreach (ST_SpawnSecretCandy container in containers) {
      amount += (uint)container.Amount;
    }

    return amount;
  }
  
  private void Update() {
    m_UpdateHandler();
  }

  private void PlayerDyingStartHandler() {
    StartCoroutine(WaitAndFadeCR());
  }

  private IEnumerator WaitAndFadeCR() {
    // Waits 1.6 seconds minus the fade duration so the black fade ends 1.6 seconds after dying
    // starts; with a 0.5 second fade the wait is 1.1 seconds.
    yield return new WaitForSeconds(1.6f - UIHud.FadeTween.duration);
    UIHud.FadeToBlack();
    PlayerDiedEvent();
  }

  private void HandlePlayerDead() {
    ST_SessionDataLevel.NumDeaths ++;
  }

  /// <summary>
  /// Leaving Paused first restores the time scale and the in-game handlers, then the ball respawns.
  /// </summary>
  private void RetryHandler() {
    UnPauseGame();
    MainBall.Respawn();
  }
  
  private void PauseGame() {
    m_StateMachine.SwitchState(State.Paused);
  }
  
  private void UnPauseGame() {
    m_StateMachine.SwitchState(State.InGame);
  }
  
  private void StartGameplay() {
    m_StateMachine.SwitchState(State.InGame);
  }
  
  public void StartResult() {
    m_StateMachine.SwitchState(State.Result);
  }

  public void StartTip() {
    m_StateMachine.SwitchState(State.Tip);
  }
  
  
  
  private void Reset() {
    UIHud.FadeToGame();

    ResetEvent();
  }

  private void ToLevelSelect() {
    // The pause screen's exit comes here at time scale 0, and the menu has no ST_Controller to reset it.
    Time.timeScale = 1.0f;
    GL_Loading.Instance.LoadScene(Scenes_Ench.ST_Menu);
  }

  private void ReloadLevel() {
    // Reloads the current scene by looking up the loaded level's name.
    GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(Application.loadedLevelName));
  }

  private void ToNextLevel() {
    // If there is no next level, the button does nothing.
    if (m_StompController.CanGoToNextLevel())
    {
      var next = m_StompController.NextLevel();
      m_StompController.SetCurrentSelection(next.World, next.Number);
      GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(next.LevelName));
    }
  }

  private void ShowCalibrateScreen() {
    UIScreens.ShowCalibrate();
  }

  /// <summary>
  /// Both calibration buttons hide the calibration screen and go straight to InGame, and leaving
  /// Paused also hides the pause screen.
  /// </summary>
  private void ApplyCalibration() {
    AcceleromterTilt.Calibrate();
    UIScreens.CalibrateScreen.gameObject.SetActive(false);
    UnPauseGame();
  }

  private void ResetCalibration() {
    AcceleromterTilt.ResetCalibration();
    UIScreens.CalibrateScreen.gameObject.SetActive(false);
    UnPauseGame();
  }

  /// <summary>
  /// Returns true when the candy counts: any ball may collect it with the CandyHelpers upgrade,
  /// otherwise only the yellow ball can.
  /// </summary>
  public bool TryCollectCandy(ST_PoolManager.ST_PoolTypeBalls type, ST_Candy candy) {
    if (UpgradeAllCollectCandy || type == ST_PoolManager.ST_PoolTypeBalls.YellowBall) {
      if (candy.IsBig) {
        ST_SessionDataLevel.CandyScore += ST_Candy.BigScore;
        ST_SessionDataLevel.NumBigCandyPickup ++;
        ST_AudioManager.Instance.CandyBig.AS.Play();
        DataController.Instance.GameData.StompController.CheckRealtimeAchievement(AchievementId.ST_BigCandy);
      } else {
        ST_SessionDataLevel.CandyScore += ST_Candy.BaseScore;
        ST_AudioManager.Instance.CandyBase.AS.Play();
      }
      // SweetTooth is checked on every pickup and BigCandy only for big ones.
      DataController.Instance.GameData.StompController.CheckRealtimeAchievement(AchievementId.ST_SweetTooth);
      // The bar fill is the total score divided by 100, so a total of 45 fills it to 0.45.
      UIHud.UpdateBarFill(((float)ST_SessionDataLevel.TotalScore)/100.0f);
      return true;
    }
    return false;
  }
  
  public void CollectGear() {
    ST_AudioManager.Instance.GearCollect.AS.Play();
    ST_SessionDataLevel.GearsCollected ++;

    GearAddedEvent();
  }

  private void OnApplicationQuit() {
  }

  /// <summary>
  /// Each state's enter method attaches its press handler and its exit method removes it, so only
  /// one state answers a screen press at a time.
  /// </summary>
  private void EnterIntro() {
    UIScreens.IntroScreen.gameObject.SetActive(true);
    UIHud.ScreenPressEvent += StartGameplay;
    if (AudioPreferences.Instance.MusicEnabled) {
      ST_AudioManager.Instance.StartMusic();
    }
  }

  private void ExitIntro() {
    UIScreens.IntroScreen.gameObject.SetActive(false);
    UIHud.ScreenPressEvent -= StartGameplay;

    // The ball first spawns as the intro closes, before GameStartedEvent is raised.
    MainBall.Respawn();

    GameStartedEvent();
  }


  private void EnterInGame() {
    UIHud.FadeToGame();
    m_UpdateHandler += UpdateInGame;
    UIHud.PauseBtnEnabled(true);
    UIHud.ScreenPressEvent += PlayerJump;
  }

  private void ExitInGame() {
    m_UpdateHandler -= UpdateInGame;
    UIHud.PauseBtnEnabled(false);
    UIHud.ScreenPressEvent -= PlayerJump;
  }

  private void PlayerJump() {
    MainBall.JumpButtonHandler();
  }
  
  private void UpdateInGame() {
    ST_SessionDataLevel.Playtime += Time.deltaTime;
  }

  private void EnterPaused() {
    UIHud.FadeToScreens();
    // A time scale of 0 freezes physics and scaled timers until ExitPaused sets it back to 1.
    Time.timeScale = 0;
    ST_AudioManager.Instance.PauseLoopingSounds();
    UIScreens.PauseScreen.gameObject.SetActive(true);
  }

  private void ExitPaused() {
    Time.timeScale = 1;
    ST_AudioManager.Instance.ResumeLoopingSounds();
    UIScreens.PauseScreen.gameObject.SetActive(false);
  }

  private void EnterTip() {
    UIHud.FadeToScreens();
    Time.timeScale = 0;
    ST_AudioManager.Instance.PauseLoopingSounds();
    // The press that returns to InGame is attached only when WaitManager calls back after
    // TipTimeout, so a tap before then cannot close the tip.
    WaitManager.Instance.WaitAndCall(TipTimeout, EnableSkipTip, true);
  }

  private void EnableSkipTip() {
    UIHud.ScreenPressEvent += StartGameplay;
  }

  private void ExitTip() {
    Time.timeScale = 1;
    ST_AudioManager.Instance.ResumeLoopingSounds();
    // Removing the handler does nothing if EnableSkipTip never ran, since removing a delegate that
    // was never added from an event has no effect.
    UIHud.ScreenPressEvent -= StartGameplay;
    TipClosedEvent();
  }
  
  /// <summary>
  /// The camera stops following and the ball's events are cleared before the ball is killed, and
  /// the victory screen then waits for ResultScreenDelay.
  /// </summary>
  private void EnterResult() {
    StompCamera.StopFollowing();
    MainBall.BallController.ClearEvents();
    MainBall.BallController.Kill(false);

    StartCoroutine(ResultAfterTheBreakCR());
  }

  private void ExitResult() {
  }

  private IEnumerator ResultAfterTheBreakCR() {
    // WaitForSeconds uses scaled time, and Result does not change the time scale.
    yield return new WaitForSeconds(ResultScreenDelay);
    UIHud.FadeToScreens();
    UIScreens.VictoryScreen.gameObject.SetActive(true);
    UIScreens.VictoryScreen.ResetAll();
    ST_AudioManager.Instance.StopMusic();
    ST_AudioManager.Instance.PauseLoopingSounds();
    VictoryAudioManager.Instance.VictoryMusic.AS.Play();
    ST_SessionDataLevel.LevelFinished();
    DataController.Instance.GameData.StompController.FinishedLevel();
    UIScreens.VictoryScreen.Setup();

    GameEndedEvent();
  }
}
