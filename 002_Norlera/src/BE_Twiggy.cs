/*
 * Runs the player-controlled flyer: a rigidbody steered by accelerometer tilt and lifted by a
 * vertical propeller force, moved through a state machine whose states include idle, boosting,
 * collided, broken engine, dead, free fall, spider web, shock gate, landing, sleep and tutorial
 * tilt. Work is spread over three handler tables keyed by the nested enums, stepped from Update,
 * FixedUpdate and a coroutine every 0.2 s, and state enter and exit methods swap entries in those
 * tables and the start-boost and pickup delegates. Boost, energy and height are kept in
 * BE_SessionDataLevel, which this class reads and writes and LateUpdate mirrors to the UI. Call
 * order matters: Awake creates the tables, Start builds the state machine in Sleep and raises
 * ReadyEvent, and WakeUp installs the gameplay handlers and fires the wake-up trigger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Norlera.Controller;

[
    AddComponentMenu("Custom/BE/Twiggy/Twiggy"),
    RequireComponent(typeof(BE_TwiggyParticles)),
    RequireComponent(typeof(BE_TwiggyAnimations))
]
public class BE_Twiggy : MonoBehaviour
{
    #region Events
    /// <summary>
    /// Raised once at the end of Start, after the state machine exists and the level session has
    /// started, so a listener may call WakeUp from here; the empty lambda keeps the invocation
    /// valid when nobody has subscribed.
    /// </summary>
    public event System.Action ReadyEvent = () => {};
    #endregion
    #region Consts
    /// <summary>
    /// Period of the SlowUpdate coroutine, which steps the slow table: nearest-obstacle search,
    /// death check, energy warning and session height.
    /// </summary>
    public const float SlowUpdateInterval = 0.2f;
    /// <summary>
    /// Also the full scale of the boost and energy meters: StandardBoost caps the boost meter at
    /// it, LateUpdate divides both meters by it for the UI, and broken-engine repair finishes when
    /// the meter reaches it; FindClosestObstacle uses it as the starting distance.
    /// </summary>
    public const float DistanceMax = 100.0f;
    #endregion
    #region Singelton
    static BE_Twiggy m_Instance;
    #endregion
    #region Variables

    #region Inspector_BrokenEngine
    public float  TiltSpeedArrows            = 1.0f;
    public float  TiltSpeedLevelOut          = 2.0f;
    /// <summary>
    /// Tilt amount 0..1 maps linearly onto -TiltMaxAngle..+TiltMaxAngle in StandardTiltAngle, and
    /// ToLandingTilt maps an angle back with the inverse formula.
    /// </summary>
    public float  TiltMaxAngle               = 45.0f;
    
    /// <summary>
    /// Per-second rate at which CollidedTilt pulls the filtered tilt toward the neutral 0.5.
    /// </summary>
    public float  TiltCollidedMultiplier     = 1.0f;

    public float  LookDirectionMultiplier    = 0.5f;
    #endregion

    #region Inspector_Boost
    /// <summary>
    /// The vertical force added every fixed step equals m_FinalBoostPower, which the states set to
    /// BoostIdle, BoostPower, BoostBrokenEngine or zero; BoostPower is also the random range of the
    /// broken propeller spin.
    /// </summary>
    public float  BoostPower                 = 10.0f;
    /// <summary>
    /// One-off impulse along the body's local up axis, applied only when the Boosting state is
    /// entered.
    /// </summary>
    public float  BoostImpulse               = 2.75f;
    public float  BoostIdle                  = 6.8f;
    public float  BoostBrokenEngine          = 3.5f;

    /// <summary>
    /// Meter points: BoostDrainRate is per second scaled by the power ratio in OnBoostCalculation,
    /// BoostDrainOnImpulse is taken once per boost start, and BoostFillRate is per second while not
    /// boosting and is overwritten in Start from the upgrade state.
    /// </summary>
    public float  BoostDrainRate             = 15.0f;
    public float  BoostDrainOnImpulse        = 30.0f;
    public float  BoostFillRate              = 50.0f;
    #endregion

    #region Inspector_Misc
    /// <summary>
    /// HorizontalSpeed turns the tilt offset from 0.5 into sideways force;
    /// AccelerometerMultiplierMobile maps the accelerometer x reading onto the 0..1 tilt amount.
    /// </summary>
    public float  HorizontalSpeed            = 1.4f;
    public float  AccelerometerMultiplierMobile  = 1.4f;
    public float  AccelerationSmoothness     = 4.0f;
    /// <summary>
    /// Both smoothing values are pushed into AccelerationHelper once, in Start.
    /// </summary>
    public Vector2  AccelerationTreshold      = new Vector2(0.0f, 0.0f);

    public float  CollisionImpulseMultiplier = 6.0f;
    /// <summary>
    /// Length in seconds of the Collided state; CollidedTilt also measures its blend against it.
    /// </summary>
    public float  CollisionTimeout           = 1.0f;
    
    /// <summary>
    /// RepairIncrease is added to the boost meter per boost press while the engine is broken;
    /// RepairDrain removes meter points per second, so repair needs presses faster than the drain.
    /// </summary>
    public float  RepairIncrease             = 25.0f;
    public float  RepairDrain                = 25.0f;
    /// <summary>
    /// Drag set on the rigidbody in Start.
    /// </summary>
    public float  DragStandard               = 1.0f;
    public float  DragOnCollision            = 10.0f;
    
    /// <summary>
    /// Overwritten in Start to 6 or 12 by the damage upgrade; subtracted from energy on entering
    /// BrokenEngine and on a projectile propeller hit.
    /// </summary>
    [HideInInspector]
    public float PropellerHitDamage = 12.0f;
    /// <summary>
    /// Energy points per second for the standard drain; the broken-engine drain replaces it while
    /// that state is active.
    /// </summary>
    public float  EnergyDrain                = 2.0f;
    public float  BrokenEngineEnergyDrain    = 5.0f;
    /// <summary>
    /// Seconds the Dead state waits before the death screen, and seconds of free fall with no lift.
    /// </summary>
    public float  DeadDuration               = 2.0f;
    public float  FreeFallDuration           = 1.0f;
    /// <summary>
    /// Energy at or below this starts the low-life sound and UI warning; it stops again only once
    /// energy rises above it.
    /// </summary>
    public float  EnergyWarningLevel         = 25.0f;

    /// <summary>
    /// Fired by WakeUp while still in Sleep, so only a trigger with a transition out of Sleep, such
    /// as StartIdle or StartTutorialTilt, has an effect.
    /// </summary>
    [HideInInspector]
    public Trigger TriggerAfterWakeup = Trigger.StartIdle;
    /// <summary>
    /// Scales collision damage in ApplyCollisionDamage; Start sets 0.5 with the LessDamage upgrade,
    /// otherwise 1.
    /// </summary>
    [HideInInspector]
    public float DamageUpgradeMultiplier = 1.0f;
    #endregion

    #region Inspector_Tilt
    float m_TiltAmount   = 0.5f; // hiddes, works with 0 - 1
    #endregion

    #region Inspector_ShockGate
    #endregion

    #region Members

    #region Members_Misc
    /// <summary>
    /// One entry is added per obstacle collider entering the attention trigger and one removed per
    /// exit, so an obstacle can appear more than once; the list going from empty to non-empty and
    /// back drives the danger audio.
    /// </summary>
    List<BE_Obstacle> m_InRange = new List<BE_Obstacle>();
    /// <summary>
    /// Smallest distance found by the latest FindClosestObstacle pass, reset to DistanceMax at its
    /// start.
    /// </summary>
    float m_DistanceObstacle = DistanceMax;

    /// <summary>
    /// Chooses which half of the tilt range TiltTutorial allows: true keeps 0.5..1, false 0..0.5.
    /// </summary>
    [HideInInspector]
    public        bool             IsTutorialTiltRight = true;
    #endregion

    #region Members_SpiderWeb
    /// <summary>
    /// WebShakeTime is both the starting and the maximum value of the shake meter,
    /// WebToCenterDuration the seconds to pull into the web centre, and SpiderwebEnergyDrain the
    /// energy per second while caught.
    /// </summary>
    public        float            WebShakeTime           = 0.5f;
    public        float            WebToCenterDuration    = 0.4f;
    public        float            SpiderwebEnergyDrain   = 5.0f;
    #endregion

    #region Members_Landing
    /// <summary>
    /// Per-second translation while flying to the landing base: x is multiplied by the chosen
    /// direction, y is the descent.
    /// </summary>
    public        Vector2          LandingSpeed            = new Vector2(8.0f, -4.0f);
    /// <summary>
    /// Sampled 0..1 during the final vertical landing phase; its value is the fraction between the
    /// landing target height and the height where that phase began.
    /// </summary>
    public        AnimationCurve   LandingToStartCurve;
    /// <summary>
    /// Distance at which the landing advances from one phase to the next, used first on x and then
    /// on y.
    /// </summary>
    public        float            LandingLerpDistance     = 1.0f;
    public        float            LandingLerpDuration     = 0.5f;
    /// <summary>
    /// Seconds after touchdown before the victory screen opens.
    /// </summary>
    public        float            WaitForVictoryDuration  = 5.0f;
    public        float            LandingTiltDuration     = 0.5f;
    /// <summary>
    /// Seconds after landing begins before the victory music starts.
    /// </summary>
    public        float            VictorySongDelay        = 4.0f;
    #endregion
    #endregion

    #region References
    public        Transform        TS;
    public        Transform        CS;
    /// <summary>
    /// When set, death reports a failed tutorial mission and goes straight to Sleep, skipping the
    /// dead timer and death screen.
    /// </summary>
    public        bool             TutorialDeath;
    #endregion

    #region Component_T
    /// <summary>
    /// Both components are required by the class attributes and fetched in Awake.
    /// </summary>
    BE_TwiggyAnimations   m_TwiggyAnimations;
    BE_TwiggyParticles    m_TwiggyParticles;

    // Cache
    BE_TreeSpace m_TSTwiggy;
    #endregion

    #region Refs
    // Handler
    UpdateHandler         m_UpdateHandler;
    /// <summary>
    /// Each table holds actions under short keys from the nested enums; the slow table runs from
    /// the SlowUpdate coroutine and the fixed one from FixedUpdate, and states swap entries under
    /// those keys.
    /// </summary>
    UpdateHandler         m_SlowUpdateHandler;
    UpdateHandler         m_FixedUpdateHandler;
    /// <summary>
    /// Swapped by the states so that StartBoost does something different in each; several states
    /// set it to an empty action so boost presses are ignored.
    /// </summary>
    System.Action         m_HandleStartBoost;
    ActionPickup          m_HandlePickup;

    // FSM
    StateMachine<TwiggyState, Trigger> m_StateMachine;
    #endregion

    #region Instance
    /// <summary>
    /// Angle around the world derived from the x position each frame by UpdateAngle.
    /// </summary>
    float                 m_Angle;
    
    // tilt
    float                 m_TiltAngle;
    /// <summary>
    /// Smoothed tilt kept while colliding, seeded from the tilt amount in CollidedEnter and moved
    /// toward 0.5 by CollidedTilt.
    /// </summary>
    float                 m_TiltCollFilter;
    
    // boost
    float                 m_FinalBoostPower;

    // collision
    float                 m_CollisionDownTimer;
    /// <summary>
    /// Capped reflected velocity computed on collision and passed to BodyCollidedEvent.
    /// </summary>
    Vector3               m_CollisionDirection;

    // data
    BE_CollisionData      m_CollisionData;

    // boost
    bool                  m_BoostActive;

    // dead
    float                 m_DeadTime;

    // obstacle
    BE_Obstacle           m_NearestObstacle;

    // freefall
    float                 m_FreeFallTime;

    // propeller warnings
    Transform             m_PropWarnL;
    Transform             m_PropWarnR;
    Transform             m_PropWarnC;
    #endregion

    #region Instance_Controls
    /// <summary>
    /// When false, CalculateFinalTilt mirrors the tilt amount, so inverted zones use the unmirrored
    /// value.
    /// </summary>
    bool                  m_TiltInverted;
    /// <summary>
    /// Child of TS positioned in Start; propeller warnings copy a trigger's local position onto it
    /// to get a world position.
    /// </summary>
    Transform             m_VisualPositionHelper;

    // tutorial controls
    float                 m_LastTilt;
    #endregion
    #region Instance_Spiderweb

    BE_SpiderWeb m_ActiveSpiderweb;
    /// <summary>
    /// Start point of the lerp into the web centre, captured on entering SpiderWeb.
    /// </summary>
    Vector3 m_PositionBeforeKinematic;
    float m_WebPositionLerpAmount;
    float m_WebShakeMeter;
    bool m_IsShaking;

    #endregion
    #region Instance_Landing
    /// <summary>
    /// Current landing phase; LandingExecute calls it each frame and each phase replaces it with
    /// the next.
    /// </summary>
    System.Action m_HandleLandingExecute;
    /// <summary>
    /// Origin of the active landing lerp: an x position during the x phase, a y position during the
    /// y phase.
    /// </summary>
    float m_LandingLerpOrigin;
    float m_LandingLerpAmount;
    float m_LandingDirection;
    Vector3 m_LandingStartPos;
    /// <summary>
    /// Start angle, target angle and progress 0..1 of the tilt blend during landing, reset together
    /// by SetLandingTiltTarget.
    /// </summary>
    float m_LandingTiltPrev;
    float m_LandingTiltTarget;
    float m_LandingTiltLerp;
    #endregion
    #endregion
    #region Events
    /// <summary>
    /// BodyCollidedEvent carries the capped reflect vector from CollidedEnter; the broken-engine
    /// events fire on entering and leaving that state.
    /// </summary>
    public event System.Action<Vector3> BodyCollidedEvent;
    public event System.Action TwiggyDiedEvent;
    public event System.Action TwiggyBrokenEngineEvent;
    public event System.Action TwiggyBrokenEngineExitEvent;
    #endregion
    #region Methods

    // Injectors
    #region Injectors_Shockgate

    #endregion

    #region Injectors_Instance

    // init
    public static BE_Twiggy Instance
    {
        get
        {
            // Lazily located with a scene search and cached; OnDestroy clears the cache so a later
            // access searches again.
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof (BE_Twiggy)) as BE_Twiggy;
            }
            
            return m_Instance;
        }
    }

    /// <summary>
    /// Resets the static cache so the Instance getter cannot return this destroyed object.
    /// </summary>
    void OnDestroy()
    {
        Destroy(m_Instance);
        m_Instance = null;
    }

    public TwiggyState CurrentState
    {
        get
        {
            // Reads the state machine built in Start, so this is only valid after Start has run.
            return m_StateMachine.CurrentState;
        }
    }

    public float Angle
    {
        get
        {
            return m_Angle;
        }
    }

    public float TiltAmount
    {
        get
        {
            return m_TiltAmount;
        }
    }
    public float HeightRemaining
    {
        get
        {
            // Height divided by 8, e.g. a y of 40 gives 5.
            return CS.transform.position.y / 8.0f;
        }
    }

    /// <summary>
    /// Installs the gameplay handlers into all three tables, which Awake created, then fires the
    /// wake-up trigger on the state machine built in Start, so it must be called after Start, e.g.
    /// from ReadyEvent.
    /// </summary>
    public void WakeUp()
    {
        m_FixedUpdateHandler.SetHandler((short)FixedUpdateHandlers.Boost    , FixedUpdateBoostAndTiltForce);
        m_FixedUpdateHandler.SetHandler((short)FixedUpdateHandlers.Rigidbody, UpdateRigidbody);

        m_SlowUpdateHandler.SetHandler((short)SlowUpdateHandlers.FindClosestObstacle, FindClosestObstacle);
        m_SlowUpdateHandler.SetHandler((short)SlowUpdateHandlers.CheckForDeath      , CheckForDeath);
        m_SlowUpdateHandler.SetHandler((short)SlowUpdateHandlers.CheckForWarning    , CheckForWarningBegin);
        // Every slow tick records the current height in the session data.
        m_SlowUpdateHandler.SetHandler((short)SlowUpdateHandlers.SetSessionData     , () => {
            BE_SessionDataLevel.SetHeight(CS.transform.position.y);
        });

        m_UpdateHandler.SetHandler((short)UpdateHandlers.Tilt           , StandardTilt);
        m_UpdateHandler.SetHandler((short)UpdateHandlers.TiltAngle      , StandardTiltAngle);
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain      , StandardLifeDrain);
        // Running the state machine's Update from this table means no state's Execute runs before
        // WakeUp.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.StateUpdate    , () => { m_StateMachine.Update(); });
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Boost          , StandardBoost);
        // Per-frame time is accumulated in the session data against the current state.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.SetSessionData , () => { BE_SessionDataLevel.AddTime(Time.deltaTime, m_StateMachine.CurrentState); });

        m_HandleStartBoost      = StandardStartBoost;
        m_HandlePickup          = StandardPickup;

        // The slow loop begins here, so before WakeUp no death check, warning check or obstacle
        // search runs.
        StartCoroutine(SlowUpdate());

        m_StateMachine.Trigger(TriggerAfterWakeup);
    }

    public void StartSleep()
    {
        m_StateMachine.Trigger(Trigger.StartSleep);
    }

    public void StopSleep()
    {
        m_StateMachine.Trigger(Trigger.StartIdle);
    }

    // Common
    public void StartBoost()
    {
        // Dispatches to whichever start-boost action the current state installed.
        m_HandleStartBoost();
    }
    
    public void StopBoost()
    {
        // Only has an effect from Boosting, the single source of the StoppedBoost transition.
        m_StateMachine.Trigger(Trigger.StoppedBoost);
    }

    public void SetPosition(Vector2 pos)
    {
        // The x component is converted with the world circumference into a position; the y
        // component is used as altitude directly.
        var ang = MathHelper.AngleToPosition(pos.x, BE_World.Instance.Circumference);
        var alt = pos.y;
        CS.rigidbody.transform.position = new Vector3(ang, alt, 0.0f);
        // Resets the tilt angle so the body does not keep the rotation it had before the move.
        m_TiltAngle = 0F;
        UpdateTransform();
    }

    public void OnPickup(string name, Vector3 pos)
    {
        m_HandlePickup(name, pos);
    }



    // InvertedTilt
    public void StartInvertedTilt()
    {
        m_TiltInverted = true;
        // Both zone methods restart the same tilt blend, which moves m_TiltAmount per frame
        // through the TiltLerp slot.
        StartTiltLerp();
    }

    public void StopInvertedTilt()
    {
        m_TiltInverted = false;
        StartTiltLerp();
    }

    void StartTiltLerp()
    {
        BE_InvertZone.StartTiltLerp(m_TiltAmount);
        // BE_InvertZone samples a new tilt amount from the current one each frame until its
        // finished event fires.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.TiltLerp,  () => {m_TiltAmount = BE_InvertZone.SampleTiltLerp(m_TiltAmount);});
        // Each call adds another subscriber that removes the TiltLerp slot when the blend
        // finishes.
        BE_InvertZone.TiltLerpFinishedEvent += () => {
            m_UpdateHandler.RemoveHandler((short)UpdateHandlers.TiltLerp);
        };
    }
    #endregion

    #region Monobehaviours
    void Awake()
    {
        m_TwiggyAnimations          = GetComponent<BE_TwiggyAnimations>();
        m_TwiggyParticles           = GetComponent<BE_TwiggyParticles>();
        // TS must already be assigned in the inspector, since its BE_TreeSpace is read here.
        m_TSTwiggy                  = TS.GetComponent<BE_TreeSpace>();
        
        // handler
        m_UpdateHandler             = new UpdateHandler();
        // The tables are created in Awake so that Start and WakeUp can register into them.
        m_SlowUpdateHandler         = new UpdateHandler();
        m_FixedUpdateHandler        = new UpdateHandler();
    }

    void Start()
    {
        // Upgrades override inspector values: LessDamage halves collision damage and sets
        // propeller damage to 6 instead of 12, BoostRefill raises the fill rate from 50 to 75
        // points per second.
        var brokenEngineController = DataController.Instance.GameData.BrokenEngineController;

        var lessDamage = brokenEngineController.IsUpgradeActive(UpgradeId.LessDamage);
        DamageUpgradeMultiplier = lessDamage ? 0.5f : 1.0f;
        PropellerHitDamage = lessDamage ? 6 : 12;
        BoostFillRate = (brokenEngineController.IsUpgradeActive(UpgradeId.BoostRefill)) ? 75: 50; 

        // Helper object parented to TS at its local origin; propeller warnings move it to convert
        // positions.
        m_VisualPositionHelper                      = new GameObject("VisualPositionHelper").transform;
        m_VisualPositionHelper.parent               = TS;
        m_VisualPositionHelper.localPosition        = Vector3.zero;

        BE_AudioManager.Instance.StartEngine();

        // cache references
        m_PropWarnL                                 = CS.FindChild("PropellersWarning_Left_CP");
        m_PropWarnR                                 = CS.FindChild("PropellersWarning_Right_CP");
        m_PropWarnC                                 = CS.FindChild("PropellersWarning_Center_CP");
 
        // All three propeller warning triggers share the same enter and exit handlers, which tell
        // them apart through the sender.
        m_PropWarnL.gameObject.GetComponent<TriggerUpwards>().OnTriggerEnterEvent   += OnPropellerTriggerEnter;
        m_PropWarnL.gameObject.GetComponent<TriggerUpwards>().OnTriggerExitEvent    += OnPropellerTriggerExit;
        m_PropWarnR.gameObject.GetComponent<TriggerUpwards>().OnTriggerEnterEvent   += OnPropellerTriggerEnter;
        m_PropWarnR.gameObject.GetComponent<TriggerUpwards>().OnTriggerExitEvent    += OnPropellerTriggerExit;
        m_PropWarnC.gameObject.GetComponent<TriggerUpwards>().OnTriggerEnterEvent   += OnPropellerTriggerEnter;
        m_PropWarnC.gameObject.GetComponent<TriggerUpwards>().OnTriggerExitEvent    += OnPropellerTriggerExit;
        
        // attention trigger
        var attentionTrigger                = CS.FindChild("Attention_CP").gameObject.GetComponent<TriggerUpwards>();
        attentionTrigger.OnTriggerEnterEvent+= OnAttentionTriggerEnter;
        attentionTrigger.OnTriggerExitEvent += OnAttentionTriggerExit;

        // Every physical collision of the body goes through OnAnyCollisionEnter, which splits body
        // and propeller contacts.
        CS.GetComponent<CollisionUpwards>().OnCollisionEnterEvent += OnAnyCollisionEnter;

        // handler
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Angle, UpdateAngle);
        // Angle and Visual are registered here rather than in WakeUp, so the angle and bone
        // visuals update even while sleeping.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Visual, () => {
            UpdateBones();
            UpdateTransform();
        });

        // init with standard values
        CS.rigidbody.drag                   = DragStandard;
        AccelerationHelper.Instance.Smoothness = AccelerationSmoothness;
        AccelerationHelper.Instance.Treshold = AccelerationTreshold;
        
        // States
        // ------
        m_StateMachine = new StateMachine<TwiggyState, Trigger>();
        
        // add states
        m_StateMachine.AddState(TwiggyState.Idle,           new DelegateState(IdleEnter,            IdleExecute,            IdleExit));
        // Each state is three actions run on entry, per update and on exit; entry and exit swap
        // handlers and delegates, so every exit has to restore what its entry replaced.
        m_StateMachine.AddState(TwiggyState.Boosting,       new DelegateState(BoostEnter,           BoostExecute,           BoostExit));
        m_StateMachine.AddState(TwiggyState.Collided,       new DelegateState(CollidedEnter,        CollidedExecute,        CollidedExit));
        m_StateMachine.AddState(TwiggyState.BrokenEngine,   new DelegateState(BrokenEngineEnter,    BrokenEngineExecute,    BrokenEngineExit));
        m_StateMachine.AddState(TwiggyState.Dead,           new DelegateState(DeadEnter,            DeadExecute,            DeadExit));
        m_StateMachine.AddState(TwiggyState.FreeFall,       new DelegateState(FreeFallEnter,        FreeFallExecute,        FreeFallExit));
        m_StateMachine.AddState(TwiggyState.SpiderWeb,      new DelegateState(SpiderWebEnter,       SpiderWebExecute,       SpiderWebExit));
        m_StateMachine.AddState(TwiggyState.ShockGate,      new DelegateState(ShockGateEnter,       ShockGateExecute,       ShockGateExit));
        m_StateMachine.AddState(TwiggyState.Landing,        new DelegateState(LandingEnter,         LandingExecute,         LandingExit));
        m_StateMachine.AddState(TwiggyState.Sleep,          new DelegateState(SleepEnter,           SleepExecute,           SleepExit));
        m_StateMachine.AddState(TwiggyState.TutorialTilt,   new DelegateState(TutorialTiltEnter,    TutorialTiltExecute,    TutorialTiltExit));
        
        // transitions
        m_StateMachine.AddTransition(Trigger.StartBoost,        TwiggyState.Idle, TwiggyState.Boosting);
        m_StateMachine.AddTransition(Trigger.StoppedBoost,      TwiggyState.Boosting, TwiggyState.Idle);
        // StartIdle is the common way back: Collided, BrokenEngine, FreeFall, SpiderWeb and
        // ShockGate end with it, and it also leaves Sleep and TutorialTilt.
        m_StateMachine.AddTransition(Trigger.StartIdle,         new TwiggyState[]{TwiggyState.Collided, TwiggyState.BrokenEngine, TwiggyState.FreeFall, TwiggyState.SpiderWeb, TwiggyState.Sleep, TwiggyState.ShockGate, TwiggyState.TutorialTilt}, TwiggyState.Idle);
        // A collision can only start the Collided state from Idle or Boosting; from other states
        // BodyCollided handles it differently or it is ignored.
        m_StateMachine.AddTransition(Trigger.StartCollided,     new TwiggyState[]{TwiggyState.Idle, TwiggyState.Boosting}, TwiggyState.Collided);
        m_StateMachine.AddTransition(Trigger.StartBrokenEngine, new TwiggyState[]{TwiggyState.Idle, TwiggyState.Boosting, TwiggyState.FreeFall}, TwiggyState.BrokenEngine);
        m_StateMachine.AddTransition(Trigger.StartDead,         new TwiggyState[]{TwiggyState.Idle, TwiggyState.Boosting, TwiggyState.BrokenEngine, TwiggyState.SpiderWeb, TwiggyState.FreeFall, TwiggyState.ShockGate}, TwiggyState.Dead);
        m_StateMachine.AddTransition(Trigger.StartFreeFall,     new TwiggyState[]{TwiggyState.Idle, TwiggyState.Boosting}, TwiggyState.FreeFall);
        m_StateMachine.AddTransition(Trigger.StartSpiderWeb,    new TwiggyState[]{TwiggyState.Idle, TwiggyState.Boosting, TwiggyState.Collided, TwiggyState.BrokenEngine, TwiggyState.FreeFall}, TwiggyState.SpiderWeb);
        m_StateMachine.AddTransition(Trigger.StartShockGate,    new TwiggyState[]{TwiggyState.Idle, TwiggyState.Boosting, TwiggyState.Collided, TwiggyState.BrokenEngine, TwiggyState.FreeFall}, TwiggyState.ShockGate);
        // Landing has no outgoing transition registered, so once entered it is the last state.
        m_StateMachine.AddTransition(Trigger.StartLanding,      new TwiggyState[]{TwiggyState.Idle, TwiggyState.Boosting, TwiggyState.Collided, TwiggyState.BrokenEngine, TwiggyState.FreeFall}, TwiggyState.Landing);
        // Sleep is reachable from every state but Landing, including Dead, which is how the death
        // sequence ends.
        m_StateMachine.AddTransition(Trigger.StartSleep,        new TwiggyState[]{TwiggyState.Dead, TwiggyState.Idle, TwiggyState.Boosting, TwiggyState.Collided, TwiggyState.BrokenEngine, TwiggyState.FreeFall, TwiggyState.SpiderWeb, TwiggyState.ShockGate, TwiggyState.TutorialTilt}, TwiggyState.Sleep);
        m_StateMachine.AddTransition(Trigger.StartTutorialTilt, new TwiggyState[]{TwiggyState.Idle, TwiggyState.Sleep}, TwiggyState.TutorialTilt);
        // The flyer starts asleep; WakeUp leaves Sleep through TriggerAfterWakeup.
        m_StateMachine.Initialize(TwiggyState.Sleep);

        // The session starts from the world's hero start height and the level's stored highscore.
        var lastScore = DataController.Instance.GameData.BrokenEngineController.Level().Highscore;
        BE_SessionDataLevel.StartLevel(BE_World.Instance.HeroStart.y, lastScore);
        
        ReadyEvent();
    }

    void FixedUpdate()
    {
        // Only handlers in the fixed table run here; before WakeUp it is empty and no force is
        // applied.
        m_FixedUpdateHandler.Update();
    }

    void FixedUpdateBoostAndTiltForce()
    {
        // calc tilt movement
        float horiFinal = ((m_TiltAmount - 0.5F) * HorizontalSpeed) * m_FinalBoostPower;
        // Sideways force is the tilt offset times HorizontalSpeed times lift, so it grows with
        // boost: tilt 0.75 idle gives (0.25 × 1.4) × 6.8 = 2.38 sideways and 6.8 upward; a tilt of
        // 0.5 gives no sideways force.
        Vector3 finalForce = new Vector3(horiFinal, m_FinalBoostPower, 0F);
        CS.rigidbody.AddForce(finalForce);
    }

    #region Update
    void Update()
    {
        m_UpdateHandler.Update();
    }

    /// <summary>
    /// Endless loop started by WakeUp; it stops only when the coroutine is stopped or the object is
    /// disabled.
    /// </summary>
    IEnumerator SlowUpdate()
    {
        while (true)
        {
            m_SlowUpdateHandler.Update();
            yield return new WaitForSeconds(SlowUpdateInterval);
        }
    }

    /// <summary>
    /// Keys of the slow table; CheckForWarning is the slot swapped between the begin and end
    /// checks.
    /// </summary>
    enum SlowUpdateHandlers : short
    {
        FindClosestObstacle = 0,
        CheckForDeath,
        CheckForWarning,
        SetSessionData
    }

    void FindClosestObstacle()
    {
        // Recomputed from scratch each pass; an obstacle at DistanceMax or farther never becomes
        // nearest, and an empty list leaves the previous nearest until the attention exit clears
        // it.
        m_DistanceObstacle = DistanceMax;
        foreach (var obstacle in m_InRange)
        {
            var tempDist = Vector3.Distance(CS.position, obstacle.CSTarget.position);
            if (tempDist < m_DistanceObstacle)
            {
                m_DistanceObstacle = tempDist;

                // Dust starts only when the nearest obstacle changes, so it is not restarted every
                // slow tick; if nearer ones are met one after another in one pass, each change can
                // start dust.
                if (m_NearestObstacle != obstacle)
                {
                    m_NearestObstacle = obstacle;
                    if (m_NearestObstacle.EmitsDust)
                    {
                        m_TwiggyParticles.StartDust(m_NearestObstacle.TSTarget.position);
                    }
                }
            }
        }
    }

    void CheckForDeath()
    {
        // Checked every 0.2 s, so death can trail the energy reaching zero by up to one interval;
        // StartDead is only accepted from the states listed for it.
        if (BE_SessionDataLevel.EnergyMeter <= 0.0F)
        {
            m_StateMachine.Trigger(BE_Twiggy.Trigger.StartDead);
        }
    }

    void CheckForWarningBegin()
    {
        // Hysteresis: once at or below the level the slot switches to CheckForWarningEnd, so the
        // warning starts once rather than every tick.
        if (BE_SessionDataLevel.EnergyMeter <= EnergyWarningLevel)
        {
            BE_AudioManager.Instance.StartLowLife();
            BE_UIManager.Instance.StartEnergyWarning();
            m_SlowUpdateHandler.SetHandler((short)SlowUpdateHandlers.CheckForWarning,  CheckForWarningEnd);
        }
    }

    void CheckForWarningEnd()
    {
        // Only strictly above the level does the warning stop and the begin check return.
        if (BE_SessionDataLevel.EnergyMeter > EnergyWarningLevel)
        {
            BE_AudioManager.Instance.StopLowLife();
            BE_UIManager.Instance.StopEnergyWarning();
            m_SlowUpdateHandler.SetHandler((short)SlowUpdateHandlers.CheckForWarning,  CheckForWarningBegin);
        }
    }

    void BodyCollided(BE_CollisionData collisionData)
    {
        m_CollisionData = collisionData;
        m_StateMachine.Trigger(Trigger.StartCollided);

        // StartCollided has no transition from BrokenEngine, so a collision while broken leaves
        // the state unchanged and the damage CollidedEnter would have applied is applied here.
        if (CurrentState == TwiggyState.BrokenEngine)
        {
            ApplyCollisionDamage();
        }
    }

    void PropellerCollided(BE_CollisionData collisionData)
    {
        m_CollisionData = collisionData;
        // The collision data is stored first because BrokenEngineEnter and later collision code
        // read it.
        m_StateMachine.Trigger(Trigger.StartBrokenEngine);
    }

    void UpdateParticles()
    {   
        m_TwiggyParticles.UpdateSmokeParticle();
    }
    #endregion

    void LateUpdate()
    {
        // Meters are divided by 100 to give the UI a fraction, e.g. a boost meter of 70 shows as
        // 0.7.
        BE_UIManager.Instance.SetBoostMeter(BE_SessionDataLevel.BoostMeter / DistanceMax);
        BE_UIManager.Instance.SetEnergyMeter(BE_SessionDataLevel.EnergyMeter / DistanceMax);
        BE_UIManager.Instance.SetHeightRemaining(BE_SessionDataLevel.HeightRemaining);
    }

    void UpdateAngle()
    {
        // Angle from the x position, negated and shifted by 90 degrees.
        m_Angle = -MathHelper.PositionToAngle(CS.position.x, BE_World.Instance.Circumference) + 90.0F;
    }

    void StandardBoost()
    {
        // Fills while not boosting: at 50 points per second an empty meter is full after 2 s, at
        // 75 after about 1.33 s.
        BE_SessionDataLevel.BoostMeter += BoostFillRate * Time.deltaTime;
        BE_SessionDataLevel.BoostMeter = Mathf.Min(BE_SessionDataLevel.BoostMeter, DistanceMax);
        
        // The cap makes the meter land exactly on DistanceMax, so this equality fires; boosting is
        // allowed again only after a full refill.
        if (!m_BoostActive && BE_SessionDataLevel.BoostMeter == DistanceMax)
        {
            m_BoostActive = true;
            BE_UIManager.Instance.SetBoostMeterEnabled(true);
        }
    }

    #region Tilt
    void StandardLifeDrain()
    {
        // Replaced by other drains in BrokenEngine, SpiderWeb and ShockGate and by an empty action
        // in Sleep and TutorialTilt; Landing removes it.
        BE_SessionDataLevel.EnergyMeter -= EnergyDrain * Time.deltaTime;
    }

    void StandardTilt()
    {
        // Reads input into the tilt amount, then clamps and mirrors it.
        StandardTiltFromAcc();
        CalculateFinalTilt();
    }

    /// <summary>Updates normalized tilt amount from input</summary>
    void StandardTiltFromAcc()
    {
        AccelerationHelper.Instance.ManualUpdate();
        // Maps the accelerometer x reading around 0.5: a reading of 0.2 gives 1.4 × -0.2 + 0.5 =
        // 0.22 before clamping.
        m_TiltAmount = AccelerometerMultiplierMobile * -1 * AccelerationHelper.Instance.Data.x + 0.5F;
    }

    void CalculateFinalTilt()
    {
        // clamp
        m_TiltAmount = Mathf.Clamp(m_TiltAmount, 0.0f, 1.0f);

        // invert if needed
        if (!m_TiltInverted)
        {
            // Clamped to 0..1 first, then mirrored unless inverted: 0.22 becomes 0.78, and 1.3
            // clamps to 1 and becomes 0.
            m_TiltAmount = 1.0f - m_TiltAmount;
        }
    }

    void StandardTiltAngle()
    {
        // Linear mapping of the tilt amount onto the angle range: 0.78 gives -45 + 90 × 0.78 =
        // 25.2 degrees.
        m_TiltAngle = Mathf.LerpAngle(-TiltMaxAngle, TiltMaxAngle, m_TiltAmount);
    }

    void UpdateKeyboardInput()
    {
    }

    void StandardStartBoost()
    {
        // A press fails with the broken-boost sound when the meter has not refilled to full or the
        // current state has no StartBoost transition, which is only registered from Idle.
        if (!m_BoostActive || !m_StateMachine.TriggerAllowedOnState(Trigger.StartBoost, CurrentState))
        {
            BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.BrokenBoost);
        }
        else
        {
            m_StateMachine.Trigger(Trigger.StartBoost);
        }
    }

    void UpdateRigidbody()
    {
        // Rotation is rebuilt each fixed step from the tilt angle, with the body turned 180
        // degrees about y.
        var rot = Quaternion.Euler(0.0f, 180, m_TiltAngle);
        CS.rigidbody.MoveRotation(rot);

        // The world wraps horizontally: an x outside 0..circumference is replaced by what
        // MathHelper.WrapFloat returns for it.
        if (CS.position.x > BE_World.Instance.Circumference || CS.position.x < 0F)
        {
            float backToCycle = MathHelper.WrapFloat(CS.position.x, BE_World.Instance.Circumference, true);
            CS.rigidbody.MovePosition(new Vector3(backToCycle, CS.position.y, CS.position.z));
        }
    }

    void UpdateTransform()
    {
        m_TSTwiggy.UpdatePosition();
    }

    void UpdateBones()
    {
        // propeller
        m_TwiggyAnimations.UpdatePropeller();

        // hanging
        m_TwiggyAnimations.UpdateBonePlatesHanging(m_TiltAngle);

        // calculate base
        // look at nearest obstacle
        if (m_NearestObstacle != null)
        {
            // Looks toward the obstacle in the horizontal plane at a fixed radius of 8, keeping
            // its height: a target at (3, 10, 4) gives (0.6, 0, 0.8) × 8 = (4.8, 0, 6.4), then
            // (4.8, 10, 6.4).
            var dir             = new Vector3(m_NearestObstacle.TSTarget.position.x, 0.0f, m_NearestObstacle.TSTarget.position.z);
            dir                 = dir.normalized * 8;
            dir                 = new Vector3(dir.x, m_NearestObstacle.TSTarget.position.y, dir.z);
            m_TwiggyAnimations.LookAtTarget(dir);
        }
    }
    #endregion

    #endregion
    #region Events
    void OnAnyCollisionEnter(System.Object sender, Collision collision)
    {
        // The collision data is looked up on the hit collider's grandparent.
        var cd = collision.collider.transform.parent.parent.gameObject.GetComponent<BE_CollisionData>();
        if (cd != null)
        {
            cd.LastCollision = collision;
            var bodyColl = false;
            var propColl = false;

            // The flags let at most one body contact and one propeller contact per collision be
            // handled, however many contact points there are.
            foreach (var contactPoint in collision.contacts)
            {
                if (contactPoint.thisCollider.tag == "Body" && !bodyColl)
                {
                    bodyColl = true;
                    cd.LastCpBody = contactPoint;
                    BodyCollided(cd);
                }

                if (contactPoint.thisCollider.tag == "Propeller" && !propColl)
                {
                    // A propeller hit on an object that can start a broken engine triggers that
                    // state; a projectile instead costs PropellerHitDamage energy directly without
                    // changing state.
                    if (cd.CanStartBrokenEngine)
                    {
                        propColl = true;
                        cd.LastCpPropeller = contactPoint;
                        PropellerCollided(cd);
                    }
                    else if(cd.GetComponent<BE_Projectile>() != null)
                    {
                        propColl = true;
                        BE_SessionDataLevel.EnergyMeter -= PropellerHitDamage;
                    }
                }
            }
        }
    }

    void OnAttentionTriggerEnter(System.Object sender, Collider collider)
    {
        // Named marker colliders start free fall or landing; each trigger is accepted only from
        // the states listed for it in Start.
        if (collider.name == "TopStop")
        {
            m_StateMachine.Trigger(Trigger.StartFreeFall);
        }
        if (collider.name == "StartLanding")
        {
            m_StateMachine.Trigger(Trigger.StartLanding);
        }

        // only work if it's no trigger
        if (!collider.isTrigger && collider.transform.parent != null && collider.transform.parent.parent != null)
        {
            // Only non-trigger colliders whose grandparent holds an obstacle count as in range.
            var obstacle = collider.transform.parent.parent.GetComponent<BE_Obstacle>();
            if (obstacle != null)
            {
                // if nothing else was in range before
                if (m_InRange.Count == 0)
                {
                    // The approaching-danger sound starts only on the first obstacle entering
                    // range.
                    BE_AudioManager.Instance.StartApproachingDanger();
                }

                m_InRange.Add(obstacle);
            }
        }
    }

    void OnAttentionTriggerExit(System.Object sender, Collider collider)
    {
        if (!collider.isTrigger && collider.transform.parent != null && collider.transform.parent.parent != null)
        {
            var obstacle = collider.transform.parent.parent.GetComponent<BE_Obstacle>();
            if (obstacle != null)
            {
                // Removes one matching entry; when the list becomes empty, the nearest obstacle,
                // danger sound, look-at and dust are all cleared.
                m_InRange.Remove(obstacle);
                // if there is no more element
                if (m_InRange.Count == 0)
                {
                    m_NearestObstacle = null;
                    BE_AudioManager.Instance.StopApproachingDanger();
                    m_TwiggyAnimations.StopLookingAtTarget();
                    m_TwiggyParticles.StopDust();
                }
            }
        }
    }

    // propeller warning
    void OnPropellerTriggerEnter(System.Object sender, Collider collider)
    {
        if (collider.transform.parent != null && collider.transform.parent.parent != null && !collider.isTrigger)
        {
            var obstacle = collider.transform.parent.parent.gameObject.GetComponent<BE_Obstacle>();
            if (obstacle != null)
            {
                // convert position value
                var target = ((MonoBehaviour)sender).transform;
                // The sender's local position is copied onto the helper under TS, and the helper's
                // world position is where the obstacle takes damage.
                m_VisualPositionHelper.localPosition = target.localPosition;
                    
                obstacle.StartDamage(m_VisualPositionHelper.position);
                BE_AudioManager.Instance.StartWoodCut();
            }
        }
    }

    void OnPropellerTriggerExit(System.Object sender, Collider collider)
    {
        if (collider.transform.parent != null && collider.transform.parent.parent != null)
        {
            // Stops damage and the cut sound for whichever obstacle leaves a propeller trigger.
            var obstacle = collider.transform.parent.parent.gameObject.GetComponent<BE_Obstacle>();
            if (obstacle != null)
            {
                obstacle.StopDamage();
                BE_AudioManager.Instance.StopWoodCut();
            }
        }
    }

    void StandardPickup(string name, Vector3 pos)
    {
        BE_PickupManager.Instance.OnPickup(name, pos);
    }
    #endregion

    #region States

    #region Misc
    void ShadowLabel(Rect rect, string str, GUIStyle guiStyle = null)
    {
        // Draws the text once in black offset by one pixel, then in the caller's colour on top.
        var colOld = GUI.contentColor;
        GUI.contentColor = Color.black;

        if (guiStyle != null)
        {
            GUI.Label(new Rect(rect.x + 1, rect.y + 1, rect.width, rect.height), str, guiStyle);
        }
        else
        {
            GUI.Label(new Rect(rect.x + 1, rect.y + 1, rect.width, rect.height), str);
        }

        // The colour is restored before the second label so the front text uses the caller's
        // colour.
        GUI.contentColor = colOld;

        if (guiStyle != null)
        {
            GUI.Label(rect, str, guiStyle);
        }
        else
        {
            GUI.Label(rect, str);
        }
    }
    #endregion

    #region IdleState
    void IdleEnter()
    {
        // Propeller animation speed matches the idle lift.
        m_TwiggyAnimations.PropellerRotationBase = BoostIdle;
    }

    void IdleExecute()
    {
        // Set every frame so the fixed-step force uses idle lift while in this state.
        m_FinalBoostPower = BoostIdle;
    }

    void IdleExit()
    {
    }
    #endregion

    #region BoostState
    void BoostEnter()
    {   
        // The impulse and the 30-point cost are paid once on entering Boosting; since boosting
        // needs a full meter, it starts with 70 points left.
        CS.rigidbody.AddRelativeForce(Vector3.up * BoostImpulse, ForceMode.Impulse);
        BE_SessionDataLevel.BoostMeter -= BoostDrainOnImpulse;
        m_TwiggyAnimations.PropellerRotationBase = BoostPower;

        // animations 
        m_TwiggyAnimations.StartPropellerBoost();

        // handler
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Boost, OnBoostCalculation);
    }

    void BoostExecute()
    {
        // BoostPower is both the fixed-step lift and, through OnBoostCalculation, the drain
        // multiplier.
        m_FinalBoostPower = BoostPower;
    }

    void BoostExit()
    {
        // Boost drain goes back to refilling when leaving Boosting.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Boost, StandardBoost);
    }

    void OnBoostCalculation()
    {   
        // Drain scales with lift over idle lift: at power 10 and idle 6.8 it is 15 × 10 / 6.8 ≈ 22
        // points per second, so 70 points last about 3.2 s.
        BE_SessionDataLevel.BoostMeter -= BoostDrainRate * (m_FinalBoostPower / BoostIdle) * Time.deltaTime;

        // Running empty clears the meter, ends the boost and blocks a new one until StandardBoost
        // refills to full.
        if (BE_SessionDataLevel.BoostMeter <= 0.0F)
        {
            BE_SessionDataLevel.BoostMeter = 0.0F;
            m_StateMachine.Trigger(Trigger.StoppedBoost);
            m_BoostActive = false;
            BE_UIManager.Instance.SetBoostMeterEnabled(false);
            BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.BoostIsEmpty);
        }
    }
    #endregion

    #region Collided
    void ApplyCollisionDamage()
    {
        var collision = m_CollisionData.LastCollision;
        // Damage is the collision data's multiplier times the impact speed, capped at its maximum:
        // multiplier 2, speed 5 and cap 8 give 8, halved to 4 with the damage upgrade.
        var damageValue = Mathf.Clamp(m_CollisionData.DamageMultiplier * collision.relativeVelocity.magnitude, 0.0f, m_CollisionData.DamageMax);
        BE_SessionDataLevel.EnergyMeter -= damageValue * DamageUpgradeMultiplier;


        m_TwiggyParticles.PlayLoseGears();
        BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Hit);
    }

    void CollidedEnter()
    {
        m_TwiggyAnimations.PlayHit();
        ApplyCollisionDamage();

        // timer
        m_CollisionDownTimer = CollisionTimeout;

        // The body contact normal is rotated 90 degrees about z before reflecting the relative
        // velocity off it.
        var normal = Quaternion.AngleAxis(90.0f, new Vector3(0.0f, 0.0f, 1.0f)) * m_CollisionData.LastCpBody.normal;
        normal.Normalize();
        var reflectVector = Vector3.Reflect(m_CollisionData.LastCollision.relativeVelocity, normal).normalized;
        // Strength grows with impact speed: a speed of 3 gives 0.4 × 3.6 = 1.44.
        reflectVector = reflectVector * 0.4f * (0.6f + m_CollisionData.LastCollision.relativeVelocity.magnitude);
        // Capped at 2, so a speed of 5, which gives 2.24, is limited to 2.
        reflectVector = Vector3.ClampMagnitude(reflectVector, 2.0f);
        m_CollisionDirection = reflectVector;

        // add collision force on fixed
        m_FixedUpdateHandler.SetHandler((short)FixedUpdateHandlers.Impulse, () => {
            // The impulse is applied on the next fixed step, then its slot removes itself so it is
            // applied once.
            CS.rigidbody.AddForce(reflectVector, ForceMode.Impulse);
            m_FixedUpdateHandler.RemoveHandler((short)FixedUpdateHandlers.Impulse);
        });

        BodyCollidedEvent(m_CollisionDirection);

        // tilt
        m_TiltCollFilter = m_TiltAmount;
        // Tilt input is replaced by the smoothed collision tilt until the state exits.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Tilt, CollidedTilt);

        // boost/tilt force on fixed
        m_FixedUpdateHandler.SetHandler((short)FixedUpdateHandlers.Boost, () => {
            // While colliding the force is vertical only, so tilt gives no sideways push.
            Vector3 finalForce = new Vector3(0, m_FinalBoostPower, 0F);
            CS.rigidbody.AddForce(finalForce);
        });

        Handheld.Vibrate();
    }

    void CollidedExecute()
    {
        // at first couple with bad rotation, later flying normally
        m_TwiggyAnimations.PropellerRotationBase = -BoostIdle;
        // Lift stays at idle while the propeller spins backward.
        m_FinalBoostPower           = BoostIdle;

        m_CollisionDownTimer       -= Time.deltaTime;

        // After CollisionTimeout seconds the state ends, normally back to Idle.
        if (m_CollisionDownTimer < 0.0f)
        {
            // The previous state chooses the exit trigger; any state other than Dead leads to
            // Idle.
            var oldState = m_StateMachine.PreviousState;
            switch (oldState)
            {
                case TwiggyState.Dead:
                m_StateMachine.Trigger(Trigger.StartDead);
                break;
                default:
                    m_StateMachine.Trigger(Trigger.StartIdle);
                break;
            }
        }
    }

    void CollidedExit()
    {
        // Restores the tilt and fixed-step force handlers that CollidedEnter replaced.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Tilt, StandardTilt);
        m_FixedUpdateHandler.SetHandler((short)FixedUpdateHandlers.Boost, FixedUpdateBoostAndTiltForce);
    }

    void CollidedTilt()
    {
        // lerp to 0.5
        var time = m_CollisionDownTimer / CollisionTimeout;
        // Eases the filter toward 0.5 and mirrors it; CalculateFinalTilt below mirrors it again,
        // so the tilt drifts from its pre-collision value toward neutral.
        m_TiltCollFilter = Mathf.Lerp(m_TiltCollFilter, 0.5f, TiltCollidedMultiplier * Time.deltaTime);
        m_TiltAmount = 1.0f - m_TiltCollFilter;

        // get normal tilt
        if (time < 0.5f)
        {
            // In the second half of the timeout, player input is blended back in.
            StandardTiltFromAcc();
            // Weight on neutral falls with the remaining time: at time 0.25 the amount is 0.5 ×
            // 0.5 + 0.5 × input, at time 0 it is pure input.
            m_TiltAmount = (time * 2.0f) * 0.5f + ((1.0f - (time * 2.0f))) * m_TiltAmount;
        }

        CalculateFinalTilt();
    }

    #endregion

    #region BrokenEngine
    void BrokenEngineEnter()
    {
        TwiggyBrokenEngineEvent();
        // Entering the broken engine costs PropellerHitDamage energy and empties the boost meter,
        // which now tracks repair progress.
        BE_SessionDataLevel.EnergyMeter -= PropellerHitDamage;

        m_HandleStartBoost = BrokenEngineStartBoost;
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Boost, BrokenEngineBoost);
        // Starting at zero means repair needs the meter to climb back to DistanceMax through boost
        // presses.
        BE_SessionDataLevel.BoostMeter = 0;

        // Energy drains at the broken-engine rate until the state exits.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, BrokenEngineLifeDrain);

        BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.PropellerHit);
        BE_AudioManager.Instance.StopEngine();
        BE_AudioManager.Instance.StartAlarmBrokenEngine();

        m_TwiggyParticles.StartElectricity();
        m_TwiggyParticles.PlayLoseGears();
        BE_UIManager.Instance.StartBrokenEngine();
    }

    void BrokenEngineExecute()
    {
        // Random propeller speed each frame within plus or minus BoostPower.
        m_TwiggyAnimations.PropellerRotationBase = UnityEngine.Random.Range(-BoostPower, BoostPower);
        m_FinalBoostPower = BoostBrokenEngine;

        // repair (= draining bar)
        BE_SessionDataLevel.BoostMeter -= Time.deltaTime * RepairDrain;
        // Repair progress drains 25 points per second and is clamped to 0..100.
        BE_SessionDataLevel.BoostMeter = Mathf.Clamp(BE_SessionDataLevel.BoostMeter, 0.0f, DistanceMax);
    }

    void BrokenEngineExit()
    {
        TwiggyBrokenEngineExitEvent();
        m_HandleStartBoost = StandardStartBoost;
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Boost, StandardBoost);
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, StandardLifeDrain);

        m_TwiggyParticles.StopElectricity();
        BE_UIManager.Instance.StopBrokenEngine();
        BE_AudioManager.Instance.StopAlarmBrokenEngine();
        BE_AudioManager.Instance.StartEngine();
        BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Repair);
    }

    void BrokenEngineStartBoost()
    {
        // Each press adds 25 points; four presses in quick succession reach 100 before the drain
        // undoes them.
        BE_SessionDataLevel.BoostMeter += RepairIncrease;

        // Repair completes when the meter reaches the full scale and the state returns to Idle.
        if (BE_SessionDataLevel.BoostMeter >= DistanceMax)
        {
            m_StateMachine.Trigger(Trigger.StartIdle);
        }
    }

    void BrokenEngineBoost()
    {
    }

    void BrokenEngineLifeDrain()
    {
        BE_SessionDataLevel.EnergyMeter -= BrokenEngineEnergyDrain * Time.deltaTime;
    }
    #endregion

    #region DeadState
    // dead
    void DeadEnter()
    {
        BE_AudioManager.Instance.StopEngine();
        BE_AudioManager.Instance.StopLowLife();

        BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.DeadCrash);

        // A tutorial death reports failure and goes directly to Sleep, skipping the timer.
        if (TutorialDeath)
        {
            BE_TutorialManager.Instance.HandleMissionFailed();  
            m_StateMachine.Trigger(Trigger.StartSleep);
        }
        else
        {
            TwiggyDiedEvent();
            // Boost presses are ignored and the countdown begins.
            m_HandleStartBoost         = DeadStartBoost;
            m_DeadTime                 = DeadDuration;
        }
    }

    void DeadExecute()
    {
        // No lift while dead, so the body falls.
        m_FinalBoostPower           = 0.0f;
        m_DeadTime                 -= Time.deltaTime;
        if (m_DeadTime <= 0.0f)
        {
            m_DeadTime              = 0.0f;
            // After DeadDuration the death is recorded, the death screen shown and the flyer put
            // to sleep.
            DataController.Instance.GameData.BrokenEngineController.Died();
            BE_UIManager.Instance.StartDeathScreen();
            m_StateMachine.Trigger(Trigger.StartSleep);
        }
    }

    void DeadExit()
    {
    }

    void DeadStartBoost()
    {
    }
    #endregion

    #region Sleep
    void SleepEnter()
    {
        BE_AudioManager.Instance.StopLowLife();

        // stop damage update
        m_SlowUpdateHandler.SetHandler((short)SlowUpdateHandlers.CheckForWarning, () => {});
        // The warning slot is emptied so the warning cannot restart while asleep.
        BE_UIManager.Instance.StopEnergyWarning();

        // dont do anything on boost
        m_HandleStartBoost = () => {};
        // The body is made kinematic, so physics forces no longer move it while asleep.
        CS.rigidbody.isKinematic = true;

        // stop life drain
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, () => {});
        // Drain stops and the tilt is held at neutral each frame.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Tilt, () => {m_TiltAmount = 0.5f;});
    }

    void SleepExecute()
    {
    }

    void SleepExit()
    {
        // Restores every handler and delegate that SleepEnter replaced.
        m_SlowUpdateHandler.SetHandler((short)SlowUpdateHandlers.CheckForWarning, CheckForWarningBegin);
        m_HandleStartBoost = StandardStartBoost;
        CS.rigidbody.isKinematic = false;
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, StandardLifeDrain);
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Tilt, StandardTilt);
    }
    #endregion

    #region TutorialTilt
    void TutorialTiltEnter()
    {
        // The tutorial keeps idle lift, turns off drain and boost, and swaps in the tutorial tilt
        // and a sideways-only force.
        m_TwiggyAnimations.PropellerRotationBase = BoostIdle;
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, () => {});
        m_HandleStartBoost = () => {};
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Tilt, TiltTutorial);
        m_FixedUpdateHandler.SetHandler((short)FixedUpdateHandlers.Boost, TutorialTestBoostAndTiltForce);
    }

    void TutorialTiltExecute()
    {
        m_FinalBoostPower = BoostIdle;
    }

    void TutorialTiltExit()
    {
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, StandardLifeDrain);
        m_HandleStartBoost = StandardStartBoost;
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Tilt, StandardTilt);
        m_FixedUpdateHandler.SetHandler((short)FixedUpdateHandlers.Boost, FixedUpdateBoostAndTiltForce);
    }

    void TiltTutorial()
    {
        StandardTilt();

        // When only the left half is allowed and the last tilt was on the right, the tilt slides
        // back at 2 per second instead of snapping: from 0.9 with a 0.02 s frame it becomes 0.86.
        if (!IsTutorialTiltRight)
        {
            if (m_LastTilt > 0.5F)
            {
                m_TiltAmount = m_LastTilt - 2.0f * Time.deltaTime;
            }
            else
            {
                m_TiltAmount = Mathf.Clamp(m_TiltAmount, 0.0f, 0.5f);
            }
        }
        else
        {
            // Right-tilt mode allows only 0.5..1.
            m_TiltAmount = Mathf.Clamp(m_TiltAmount, 0.5f, 1.0f);
        }

        // Remembered for the next frame's slide-back check.
        m_LastTilt = m_TiltAmount;
    }

    public void StartTutorialTilt()
    {
        m_StateMachine.Trigger(Trigger.StartTutorialTilt);
    }

    void TutorialTestBoostAndTiltForce()
    {
        // calc tilt movement
        float horiFinal = ((m_TiltAmount - 0.5F) * 10);
        // Sideways force only, ten times the tilt offset: a tilt of 0.8 gives 3.
        Vector3 finalForce = new Vector3(horiFinal, 0, 0F);
        CS.rigidbody.AddForce(finalForce);
    }
    #endregion

    #region SpiderWeb
    public void StartSpiderweb(BE_SpiderWeb spiderweb)
    {
        // The web is stored before triggering because SpiderWebEnter and SpiderWebExecute use it.
        m_ActiveSpiderweb = spiderweb;
        m_StateMachine.Trigger(Trigger.StartSpiderWeb);
    }

    void SpiderWebEnter()
    {
        m_TwiggyAnimations.PropellerRotationBase = 0;
        m_HandleStartBoost = SpiderwebStartBoost;
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, SpiderwebLifeDrain);
        m_FinalBoostPower = 0;
        // Physics is switched off and the body is moved by lerp from here to the web centre.
        m_PositionBeforeKinematic = CS.transform.position;
        m_WebPositionLerpAmount = 0;
        CS.rigidbody.isKinematic = true;
        // The shake meter starts full; shaking empties it.
        m_WebShakeMeter = WebShakeTime;
        BE_UIManager.Instance.ShowSpiderwebInfo();
        BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.SpiderwebTrapped);
    }

    void SpiderWebExecute()
    {
        // force in center of web 
        m_IsShaking = AccelerationHelper.Instance.IsShaking;
        // Reaches the centre after WebToCenterDuration seconds and then stays there.
        m_WebPositionLerpAmount += Time.deltaTime / WebToCenterDuration;
        m_WebPositionLerpAmount = Mathf.Min(1.0f, m_WebPositionLerpAmount);
        CS.transform.position = Vector3.Lerp(m_PositionBeforeKinematic, m_ActiveSpiderweb.GetCSCenter(), m_WebPositionLerpAmount);

        // calculate shake back
        if (m_IsShaking == true)
        {
            // Shaking lowers the meter and not shaking refills it, clamped to 0..WebShakeTime, so
            // escape needs WebShakeTime seconds of shaking net of pauses.
            m_WebShakeMeter -= Time.deltaTime;
        }
        else
        {
            m_WebShakeMeter += Time.deltaTime;
        }

        m_WebShakeMeter = Mathf.Clamp(m_WebShakeMeter, 0.0f, WebShakeTime);

        // update animation
        var time = 1.0f - m_WebShakeMeter / WebShakeTime;
        // Animation progress is the emptied fraction: a meter of 0.25 out of 0.5 gives 0.5.
        m_ActiveSpiderweb.UpdateAnimation(time);

        // check for progress to exit the state
        if (m_WebShakeMeter <= 0)
        {
            m_StateMachine.Trigger(Trigger.StartIdle);
        }
    }

    void SpiderWebExit()
    {
        m_HandleStartBoost = StandardStartBoost;
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, StandardLifeDrain);
        CS.rigidbody.isKinematic = false;

        
        // Records that a web has been passed the first time one is left.
        if (!DataController.Instance.GameData.BrokenEngineController.PassedFirstSpiderweb)
        {
            DataController.Instance.GameData.BrokenEngineController.PassedFirstSpiderweb = true;
        } 

        BE_UIManager.Instance.HideSpiderwebInfo();
        // The web object is destroyed on exit whatever ended the state.
        m_ActiveSpiderweb.Destroy();
    }

    void SpiderwebLifeDrain()
    {
        BE_SessionDataLevel.EnergyMeter -= SpiderwebEnergyDrain * Time.deltaTime;
    }

    void SpiderwebStartBoost()
    {
        BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.BrokenBoost);
    }
    #endregion

    #region Shockgate
    public void StartShockGate()
    {
        m_StateMachine.Trigger(Trigger.StartShockGate);
    }

    public void StopShockGate()
    {
        m_StateMachine.Trigger(Trigger.StartIdle);
    }

    void ShockGateEnter()
    {
        BE_SessionDataLevel.ShockGateEnter();
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, ShockGateLifeDrain);
        
        m_FinalBoostPower = 0.0f;
        // The stored direction is opposite to the current horizontal velocity and later sets the
        // exit velocity.
        BE_ShockGate.DirectionSign = -1 * Mathf.Sign(CS.rigidbody.velocity.x);
        // The body is held still by making it kinematic.
        CS.rigidbody.isKinematic = true;

        // While in the gate the TiltLerp slot sets a random tilt between 0.35 and 0.65 every
        // frame.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.TiltLerp, () => {
            m_TiltAmount = UnityEngine.Random.Range(0.35f, 0.65f);
        });
    }

    void ShockGateExecute()
    {
    }

    void ShockGateExit()
    {
        BE_SessionDataLevel.ShockGateExit();
        CS.rigidbody.isKinematic = false;
        // Leaving the gate throws the body sideways at EjectSpeed in the stored direction.
        CS.rigidbody.velocity = new Vector3(BE_ShockGate.DirectionSign * BE_ShockGate.EjectSpeed, 0, 0);
        m_UpdateHandler.RemoveHandler((short)UpdateHandlers.TiltLerp);
        m_UpdateHandler.SetHandler((short)UpdateHandlers.LifeDrain, StandardLifeDrain);
    }

    void ShockGateLifeDrain()
    {
        BE_SessionDataLevel.EnergyMeter -= BE_ShockGate.LifeDrain * Time.deltaTime;
    }
    #endregion

    #region FreeFall
    void FreeFallEnter()
    {
        // No lift and no boost for FreeFallDuration seconds, then back to Idle.
        m_FreeFallTime              = FreeFallDuration;
        // The dead state's empty start-boost action is reused to ignore boost presses.
        m_HandleStartBoost          = DeadStartBoost;
        BE_AudioManager.Instance.StopEngine();
    }

    void FreeFallExecute()
    {
        m_FinalBoostPower           = 0.0f;
        m_FreeFallTime             -= Time.deltaTime;
        if (m_FreeFallTime <= 0.0f)
        {
            m_StateMachine.Trigger(Trigger.StartIdle);
        }
    }

    void FreeFallExit()
    {
        m_HandleStartBoost          = StandardStartBoost;
        BE_AudioManager.Instance.StartEngine();
    }
    #endregion

    #region Landing
    // idle
    void LandingEnter()
    {
        // Landing moves the body directly rather than through physics.
        CS.rigidbody.isKinematic = true;
        m_TwiggyAnimations.PropellerRotationBase = BoostIdle;
        m_FinalBoostPower           = BoostIdle;

        m_LandingLerpAmount         = 0;

        // which direction
        float newPos = MathHelper.AngleToPosition(BE_Landing.Instance.AnimationStartAngle, BE_World.Instance.Circumference);
        // Current x and the landing start position, each compared with the target shifted by plus
        // or minus one circumference.
        float clampedPos = CS.position.x;

        // calculate dir
        var diff0 =  Mathf.Abs(clampedPos - newPos);
        // diff1 is the distance to newPos plus one circumference, diff2 to newPos minus one.
        var diff1 =  Mathf.Abs(clampedPos - newPos - BE_World.Instance.Circumference);
        var diff2 =  Mathf.Abs(clampedPos - newPos + BE_World.Instance.Circumference);
        // goal stays newPos unless one of the shifted distances is the strict smallest.
        var goal = newPos;

        // this is important for the target thing - because only on bounds this gets overridden
        if (diff1 < diff0 && diff1 < diff2)
        {
            goal = newPos - BE_World.Instance.Circumference;
        }

        if (diff2 < diff0 && diff2 < diff1)
        {
            goal = newPos + BE_World.Instance.Circumference;
        }

        // The flight direction follows the side the chosen goal lies on; the target point itself
        // keeps the unshifted x.
        m_LandingDirection  = clampedPos < goal ? 1 : -1;
        m_LandingStartPos    = new Vector3(newPos, BE_Landing.Instance.Mover.position.y, 0);
        
        // do stuff
        m_HandleLandingExecute      = OnRotatingToLandingBase;
        // The tilt is now driven by the landing blend and the normal angle calculation is removed
        // so it cannot override it.
        m_UpdateHandler.SetHandler((short)UpdateHandlers.Tilt       , ToLandingTilt);
        m_UpdateHandler.RemoveHandler((short)UpdateHandlers.TiltAngle);
        m_HandleStartBoost          = () => {};
        m_UpdateHandler.RemoveHandler((short)UpdateHandlers.LifeDrain);
        // All slow handlers are cleared, so no death check, warning or session height runs during
        // landing.
        m_SlowUpdateHandler.ClearHandlers();
        m_TwiggyParticles.StopElectricity();
        m_TwiggyParticles.StopSmoke();
        m_TwiggyParticles.StopDust();
        SetLandingTiltTarget(m_LandingDirection * TiltMaxAngle);

        BE_UIManager.Instance.FadeOutControls();

        // stop ui
        BE_UIManager.Instance.StopEnergyWarning();

        // audio
        BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Goal);
        // audio
        BE_AudioManager.Instance.StopMusic();
        BE_AudioManager.Instance.StopLowLife();
        // Victory music starts after VictorySongDelay seconds on its own coroutine.
        StartCoroutine(WaitAndPlayVictoryMusic(VictorySongDelay));

        BE_Landing.Instance.PlayFinished();
        BE_Landing.Instance.HideGoal();
    }

    void LandingExecute()
    {
        m_HandleLandingExecute();
    }

    void LandingExit()
    {
    }

    void OnRotatingToLandingBase()
    {
        // First phase: fly toward the target at LandingSpeed while descending.
        CS.Translate(Time.deltaTime * LandingSpeed.x * m_LandingDirection, Time.deltaTime * LandingSpeed.y, 0, Space.World);

        // check for lerp x
        var clampedPos = CS.position.x;
        // Once within LandingLerpDistance of the target x, the remaining x distance is lerped and
        // the tilt blends back to level.
        var diff = Mathf.Abs(clampedPos - m_LandingStartPos.x);
        if (diff < LandingLerpDistance)
        {
            // go on with next lerp state
            m_LandingLerpOrigin          = CS.position.x;
            m_LandingLerpAmount       = 0;
            m_HandleLandingExecute    = OnRotatingToLandingLerpX;
            // The tilt blend restarts from the current angle toward zero.
            SetLandingTiltTarget(0);
        }
    }

    void OnRotatingToLandingLerpX()
    {
        // Second phase: over LandingLerpDuration the x lerps to the target while the descent
        // continues.
        m_LandingLerpAmount += Time.deltaTime / LandingLerpDuration;
        m_LandingLerpAmount = Mathf.Clamp01(m_LandingLerpAmount);

        CS.Translate(0, Time.deltaTime * LandingSpeed.y, 0, Space.World);
        float newPos = Mathf.Lerp(m_LandingLerpOrigin, m_LandingStartPos.x, m_LandingLerpAmount);
        CS.position = new Vector3(newPos, CS.position.y, CS.position.z);

        
        // check for lerp y
        var clampedPos = CS.position.y;
        // Once within LandingLerpDistance of the target height, the final phase starts from the
        // current y.
        var diff = Mathf.Abs(clampedPos - m_LandingStartPos.y);
        if (diff < LandingLerpDistance)
        {
            // go on with next lerp state
            m_LandingLerpOrigin          = CS.position.y;
            m_LandingLerpAmount       = 0;
            m_HandleLandingExecute    = OnRotatingToLandingLerpY;

            // animation
            m_TwiggyAnimations.PlayLanding();
            BE_MainCamera.Instance.StartLandingAnimation();
        }
    }

    void OnRotatingToLandingLerpY()
    {
        m_LandingLerpAmount += Time.deltaTime / LandingLerpDuration;
        m_LandingLerpAmount = Mathf.Clamp01(m_LandingLerpAmount);

        // The curve decides how far from the target toward the phase-start height the body is.
        float newPos = Mathf.Lerp(m_LandingStartPos.y, m_LandingLerpOrigin, LandingToStartCurve.Evaluate(m_LandingLerpAmount));
        CS.position = new Vector3(m_LandingStartPos.x, newPos, CS.position.z);
        
        // ok, now show score
        if (m_LandingLerpAmount >= 1.0f)
        {
            // When the lerp ends the body is placed exactly at the landing start position.
            CS.position = m_LandingStartPos;

            // go on with next lerp state
            m_HandleLandingExecute    = OnRotateToLandingWaitForScoreDisplay;
            // Tilt updates stop, leaving the last landing angle.
            m_UpdateHandler.RemoveHandler((short)UpdateHandlers.Tilt);
            m_LandingLerpAmount       = 0;
        }
    }

    void OnRotateToLandingWaitForScoreDisplay()
    {
        // Waits WaitForVictoryDuration seconds, then finishes the level, shows victory and
        // installs an empty phase so this runs once.
        m_LandingLerpAmount += Time.deltaTime / WaitForVictoryDuration;
        if (m_LandingLerpAmount >= 1.0f)
        {
            BE_SessionDataLevel.LevelFinished();
            BE_UIManager.Instance.StartVictoryScreen();
            m_HandleLandingExecute    = () => {};
        }
    }

    void ToLandingTilt()
    {
        // update lerp
        m_LandingTiltLerp = m_LandingTiltLerp + Time.deltaTime / LandingTiltDuration;
        m_LandingTiltLerp = Mathf.Clamp01(m_LandingTiltLerp);

        // Blends from the stored previous angle to the target by the 0..1 progress.
        m_TiltAngle     = Mathfx.Berp(m_LandingTiltPrev, m_LandingTiltTarget, m_LandingTiltLerp);
        // Inverse of StandardTiltAngle: 45 degrees gives 1, 0 gives 0.5, -45 gives 0.
        m_TiltAmount    = (m_TiltAngle + TiltMaxAngle) / (2 * TiltMaxAngle);
    }

    void SetLandingTiltTarget(float target)
    {
        m_LandingTiltTarget = target;
        // The blend starts from the current angle, so a new target never jumps.
        m_LandingTiltPrev   = m_TiltAngle;
        m_LandingTiltLerp   = 0;
    }

    IEnumerator WaitAndPlayVictoryMusic(float delay)
    {
        yield return new WaitForSeconds(delay);
        BE_AudioManager.Instance.StartMusicVictory();
    }
    #endregion

    #endregion

    #region Helpers
    /// <summary>
    /// Keys of the fixed table; Impulse is only occupied for one step after a collision.
    /// </summary>
    enum FixedUpdateHandlers : short
    {
        Impulse = 0,
        Boost,
        Rigidbody
    }

    /// <summary>
    /// Keys of the per-frame table; several states replace Tilt, LifeDrain and Boost, and TiltLerp
    /// is shared by invert zones and the shock gate.
    /// </summary>
    enum UpdateHandlers : short
    {
        KeyboardInput = 0,
        Tilt,
        TiltLerp,
        TiltAngle,
        LifeDrain,
        StateUpdate,
        Boost,
        Angle,
        SetSessionData,
        Visual
    }
    /// <summary>
    /// Triggers accepted by the state machine; a trigger has an effect only from the source states
    /// registered for it in Start.
    /// </summary>
    public enum Trigger
    {
        StartBoost = 0,
        StoppedBoost,
        StartIdle,
        StartCollided,
        StartBrokenEngine,
        StartDead,
        StartFreeFall,
        StartSpiderWeb,
        StartShockGate,
        StartLanding,
        StartSleep,
        StartTutorialTilt
    }

    /// <summary>
    /// States registered in Start, each with its own entry, update and exit actions.
    /// </summary>
    public enum TwiggyState
    {
        Idle = 0,
        Boosting,
        Collided,
        BrokenEngine,
        Dead,
        FreeFall,
        SpiderWeb,
        ShockGate,
        Landing,
        Sleep,
        TutorialTilt
    }
    #endregion
    #endregion
}
