/*
 * Runs one cooking level: a state machine moves through Intro, InGame, Fade and Result, and while
 * in InGame a registered update handler counts down CH_SessionDataLevel.TimeLeft and adds Playtime
 * each frame. Gameplay objects report taps, fan hits and time changes through the public methods,
 * which update the shared static CH_SessionDataLevel counters and raise events for UI listeners.
 * Pause, retry, exit and next-level buttons are wired in Awake. Pausing freezes Time.timeScale and
 * removes the InGame handler, and scene changes go through LoadLevel, which can first destroy the
 * level's managers and this controller.
 */
using System;
using Norlera;
using Norlera.Controller;
using UnityEngine;

[RequireComponent(typeof(CH_InputManager))]
public class CH_Controller : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance and cleared in OnDestroy, so the next access searches the scene again.
    /// </summary>
    private static CH_Controller m_Instance;

    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check while
    /// nothing has subscribed.
    /// </summary>
    public event Action<int> TimeChangedEvent = (seconds) => { };
    public event Action GameSetupEvent = () => { };
    public event Action GameStartedEvent = () => { };
    public event Action GameEndedEvent = () => { };
    public event Action ScoreChangedEvent = () => { };
    public event Action GearAddedEvent = () => { };
    public event Action FirstInOrderFinishedEvent = () => { };
    public event Action FirstInOrderEnabledEvent = () => { };
    public event Action<CH_Trampoline> CreatedTrampolineEvent = (trampoline) => { };
    public event Action DestroyedTrampolineEvent = () => { };

    public bool FirstInOrderActive { get; private set; }

    public bool IsTutorial;
    public CH_UIManager UIManager;
    public Transform ClosetTarget;
    public Transform ScoreTarget;
    public int DEBUG_DayNumber;
    public int DEBUG_LevelNumber;
    /// <summary>
    /// Seconds left at or below which the countdown sound plays on each whole-second tick, rising
    /// in pitch.
    /// </summary>
    public int EndWarnStart = 5;
    public bool FirstInOrder;

    private UpdateHandler m_UpdateHandler;
    private bool m_FridgeTimeUpgrade;
    private bool m_GoldFingerUpgrade;

    private CH_SpawnManager m_SpawnManager;
    private float m_TimescaleBeforePause;
    /// <summary>
    /// Last whole second reported by UpdateTime; TimeChangedEvent fires only when the ceiling of
    /// TimeLeft differs from it.
    /// </summary>
    private float m_PrevTime;

    private SimpleStateMachine<State> m_StateMachine;
    private ChefController m_ChefController;
    private CH_InputManager m_InputManager;
    private CH_Dish m_Dish;

    public enum State
    {
        Intro,
        InGame,
        Fade,
        Result
    }

    private enum UpdateHandlers
    {
        InGame
    }

    /// <summary>
    /// Looks the controller up in the loaded scene on first access and caches it.
    /// </summary>
    public static CH_Controller Instance
    {
        get
        {
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof(CH_Controller)) as CH_Controller;
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Drops all subscribers and references, so this component does not keep listeners or managers
    /// reachable, and clears the singleton.
    /// </summary>
    private void OnDestroy()
    {
        TimeChangedEvent = null;
        GameSetupEvent = null;
        GameStartedEvent = null;
        GameEndedEvent = null;
        ScoreChangedEvent = null;
        GearAddedEvent = null;
        FirstInOrderFinishedEvent = null;
        FirstInOrderEnabledEvent = null;
        CreatedTrampolineEvent = null;
        DestroyedTrampolineEvent = null;

        m_UpdateHandler = null;
        UIManager = null;
        m_StateMachine = null;
        m_SpawnManager = null;
        m_Instance = null;
    }

    public bool UpgradeFridgeActive { get { return m_FridgeTimeUpgrade; } }
    public bool UpgradeGoldFingerActive { get { return m_GoldFingerUpgrade; } }

    public bool InputActive
    {
        get { return m_InputManager.enabled; }
        set { m_InputManager.enabled = value; }
    }

    private void Awake()
    {
        // Pausing and ExitFade both leave the timescale at 0, so a new scene must reset it.
        Time.timeScale = 1;

        m_ChefController = DataController.Instance.GameData.ChefController;
        m_InputManager = GetComponent<CH_InputManager>();
        m_Dish = GetComponent<CH_Dish>();
        m_UpdateHandler = new UpdateHandler();
        FirstInOrderActive = FirstInOrder;

        // Control gamecycle states
        m_StateMachine = new SimpleStateMachine<State>();
        m_StateMachine.AddState(State.Intro, new SimpleState(EnterIntro, ExitIntro));
        m_StateMachine.AddState(State.InGame, new SimpleState(EnterInGame, ExitInGame));
        m_StateMachine.AddState(State.Fade, new SimpleState(EnterFade, ExitFade));
        m_StateMachine.AddState(State.Result, new SimpleState(EnterResult, ExitResult));

        // Pause-menu exit and retry unpause first, restoring timescale and looping sounds before
        // the scene changes; victory buttons only reset the timescale, because the result state
        // leaves it at 0.
        UIManager.BtnPauseEvent += PauseGame;
        UIManager.UIPaused.BtnContinueEvent += UnPauseGame;
        UIManager.UIPaused.BtnExitEvent += () =>
        {
            UnPauseGame();
            ToLevelSelect();
        };
        UIManager.UIPaused.BtnRetryEvent += () =>
        {
            UnPauseGame();
            ResetGame();
        };
        UIManager.UIVictory.BtnRetryEvent += () =>
        {
            Time.timeScale = 1;
            ResetGame();
        };
        UIManager.UIVictory.BtnExitEvent += () =>
        {
            Time.timeScale = 1;
            ToLevelSelect();
        };
        UIManager.UIVictory.BtnNextEvent += () =>
        {
            Time.timeScale = 1;
            ToNextLevel();
        };

        // Trampoline events from the input manager are re-raised here so listeners only need this
        // controller.
        m_InputManager.CreatedTrampolineEvent += (trampoline) => CreatedTrampolineEvent(trampoline);
        m_InputManager.DestroyedTrampolineEvent += () => DestroyedTrampolineEvent();

        m_FridgeTimeUpgrade = m_ChefController.IsUpgradeActive(ChefController.UpgradeId.FridgeTime);
        m_GoldFingerUpgrade = m_ChefController.IsUpgradeActive(ChefController.UpgradeId.GoldFinger);

        // The ExtraLine upgrade raises both the finger and trampoline limits to 3.
        if (m_ChefController.IsUpgradeActive(ChefController.UpgradeId.ExtraLine))
        {
            m_InputManager.MaxFingers = 3;
            m_InputManager.MaxTrampolines = 3;
        }

        // Runs last, after states and input are set up, because it starts the state machine.
        StartNewGame();
    }

    private void Start()
    {
        DataController.Instance.GameData.ChefController.StartLevel();
    }

    private void StartNewGame()
    {
        // Listeners of GameSetupEvent run before the spawn manager and session data are prepared.
        GameSetupEvent();

        // If not the tutorial-level, we continue to spawn!
        if (!IsTutorial)
        {
            // Load spawn manager for the selected day and level
            var spawnPrefab = Resources.Load("CH_SpawnManager_D" + (ChefController.SelectedDay + 1) + "_" + (ChefController.SelectedLevel + 1));
            // Day and level are stored zero-based, so SelectedDay 0 and SelectedLevel 2 load
            // "CH_SpawnManager_D1_3". The spawner stays disabled until EnterInGame; tutorial
            // levels leave m_SpawnManager null, which is why every use checks it.
            m_SpawnManager = ((GameObject)Instantiate(spawnPrefab)).GetComponent<CH_SpawnManager>();
            m_SpawnManager.enabled = false;

            CH_SessionDataLevel.LevelSetup(m_ChefController.Level().Duration, m_ChefController.Level().Highscore);
        }

        m_StateMachine.Initialize(State.Intro);
    }

    private void Update()
    {
        m_UpdateHandler.Update();
    }

    private void OnApplicationPause()
    {
        // Only a running, unpaused game is paused, and it goes through UIManager.OnButtonPause
        // rather than calling PauseGame directly.
        if (m_StateMachine != null && m_StateMachine.CurrentState == State.InGame && Time.timeScale > 0)
        {
            UIManager.OnButtonPause();
        }
    }

    /// <summary>
    /// The saved timescale lets UnPauseGame restore a slowed game; removing the InGame handler
    /// stops the countdown and Playtime.
    /// </summary>
    private void PauseGame()
    {
        CH_AudioManager.Instance.PauseLoopingSounds();
        m_TimescaleBeforePause = Time.timeScale;

        Time.timeScale = 0;

        m_UpdateHandler.RemoveHandler((int)UpdateHandlers.InGame);
        m_InputManager.enabled = false;

        if (m_SpawnManager)
            m_SpawnManager.enabled = false;
    }

    private void UnPauseGame()
    {
        CH_AudioManager.Instance.ResumeLoopingSounds();
        Time.timeScale = m_TimescaleBeforePause;

        // Uses the same key as EnterInGame, so the handler is replaced rather than added twice.
        m_UpdateHandler.SetHandler((int)UpdateHandlers.InGame, UpdateInGame);
        m_InputManager.enabled = true;

        if (m_SpawnManager)
            m_SpawnManager.enabled = true;
    }

    private void ToLevelSelect()
    {
        LoadLevel(Scenes_Ench.Chef_LevelSelection);
    }

    private void LoadLevel(Scenes_Ench scene, bool doCleanup = true)
    {
        // Cleanup destroys this controller and the level managers, so it runs before the scene
        // load is requested.
        if (doCleanup)
        {
            Cleanup();
        }

        GL_Loading.Instance.LoadScene(scene);
    }

    /// <summary>
    /// Scene names carry only the day, so a next level on day index 1 loads "CH_D2"; when
    /// CanGoToNextLevel is false nothing happens.
    /// </summary>
    private void ToNextLevel()
    {
        if (m_ChefController.CanGoToNextLevel())
        {
            m_ChefController.SetCurrentSelection(m_ChefController.NextLevel().Day, m_ChefController.NextLevel().Number);

            var strToParse = "CH_D" + (ChefController.SelectedDay + 1).ToString();
            LoadLevel(GL_Loading.NameToScene(strToParse), true);
        }
    }

    private void ResetGame()
    {
        // Reloads the current scene without running Cleanup.
        LoadLevel(GL_Loading.NameToScene(Application.loadedLevelName), false);
    }

    /// <summary>
    /// Destroys the spawn manager, three named scene objects, the audio, victory-audio and pool
    /// managers and this object, then unloads assets that are no longer referenced.
    /// </summary>
    private void Cleanup()
    {
        Destroy(m_SpawnManager);
        m_SpawnManager = null;

        Destroy(GameObject.Find("WaitManager"));
        Destroy(GameObject.Find("_ManageResources"));
        Destroy(GameObject.Find("DaysGameplay"));

        Destroy(CH_AudioManager.Instance.gameObject);
        Destroy(VictoryAudioManager.Instance.gameObject);
        Destroy(CH_PoolManager.Instance.gameObject);

        Destroy(gameObject);

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// With EndWarnStart 5, the tick at 5 plays the countdown at pitch 1.0, at 3 at 1.2 and at 1 at
    /// 1.4. Clamping TimeLeft at 0 makes the ceiling reach exactly 0, which switches to Fade.
    /// </summary>
    private void UpdateTime()
    {
        CH_SessionDataLevel.TimeLeft = Mathf.Max(CH_SessionDataLevel.TimeLeft - Time.deltaTime, 0);

        var currentTimeLeft = Mathf.CeilToInt(CH_SessionDataLevel.TimeLeft);
        if (currentTimeLeft != m_PrevTime)
        {
            m_PrevTime = currentTimeLeft;

            TimeChangedEvent(currentTimeLeft);

            if (currentTimeLeft <= EndWarnStart)
            {
                CH_AudioManager.Instance.CountDown.AS.pitch = 1 + (EndWarnStart - currentTimeLeft) * 0.1f;
                CH_AudioManager.Instance.CountDown.AS.Play();
            }

            if (currentTimeLeft == 0)
            {
                m_StateMachine.SwitchState(State.Fade);
            }
        }
    }

    /// <summary>
    /// Time can go up or down; the feedback shows the amount truncated toward zero, so -2.7 shows
    /// -2. A total below 0 is clamped by UpdateTime on the next in-game frame.
    /// </summary>
    public void ChangeTime(float amount, Vector3 localPos)
    {
        if (amount < 0)
        {
            CH_AudioManager.Instance.LoseTime.AS.Play();
        }

        CH_SessionDataLevel.TimeLeft += amount;
        CH_PoolManager.Instance.SpawnFeedbackTime(localPos, (int)amount);
    }

    public void TappedRotten(Vector3 pos)
    {
        CH_AudioManager.Instance.PlayCrushSound();
        // AddScore also spawns the score popup and raises ScoreChangedEvent.
        AddScore(2, pos);
        CH_SessionDataLevel.RottenSquashed++;
        DataController.Instance.GameData.ChefController.CheckRealtimeAchievement(AchievementId.CH_CrushRotten);

        SpawnSplat(pos);
    }

    public void IngredientHitFan(Vector3 pos)
    {
        CH_AudioManager.Instance.FanHit.AS.Play();
        CH_AudioManager.Instance.PlayCrushSound();

        SpawnSplat(pos);
    }

    /// <summary>
    /// The splat's parent UIPanel is made non-static so the new position, rotation and scale are
    /// picked up, then set static again at the end of the frame.
    /// </summary>
    private void SpawnSplat(Vector3 pos)
    {
        // Pool Splat and set Position/Rotation/Scale
        var splat = CH_PoolManager.Instance.Fetch(CH_PoolManager.CH_PoolElement.Splat);
        var panel = splat.transform.parent.gameObject.GetComponent<UIPanel>();

        // Make dynamic, make panel static after 1 frame
        panel.widgetsAreStatic = false;

        splat.transform.localPosition = pos;
        var randomRotation = UnityEngine.Random.Range(0, 360);
        splat.transform.localRotation = Quaternion.Euler(0f, 0f, randomRotation);
        // randomRotation is an integer from 0 to 359, so the current scale is multiplied by 0.5 up
        // to just under 1; a rotation of 180 gives 0.75.
        splat.transform.localScale *= 0.5f + randomRotation / 720.0f;

        StartCoroutine(WaitForTickAndMakePanelStaticCR(panel));
    }

    private System.Collections.IEnumerator WaitForTickAndMakePanelStaticCR(UIPanel panel)
    {
        yield return new WaitForEndOfFrame();
        panel.widgetsAreStatic = true;
    }

    /// <summary>
    /// Adds the single point directly rather than through AddScore, with the same popup and event.
    /// </summary>
    public void TappedFly(Vector3 pos)
    {
        CH_SessionDataLevel.FliesKilled++;
        DataController.Instance.GameData.ChefController.CheckRealtimeAchievement(AchievementId.CH_FlyKiller);

        CH_SessionDataLevel.TotalScore += 1;
        CH_PoolManager.Instance.SpawnFeedbackScore(pos, 1);

        ScoreChangedEvent();
    }

    /// <summary>
    /// Gears are only counted; the score is unchanged.
    /// </summary>
    public void TappedGear(Vector3 pos)
    {
        CH_SessionDataLevel.GearsCollected++;
        GearAddedEvent();
    }

    public void AddScore(int amount, Vector3 pos)
    {
        CH_SessionDataLevel.TotalScore += amount;
        CH_PoolManager.Instance.SpawnFeedbackScore(pos, amount);

        ScoreChangedEvent();
    }

    /// <summary>
    /// Events fire only on a change; setting the current value again does nothing.
    /// </summary>
    public void SetFirstInOrder(bool val)
    {
        if (val != FirstInOrderActive)
        {
            FirstInOrderActive = val;
            if (val)
                FirstInOrderEnabledEvent();
            else
                FirstInOrderFinishedEvent();
        }
    }

    public void SetTrampolineGold(bool isGold)
    {
        if (isGold)
            m_InputManager.SpawnTrampolineType = CH_Trampoline.TrampolineType.Gold;
        else
            m_InputManager.SpawnTrampolineType = CH_Trampoline.TrampolineType.Standard;
    }

    private void EnterIntro()
    {
        m_Dish.enabled = false;
        m_InputManager.enabled = false;

        if (m_SpawnManager)
            m_SpawnManager.enabled = false;

        // Tutorial levels take the recipe from CH_TutorialController's current entry; other levels
        // call LoadRecipe with no arguments.
        if (IsTutorial == false)
        {
            CH_Recipe.Instance.LoadRecipe();
        }
        else
        {
            var tutorial = GetComponent<CH_TutorialController>();
            CH_Recipe.Instance.LoadRecipe(tutorial.CurrentRecipeEntry().Ingredients, tutorial.CurrentRecipeEntry().ExtraIngredients);
        }

        CH_AudioManager.Instance.StartMusic();
    }

    private void ExitIntro()
    {
    }

    /// <summary>
    /// Nothing in this class calls it; play begins only when another object does.
    /// </summary>
    public void StartGameplay()
    {
        m_StateMachine.SwitchState(State.InGame);
    }

    private void EnterInGame()
    {
        m_UpdateHandler.SetHandler((int)UpdateHandlers.InGame, UpdateInGame);
        m_Dish.enabled = true;
        m_InputManager.enabled = true;

        if (m_SpawnManager)
            m_SpawnManager.enabled = true;

        GameStartedEvent();
    }

    /// <summary>
    /// Mirrors EnterInGame, so leaving play stops the countdown, input, spawning and the dish.
    /// </summary>
    private void ExitInGame()
    {
        m_UpdateHandler.RemoveHandler((int)UpdateHandlers.InGame);

        m_InputManager.enabled = false;
        if (m_SpawnManager)
            m_SpawnManager.enabled = false;

        m_Dish.enabled = false;
    }

    private void UpdateInGame()
    {
        UpdateTime();

        CH_SessionDataLevel.Playtime += Time.deltaTime;
    }

    /// <summary>
    /// Tweens timeScale from its current value to 0 over 0.6 seconds; ignoretimescale is needed
    /// because the tween itself lowers the timescale. iTween finds OnFadeUpdate and OnFadeComplete
    /// by their string names, so renaming them breaks the fade.
    /// </summary>
    private void EnterFade()
    {
        var timeNoTimescale = Time.timeScale;

        iTween.ValueTo(gameObject, iTween.Hash
        (
            "from", timeNoTimescale,
            "to", 0,
            "time", 0.6f,
            "ignoretimescale", true,
            "onupdate", "OnFadeUpdate",
            "oncomplete", "OnFadeComplete"
         ));
    }

    private void ExitFade()
    {
        // Forces the timescale to exactly 0 and resets the music pitch before stopping it.
        Time.timeScale = 0;

        CH_AudioManager.Instance.Music.AS.pitch = 1;
        CH_AudioManager.Instance.Music.AS.Stop();
    }

    private void OnFadeUpdate(float val)
    {
        Time.timeScale = val;
        // Music pitch follows the timescale, so it slows down with the game.
        CH_AudioManager.Instance.Music.AS.pitch = val;
    }

    private void OnFadeComplete()
    {
        m_StateMachine.SwitchState(State.Result);
    }

    private void EnterResult()
    {
        CH_AudioManager.Instance.PauseLoopingSounds();

        // Session data and level progress are finalized before GameEndedEvent so listeners read
        // the final results.
        CH_SessionDataLevel.LevelFinished();
        DataController.Instance.GameData.ChefController.FinishedLevel();

        GameEndedEvent();
    }

    private void ExitResult()
    {
        // Nothing
    }
}
