/*
 * Runs a scripted tutorial as a chain of steps that alternate between full-screen screens, which
 * wait for a tap, and in-game instructions, which wait for a gameplay event. ShowScreen advances
 * m_ScreenIndex, stores the next step in m_ContinueAction and blocks input, and a later tap runs
 * that stored step, usually ActivateInstruction. ActivateInstruction advances m_InstructionIndex,
 * re-enables input and runs that step's setup. The setup subscribes to a game event, and the
 * event's handler unsubscribes itself and moves the chain on. A step's ingredient is respawned
 * above the scene whenever its pooled object is ditched, until the step's handler detaches that
 * respawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Norlera.Model.Chef;
using Norlera.Controller;

public class CH_TutorialController : MonoBehaviour
{
    public CH_TutorialRecipeEntry[] TutorialRecipes;
    public GameObject[] Instructions;
    public GameObject[] Screens;
    public CH_PowerupChanceEntry[] TutorialChanceEntries;
    public Transform DragTarget1;
    public Transform DragTarget2;
    public UITweener[] FridgeTweens;
    public UISprite SprtGoal;

    private GameObject m_ActiveInstruction;
    private int m_InstructionIndex;
    private int m_ScreenIndex;
    /// <summary>
    /// Invoked after every SpawnRecursive call; starts as a no-op and only RottenSetup adds to it.
    /// </summary>
    private System.Action m_PostSpawnHandler = () => {};
    /// <summary>
    /// Replaced by each ShowScreen and run once by the next tap handled in HandleTapToContinue.
    /// </summary>
    private System.Action m_ContinueAction = () => {};
    private int m_recipeIndex;
    /// <summary>
    /// Most recent object from SpawnRecursive; step handlers use it to detach the respawn
    /// subscription when their step ends.
    /// </summary>
    private CH_PooledRigidbody m_PrbLastSpawn;
    private SpawnType m_SpawnRecursiveType;
    private Vector2 m_SpawnRecursivePos;

    /// <summary>
    /// m_recipeIndex is only set to 0 in this class, so this returns the first entry.
    /// </summary>
    public CH_TutorialRecipeEntry CurrentRecipeEntry()
    {
        return TutorialRecipes[m_recipeIndex];
    }

    void Awake()
    {
        SprtGoal.enabled = false;
        m_recipeIndex = 0;
        foreach (GameObject go in Instructions) go.SetActive(false);
        foreach (GameObject go in Screens) go.SetActive(false);
        CH_Spawner.Instance.SetIngoreItems(new List<Ingredient>());
        CH_Controller.Instance.GameStartedEvent += HandleGameStarted;
        CH_SessionDataLevel.TimeLeft = 9999f;
    }

    void HandleGameStarted()
    {
        // Both indexes start at -1 because ShowScreen and ActivateInstruction increment before
        // indexing, so the first screen and instruction are element 0.
        m_InstructionIndex = -1;
        m_ScreenIndex = -1;
        ShowScreen(() => ActivateInstruction());
    }

    void ActivateInstruction()
    {
        ++m_InstructionIndex;
        // Hides the screen that led here and turns back on the input that ShowScreen turned off.
        if (m_ScreenIndex >= 0) Screens[m_ScreenIndex].SetActive(false);
        CH_Controller.Instance.UIManager.SetScreenBg(false);
        CH_Controller.Instance.InputActive = true;
        if (m_ActiveInstruction) m_ActiveInstruction.SetActive(false);
        
        m_ActiveInstruction = Instructions[m_InstructionIndex];
        m_ActiveInstruction.SetActive(true);
        
        // Instruction 4 has no setup because HandleFridgeFull attaches the powerup handlers before
        // calling ActivateInstruction; indexes past 5 only show the instruction.
        switch (m_InstructionIndex)
        {
            case 0:
            {
                CH_Controller.Instance.CreatedTrampolineEvent += CreatedTrampolineHandler;
                break;
            }
            case 1:
            {
                EggInPanSetup();
                break;
            }
            case 2:
            {
                PressPanSetup();
                break;
            }
            case 3:
            {
                UnwantedFridgeSetup();
                break;
            }
            case 4:
            {
                break;
            }
            case 5:
            {
                RottenSetup();
                break;
            }
            default: break;
        }
    }

    void ShowScreen(System.Action action)
    {
        if (m_ScreenIndex >= 0) Screens[m_ScreenIndex].SetActive(false);
        ++m_ScreenIndex;
        m_ContinueAction = action;
        if (m_ActiveInstruction) m_ActiveInstruction.SetActive(false);
        CH_Controller.Instance.InputActive = false;
        // The screen appears 0.7 s later, and taps are accepted only a further second after that
        // (see TapToContinue).
        StartCoroutine(ShowScreenCR());
    }

    IEnumerator ShowScreenCR()
    {
        yield return new WaitForSeconds(0.7f);
        TapToContinue();
        CH_Controller.Instance.UIManager.SetScreenBg(true);
        Screens[m_ScreenIndex].SetActive(true);
    }

    void CreatedTrampolineHandler(CH_Trampoline trampoline)
    {
        Vector2 start = CH_ScaleInfo.LBSceneToWorld(trampoline.StartPos);
        Vector2 end = CH_ScaleInfo.LBSceneToWorld(trampoline.EndPos);

        // Each trampoline end must lie within 0.7 world units of either drag target: start 0.5
        // from DragTarget1 and end 0.3 from DragTarget2 passes, while an end 0.8 from both fails
        // and the trampoline is killed so the player can draw again.
        float err = 0.7f;

        bool correctPlacement = 
            (Vector3.Distance(start, DragTarget1.position) < err || Vector3.Distance(start, DragTarget2.position) < err) 
            &&
            (Vector3.Distance(end, DragTarget1.position) < err || Vector3.Distance(end, DragTarget2.position) < err);

        if (correctPlacement)
        {
            CH_Controller.Instance.CreatedTrampolineEvent -= CreatedTrampolineHandler;
            m_ActiveInstruction.SetActive(false);
            TomatoInPanSetup();
            CH_Controller.Instance.InputActive = false;
        }
        else
        {
            trampoline.Kill();
        }
    }

    void TomatoInPanSetup()
    {
        CH_Controller.Instance.InputActive = false;
        // Spawns horizontally centred, 200 scene units above the top edge, with zero velocity so
        // it falls in.
        m_SpawnRecursivePos = new Vector2(CH_ScaleInfo.SceneWidth / 2f, CH_ScaleInfo.SceneHeight + 200f);
        m_SpawnRecursiveType = SpawnType.OptimalIngredient;
        SpawnRecursive();
        CH_Dish.Instance.IngredientScoreEvent += HandleTomatoScore;
    }

    void HandleTomatoScore(Ingredient ingredient, int freeIndex, bool isGolden)
    {
        CH_Dish.Instance.IngredientScoreEvent -= HandleTomatoScore;
        m_PrbLastSpawn.GetComponent<PoolComponent>().DitchEvent -= OnKillTriggerEnterHandler;
        // Two screens follow in a row: the first tap shows the second screen, and the second tap
        // starts instruction 1.
        ShowScreen( () => { ShowScreen( () => ActivateInstruction()); } );
    }

    void EggInPanSetup()
    {
        SprtGoal.enabled = true;
        m_SpawnRecursivePos = new Vector2(CH_ScaleInfo.SceneWidth / 2f - 50f, CH_ScaleInfo.SceneHeight + 200f);
        m_SpawnRecursiveType = SpawnType.OptimalIngredient;
        SpawnRecursive();
        // Goal clearing is held off until the dish fills; HandleDishFullFirst re-enables it.
        CH_GoalPan.Instance.GoalClearEnabled = false;
        CH_Dish.Instance.DishFullEvent += HandleDishFullFirst;
    }

    void HandleDishFullFirst()
    {
        CH_Dish.Instance.DishFullEvent -= HandleDishFullFirst;
        CH_GoalPan.Instance.GoalClearEnabled = true;
        // Detaching the ditch handler stops SpawnRecursive from refilling once the step's goal is
        // reached.
        m_PrbLastSpawn.GetComponent<PoolComponent>().DitchEvent -= OnKillTriggerEnterHandler;
        ShowScreen( () => ActivateInstruction());
    }

    void PressPanSetup()
    {
        CH_Dish.Instance.PanEmptyEvent += PanEmptyFirst;
    }

    void ShowFridgeSetup()
    {
        // Feeds three fixed ingredients into the fridge 0.5 s apart after the tweens start, then
        // 0.5 s after the last one opens the next screen, which leads to instruction 3.
        foreach (UITweener tween in FridgeTweens) tween.Play(true);
        StartCoroutine( CallAfterDelayCr(0.7f, () =>
            CH_Fridge.Instance.IngredientHit(CH_PoolManager.Instance.FetchIngredient(Ingredient.GOOD4_BULB).GetComponent<CH_Ingredient>())));
        StartCoroutine( CallAfterDelayCr(1.2f, () =>
            CH_Fridge.Instance.IngredientHit(CH_PoolManager.Instance.FetchIngredient(Ingredient.GOOD1_YOLK).GetComponent<CH_Ingredient>())));
        StartCoroutine( CallAfterDelayCr(1.7f, () =>
            CH_Fridge.Instance.IngredientHit(CH_PoolManager.Instance.FetchIngredient(Ingredient.GOOD1_SAUSAGE).GetComponent<CH_Ingredient>())));
        StartCoroutine( CallAfterDelayCr(2.2f, () => 
            ShowScreen( () => 
            ActivateInstruction()
        )));
    }

    void UnwantedFridgeSetup()
    {
        m_SpawnRecursivePos = new Vector2(CH_ScaleInfo.SceneWidth / 2f, CH_ScaleInfo.SceneHeight + 200f);
        m_SpawnRecursiveType = SpawnType.RandomUnwanted;
        SpawnRecursive();
        // FridgeFullEvent passes the object the fridge produced, and HandleFridgeFull hands it to
        // SetBonusHandlers.
        CH_Fridge.Instance.FridgeFullEvent += HandleFridgeFull;
    }

    void RottenSetup()
    {
        m_SpawnRecursivePos = new Vector2(CH_ScaleInfo.SceneWidth / 2f, CH_ScaleInfo.SceneHeight + 200f);
        m_SpawnRecursiveType = SpawnType.Rotten;
        // Appended rather than assigned, so it stays attached and runs for every later rotten
        // respawn; removing before adding keeps a reused pooled ingredient from holding the
        // handler twice.
        m_PostSpawnHandler += () =>
        {
            CH_Ingredient ingredient = m_PrbLastSpawn.GetComponent<CH_Ingredient>();
            ingredient.FliesOnRotten = false;
            ingredient.RottenTappedEvent -= RottenTappedHandler;
            ingredient.RottenTappedEvent += RottenTappedHandler;
        };
        SpawnRecursive();
    }

    void RottenTappedHandler()
    {
        m_PrbLastSpawn.GetComponent<CH_Ingredient>().RottenTappedEvent -= RottenTappedHandler;
        m_PrbLastSpawn.GetComponent<PoolComponent>().DitchEvent -= OnKillTriggerEnterHandler;
        // Three screens follow; the second tap shows a final screen with a no-op continuation and
        // at once starts loading level selection.
        ShowScreen( () => ShowScreen( () =>
        {
            ShowScreen( () => {});
            LoadLevelselection();
        }));
    }

    void HandleItemInFridge()
    {
        CH_Fridge.Instance.ItemInFridgeEvent -= HandleItemInFridge;
        ActivateInstruction();
    }

    void HandleFridgeFull(CH_PooledRigidbody prb)
    {
        CH_Fridge.Instance.FridgeFullEvent -= HandleFridgeFull;
        m_PrbLastSpawn.GetComponent<PoolComponent>().DitchEvent -= OnKillTriggerEnterHandler;
        // The powerup step has no setup of its own, so its handlers are attached here before
        // instruction 4 is shown.
        SetBonusHandlers(prb);
        ActivateInstruction();
    }

    void SpawnBonusRecursive()
    {
        SetBonusHandlers(CH_Fridge.Instance.SpawnPowerup());
    }

    void SetBonusHandlers(CH_PooledRigidbody prb)
    {
        // Remove-then-add keeps a single subscription when the same pooled object is passed in
        // again.
        prb.GetComponent<PoolComponent>().DitchEvent -= BonusDeactivatedHandler;
        prb.GetComponent<PoolComponent>().DitchEvent += BonusDeactivatedHandler;
        CH_Powerup pu = prb.GetComponent<CH_Powerup>();
        pu.ChanceEntries = TutorialChanceEntries;

        pu.TappedEvent -= BonusTappedHandler;
        pu.TappedEvent += BonusTappedHandler;
    }

    /// <summary>
    /// If the powerup is ditched without being tapped, a fresh one is spawned from the fridge so
    /// the step can still be completed.
    /// </summary>
    void BonusDeactivatedHandler(object obj)
    {
        SpawnBonusRecursive();
    }

    void BonusTappedHandler(CH_PooledRigidbody prb)
    {
        // Detaching the ditch handler stops a new powerup from spawning when the tapped one is
        // later removed.
        prb.GetComponent<PoolComponent>().DitchEvent -= BonusDeactivatedHandler;
        ShowScreen( () => ActivateInstruction());
    }

    #region events
    void PanEmptyFirst()
    {
        CH_Dish.Instance.PanEmptyEvent -= PanEmptyFirst;
        ShowScreen(() =>
        {
            // This screen is hidden by hand because ShowFridgeSetup does not go through
            // ActivateInstruction, which would otherwise hide it and clear the background.
            Screens[m_ScreenIndex].SetActive(false);
            CH_Controller.Instance.UIManager.SetScreenBg(false);
            ShowFridgeSetup();
        });
    }
    #endregion

    #region utility
    void SpawnRecursive()
    {
        m_PrbLastSpawn = CH_Spawner.Instance.Spawn(m_SpawnRecursiveType, m_SpawnRecursivePos, Vector2.zero, false);
        // Removing before adding keeps one subscription per pooled object even if it was
        // subscribed in an earlier spawn; each ditch triggers another spawn of the same type at
        // the same position until a step handler detaches it.
        m_PrbLastSpawn.GetComponent<PoolComponent>().DitchEvent -= OnKillTriggerEnterHandler;
        m_PrbLastSpawn.GetComponent<PoolComponent>().DitchEvent += OnKillTriggerEnterHandler;
        m_PostSpawnHandler();
    }

    void OnKillTriggerEnterHandler(object obj)
    {
        SpawnRecursive();
    }
    #endregion

    void TapToContinue()
    {
        // The tap listener is attached only after a 1 s delay, so the screen cannot be dismissed
        // in its first second; it removes itself on the first tap, so each screen consumes one
        // tap.
        WaitManager.Instance.WaitAndCall(1f, () =>
        {
            FingerGestures.OnTap += HandleTapToContinue;
        }, false);
    }

    void HandleTapToContinue(Vector2 fingerPos)
    {
        FingerGestures.OnTap -= HandleTapToContinue;
        m_ContinueAction();
    }

    void LoadLevelselection()
    {
        GameDataController sessionPrototype = DataController.Instance.GameData;
        // Unlocks the first level and saves before the scene change.
        sessionPrototype.ChefController.Levels[0].Unlocked = true;
        sessionPrototype.SaveData();
        GL_Loading.Instance.LoadScene(Scenes_Ench.Chef_LevelSelection);
    }

    IEnumerator CallAfterDelayCr(float delay, System.Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
