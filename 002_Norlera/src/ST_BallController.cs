/*
 * Moves a physics ball and tracks its state with a seven-state machine. Each physics step,
 * ST_TiltForce's AddForceEvent calls UpdateStateAndForce. That method sphere-casts downward and
 * keeps the flattest surface it hits. From that surface's angle it picks Grounded, OnASlope or
 * InTheAir and scales the tilt force before adding it to the rigidbody. Kill, Respawn, jumps,
 * Freeze, Crush and UnCrush route their transitions through SwitchStateWithCheck, and only Reset
 * switches directly. The enter and exit handlers turn physics and the tilt subscription off and
 * on, and while the ball is glued to a transform, m_UpdateHandler makes it follow that transform
 * each frame.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ST_BallController : MonoBehaviour
{
    /// <summary>
    /// Grounded, OnASlope and InTheAir are chosen each physics step from the floor angle. Frozen,
    /// Crushed, Dying and Dead make the rigidbody kinematic and stop the tilt force.
    /// </summary>
    public enum State { Grounded, InTheAir, OnASlope, Frozen, Crushed, Dying, Dead }
    /// <summary>
    /// Clip in the child Animation. Crush plays it forward, UnCrush plays it backward from its end,
    /// and Reset plays it at speed 0.
    /// </summary>
    private const string CrushAnimationName = "Take 001";

    #region Inspector Fields
    public bool CanBeCrushed = true;
    public float TiltForceAirMult = 0.1f;
    /// <summary>
    /// Angle thresholds in degrees from world up. Below MaxFloorAngle is Grounded, below
    /// MaxSlopeJumpAngle is OnASlope, and anything steeper counts as InTheAir. MaxSlopeForceAngle
    /// is where uphill force has faded down to TiltForceAirMult.
    /// </summary>
    public float MaxFloorAngle = 5f;
    public float MaxSlopeForceAngle = 25f;
    public float MaxSlopeJumpAngle = 80f;
    /// <summary>
    /// Offset added to the ball position to get the origin of the downward sphere cast.
    /// </summary>
    [Compact] public Vector3 SphereCastCorrection = new Vector3(0f, 0.05f, 0f);
    /// <summary>
    /// SphereCastDepth is passed as the cast sphere's radius, and SphereCastRadius as the cast
    /// distance.
    /// </summary>
    public float SphereCastDepth = 0.45f;
    public float SphereCastRadius = 1f;
    /// <summary>
    /// Seconds after a jump during which the sphere cast cannot re-ground the ball and the ball
    /// cannot jump or jump-break again.
    /// </summary>
    public float JumpTimeout = 0.2f;
    public float CrushHeightOffset = 0.7f;
    /// <summary>
    /// Threshold on the upward part of the collision's relative velocity that counts as a hard
    /// landing.
    /// </summary>
    public float StompLimit = 250f;
    #endregion

    #region Public
    public event Action BallAliveEvent = delegate { };
    public event Action BallDyingStartEvent = delegate { };
    public event Action ResetEvent = delegate { };
    public event Action BallLandedEvent = delegate { };
    public event Action BallInTheAirEvent = delegate { };
    public event Action CrushEvent = delegate { };
    public event Action CrushCompleteEvent = delegate { };
    public event Action UnCrushEvent = delegate { };
    public event Action UnCrushCompleteEvent = delegate { };
    public event Action HardLandEvent = delegate { };
    public event Action BallDeadEvent = delegate { };
    public const float DyingDuration = 1.6f;
    /// <summary>
    /// Scales tilt force only while Grounded or OnASlope. Reset sets it back to 1.
    /// </summary>
    [HideInInspector] public float BaseForceMultiplier = 1f;
    /// <summary>
    /// Helper transforms created in Awake. Freeze parents ScaleGlue to the target and FrozenFollow
    /// to ScaleGlue, and FrozenUpdate copies FrozenFollow's pose onto the ball.
    /// </summary>
    public Transform ScaleGlue { get; set; }
    public Transform FrozenFollow { get; set; }
    /// <summary>
    /// Collider of the flattest surface found by the latest sphere cast, or null when nothing was
    /// hit. Crush needs it to be set.
    /// </summary>
    public Transform CurrentFloor { get; private set; }
    public Vector3 LastCollisionNormal { get { return m_CollisionNormal; } }
    /// <summary>
    /// Offset along FrozenFollow.up that FrozenUpdate applies. The crush tweens animate it by
    /// property name.
    /// </summary>
    public float FrozenFollowHeight { get; set; }
    public Vector3 RespawnPos { get { return m_RespawnPos; } set { m_RespawnPos = value; } }
    public State CurrentState { get { return m_StateMachine.CurrentState; } }
    public VisibleEventSender VisibleSender;
    public ST_BallPush BallPush;
    public UILabel DEBUG_LblState;

    #endregion
    #region Private
    private SimpleStateMachine<State> m_StateMachine;
    private Vector3 m_CollisionNormal;
    private int m_LayerMask;
    /// <summary>
    /// Width of the angle band over which uphill force fades: 25 - 5 = 20 degrees with the
    /// defaults.
    /// </summary>
    private float m_DeltaSlopeFloor;
    /// <summary>
    /// Set by JumpTimeoutCR for JumpTimeout seconds after each jump.
    /// </summary>
    private bool m_JumpTimeoutActive;
    private Vector3 m_RespawnPos;
    private float m_RespawnWaitTime;
    // crushing
    private Animation m_CrushAnimation;
    private float m_CrushAnimDuration;
    private float m_OriginalColliderRadius;
    /// <summary>
    /// True from Crush until the crush tween completes, and during UnCrush. It stops either one
    /// from restarting.
    /// </summary>
    private bool m_IsCrushAnimating;
    // visuals
    private Renderer m_Renderer;
    private Color m_OriginalColor;
    // audio
    private AudioSource m_ASRoll;

    /// <summary>
    /// Per-frame callback run from Update. FrozenUpdate is added while the ball is glued to a
    /// target and removed in ExitFrozen.
    /// </summary>
    private Action m_UpdateHandler = delegate { };
    /// <summary>
    /// A jump requested while a jump was not allowed. TouchSurfaceHandler runs it on the next
    /// landing.
    /// </summary>
    private bool m_JumpPlanned;
    private float m_JumpPlannedForce;
    #endregion

    void Awake()
    {
        m_ASRoll = GetComponent<AudioSource>();
        m_Renderer = VisibleSender != null ? VisibleSender.renderer : renderer;
        m_OriginalColor = m_Renderer.material.color;
        FrozenFollow = new GameObject("FrozenFollow_"+transform.parent.name).transform;
        ScaleGlue = new GameObject("ScaleGlue_"+transform.parent.name).transform;
        // Mask covering every layer except layer 10, used by the floor sphere cast and the crush
        // rays.
        m_LayerMask = 1 << 10;
        m_LayerMask = ~m_LayerMask;
        // Longer than DyingDuration (1.6 s), so by the time Respawn's wait ends, WaitAndDieCR has
        // already moved the ball to Dead.
        m_RespawnWaitTime = 1.8000001f;
        m_DeltaSlopeFloor = MaxSlopeForceAngle - MaxFloorAngle;
        // The collider must be a SphereCollider. Its radius is saved so ExitCrushed can restore it
        // after EnterCrushed shrinks it to 0.1.
        m_OriginalColliderRadius = (collider as SphereCollider).radius;
        if (CanBeCrushed)
        {
            // A crushable ball needs a child Animation holding the crush clip. The clip's length
            // sets how long the crush and uncrush tweens take.
            m_CrushAnimation = GetComponentInChildren<Animation>();
            m_CrushAnimDuration = m_CrushAnimation[CrushAnimationName].length;
            BallPush.enabled = false;
        }

        // Tilt force drives all movement and floor detection. The Frozen, Dying and Dead enter
        // handlers unsubscribe, and ExitFrozen and ExitDead subscribe again.
        ST_TiltForce.Instance.AddForceEvent += ApplyTiltForceHandler;
        m_StateMachine = new SimpleStateMachine<State>();
        m_StateMachine.AddState(State.Grounded, new SimpleState(EnterGrounded, ExitGrounded));
        m_StateMachine.AddState(State.InTheAir, new SimpleState(EnterInTheAir, ExitInTheAir));
        m_StateMachine.AddState(State.OnASlope, new SimpleState(EnterOnASlope, ExitOnASlope));
        m_StateMachine.AddState(State.Frozen, new SimpleState(EnterFrozen, ExitFrozen));
        m_StateMachine.AddState(State.Crushed, new SimpleState(EnterCrushed, ExitCrushed));
        m_StateMachine.AddState(State.Dying, new SimpleState(EnterDying, ExitDying));
        m_StateMachine.AddState(State.Dead, new SimpleState(EnterDead, ExitDead));
    }
    void Start()
    {
        // The ball starts Dead. SwitchStateWithCheck never leaves Dead, so the ball only comes
        // alive through Respawn, whose Reset switches state directly.
        m_StateMachine.Initialize(State.Dead);

        ST_AudioManager.Instance.RegisterLoopingSound(m_ASRoll);
    }
    void Update()
    {
        if (DEBUG_LblState != null)
        {
            if( m_StateMachine.CurrentState == State.InTheAir )
            { 
                DEBUG_LblState.color = Color.blue;
            }
            else
            {
                DEBUG_LblState.color = Color.white;
            }
            DEBUG_LblState.text = m_StateMachine.CurrentState.ToString();
            
        }
        // Does nothing unless FrozenUpdate is attached.
        m_UpdateHandler.Invoke();
    }
    // ------------------------------ Public methods
    /// <summary>
    /// Kills the ball.
    /// </summary>
    public void Kill(bool skipDyingSequence = false)
    {
        // Ignored once the ball is Dying or Dead. skipDyingSequence goes straight to Dead and
        // skips the dying effects and delay.
        if (m_StateMachine.CurrentState != State.Dead && m_StateMachine.CurrentState != State.Dying)
        {
            if (skipDyingSequence)
                SwitchStateWithCheck(State.Dead);
            else
                SwitchStateWithCheck(State.Dying);
        }
    }
    /// <summary>
    /// Respawns the ball.
    /// </summary>
    public void Respawn(Vector3 position)
    {
        // Stored first because ExitDead moves the ball to m_RespawnPos.
        m_RespawnPos = position;
        if (CurrentState == State.Dead)
            ExecuteSpawn();
        else
        {
            // From any live state this starts the dying sequence, and the spawn follows after
            // m_RespawnWaitTime.
            SwitchStateWithCheck(State.Dying);
            StartCoroutine(WaitAndRespawnCR());
        }
    }
    public void Respawn()
    {
        // Respawns at the last stored position.
        Respawn(m_RespawnPos);
    }
    private IEnumerator WaitAndRespawnCR()
    {
        yield return new WaitForSeconds(m_RespawnWaitTime);
        ExecuteSpawn();
    }
    private void ExecuteSpawn()
    {
        Reset();
    }
    public void Reset()
    {
        m_IsCrushAnimating = false;

        // Switches without SwitchStateWithCheck so it can leave Dead. Coming from Dead, ExitDead
        // turns physics back on and places the ball.
        m_StateMachine.SwitchState(State.InTheAir);

        BaseForceMultiplier = 1f;
        // Velocities are cleared so no motion carries over into the new life.
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        if (CanBeCrushed)
        {
            BallPush.enabled = false;
            // Speed 0 keeps the crush clip from advancing. BallPush stays disabled until an
            // UnCrush.
            m_CrushAnimation[CrushAnimationName].speed = 0f;
            m_CrushAnimation.Play(CrushAnimationName);
        }
        ResetEvent();
    }
    /// <summary>
    /// Starts jump.
    /// </summary>
    public bool TryStartJump(float jumpForce)
    {
        if (CanJump())
        {
            // Switching first matters when Frozen, because ExitFrozen makes the rigidbody
            // non-kinematic so the impulse below takes effect.
            SwitchStateWithCheck(State.InTheAir);
            // Vertical speed is dropped so the impulse alone sets how fast the ball rises.
            rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0f, rigidbody.velocity.z);
            // The direction lies 60% of the way from the floor normal to world up. On flat ground
            // it points straight up; on a slope it leans away from the surface.
            Vector3 normalDir = Vector3.Lerp(m_CollisionNormal, Vector3.up, 0.6f).normalized;
            rigidbody.AddForce(normalDir * jumpForce, ForceMode.Impulse);
            // Keeps the next sphere casts from re-grounding the ball while it is still touching
            // the floor.
            StartCoroutine(JumpTimeoutCR());
            ST_AudioManager.Instance.PlayJumpSound();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Starts the jump if possible at the moment or tries to<br/>
    /// plan jump which will be executed at touchdown event.
    /// </summary>
    public void PlanJump(float jumpForce)
    {
        if (!TryStartJump(jumpForce))
        {
            // Only one planned jump is kept, and a later call replaces its force.
            m_JumpPlanned = true;
            m_JumpPlannedForce = jumpForce;
        }
    }
    private bool CanJump()
    {
        // Frozen counts as a state the ball can jump from; Crushed does not.
        return (m_StateMachine.CurrentState == State.OnASlope || m_StateMachine.CurrentState == State.Grounded || m_StateMachine.CurrentState == State.Frozen) && !m_JumpTimeoutActive;
    }
    /// <summary>
    /// Tries the jump break.
    /// </summary>
    public bool TryJumpBreak(float jumpBreakForce)
    {
        if (m_StateMachine.CurrentState == State.InTheAir && !m_JumpTimeoutActive)
        {
            // Halves the current speed, stops the spin and pushes straight down. Only allowed
            // while airborne and after the jump timeout.
            rigidbody.velocity *= 0.5f;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.AddForce(Vector3.down * jumpBreakForce, ForceMode.Impulse);
            ST_AudioManager.Instance.JumpBreak.AS.Play();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Freezes ball to the floor.
    /// </summary>
    /// <param name="freezeTarget">Freeze target.</param>
    public void Freeze(Transform freezeTarget, State targetState)
    {
        // Checked before anything changes, because switching out of Frozen runs ExitFrozen, which
        // resets the helper transforms.
        bool leavingFrozen = m_StateMachine.CurrentState == State.Frozen && targetState != State.Frozen;
        if (leavingFrozen)
            SwitchStateWithCheck(targetState);
        if (freezeTarget != null)
        {
            ScaleGlue.parent = freezeTarget;
            ScaleGlue.position = transform.position;
            FrozenFollow.parent = ScaleGlue;
            // LookAt points forward along the floor normal, and the 90 degree pitch turns local up
            // onto that normal. FrozenFollowHeight therefore moves the ball along the surface
            // normal, and the random spin only varies the rotation around it.
            FrozenFollow.LookAt(FrozenFollow.position + m_CollisionNormal);
            FrozenFollow.Rotate(new Vector3(90, 0f, 0f));
            FrozenFollow.Rotate(m_CollisionNormal, UnityEngine.Random.Range(0f, 360f));
            FrozenFollow.position = transform.position;
        }
        else
        {
            // With no target the ball stays kinematic where it is, because the enter handler adds
            // FrozenUpdate only when ScaleGlue has a parent.
            ScaleGlue.parent = null;
            FrozenFollow.parent = null;
        }
        // The Frozen and Crushed enter handlers read ScaleGlue.parent, so the parenting above must
        // happen before this switch. Leaving Frozen clears that parenting, so in that case the
        // switch has already run and the follow update is added here.
        if (leavingFrozen)
        {
            if (ScaleGlue.parent != null)
                m_UpdateHandler += FrozenUpdate;
        }
        else
            SwitchStateWithCheck(targetState);
    }
    /// <summary>
    /// Unfreeze ball.
    /// </summary>
    public void UnFreeze()
    {
        // Going to InTheAir runs the Frozen or Crushed exit handler, which turns physics and tilt
        // force back on.
        SwitchStateWithCheck(State.InTheAir);
    }
    private IEnumerator JumpTimeoutCR()
    {
        m_JumpTimeoutActive = true;
        yield return new WaitForSeconds(JumpTimeout);
        m_JumpTimeoutActive = false;
    }
    void OnCollisionEnter(Collision col)
    {
        if (CurrentState == State.Grounded || CurrentState == State.OnASlope)
        {
            // Uses the normal from the latest sphere cast, not the contact normal. Fires only if
            // the ball was already on a surface when the collision came in.
            float angle = Vector3.Angle(Vector3.up, m_CollisionNormal);
            // Hard landing: upward relative speed above StompLimit (250 by default) on a surface
            // flatter than MaxSlopeForceAngle.
            if (col.relativeVelocity.y > StompLimit && Mathf.Abs(angle) < MaxSlopeForceAngle)
            {
                ParticleSystem particle = ST_PoolManager.Instance.FetchParticleSystem(ST_PoolManager.ST_PoolTypeParticles.BallStomp).GetComponent<ParticleSystem>();
                particle.transform.position = this.transform.position;
                particle.Play();
                ST_AudioManager.Instance.LandBig.AS.Play();
                HardLandEvent();
            }
        }
    }

    // Call this method to prevent 'residual' event handlers to stay in memory
    public void ClearEvents()
    {
        // Setting each event to null drops every subscriber. Assigning empty delegates again keeps
        // the unguarded event calls in this class from throwing.
        BallAliveEvent = null;
        BallDyingStartEvent = null;
        ResetEvent = null;
        BallLandedEvent = null;
        BallInTheAirEvent = null;
        CrushEvent = null;
        CrushCompleteEvent = null;
        UnCrushEvent = null;
        UnCrushCompleteEvent = null;
        HardLandEvent = null;
        BallDeadEvent = null;
        BallAliveEvent = delegate { };
        BallDyingStartEvent = delegate { };
        ResetEvent = delegate { };
        BallLandedEvent = delegate { };
        BallInTheAirEvent = delegate { };
        CrushEvent = delegate { };
        CrushCompleteEvent = delegate { };
        UnCrushEvent = delegate { };
        UnCrushCompleteEvent = delegate { };
        HardLandEvent = delegate { };
        BallDeadEvent = delegate { };
    }
    private void ApplyTiltForceHandler(Vector3 inputForce)
    {
        UpdateStateAndForce(ref inputForce);
    }
    private void UpdateStateAndForce(ref Vector3 inputForce)
    {
        // Cleared first so it stays null when the cast hits nothing.
        CurrentFloor = null;
        RaycastHit[] hitInfoArr = Physics.SphereCastAll(transform.position + SphereCastCorrection, SphereCastDepth, -Vector3.up, SphereCastRadius, m_LayerMask);
        int hitInfoArrLength = hitInfoArr.Length;
        if (hitInfoArrLength > 0)
        {
            float lowestAngle = 360f;
            // Keeps the hit whose normal is closest to world up. If two angles are equal, the
            // earlier hit wins.
            for (int i = 0; i < hitInfoArrLength; i++)
            {
                float normalAngle = Vector3.Angle(hitInfoArr[i].normal, Vector3.up);
                if (normalAngle < lowestAngle)
                {
                    lowestAngle = normalAngle;
                    m_CollisionNormal = hitInfoArr[i].normal;
                    CurrentFloor = hitInfoArr[i].collider.transform;
                }
            }
            if (lowestAngle < MaxFloorAngle)
            {
                // During the jump timeout a floor hit leaves the state as it is, so a fresh jump
                // stays InTheAir.
                if (!m_JumpTimeoutActive)
                    SwitchStateWithCheck(State.Grounded);
            }
            else if (lowestAngle < MaxSlopeJumpAngle)
            {
                // Example with the defaults (floor 5, force 25, air 0.1): a 15 degree slope gives
                // lerpVal 0.5 and maxUphillForce 0.55. Mathf.Lerp clamps, so every slope past 25
                // degrees up to MaxSlopeJumpAngle gets 0.1.
                float lerpVal = (lowestAngle - MaxFloorAngle) / m_DeltaSlopeFloor;
                float maxUphillForce = Mathf.Lerp(1f, TiltForceAirMult, lerpVal);
                UpdateForceOnASlope(maxUphillForce, ref inputForce);
                if (!m_JumpTimeoutActive)
                    SwitchStateWithCheck(State.OnASlope);
            }
            else
            {
                // Too steep to stand on, so it is handled like free flight.
                UpdateForceInTheAir(ref inputForce);
                SwitchStateWithCheck(State.InTheAir);
            }
        }
        else
        {
            UpdateForceInTheAir(ref inputForce);
            SwitchStateWithCheck(State.InTheAir);
        }

        if (m_StateMachine.CurrentState == State.Grounded || m_StateMachine.CurrentState == State.OnASlope)
        {
            // BaseForceMultiplier applies only on surfaces, on top of any slope scaling above.
            inputForce = inputForce * BaseForceMultiplier;

            // Angular speed of 7.5 rad/s or more gives 1, so volume 0.8 and pitch 0.8. At 3.75
            // rad/s, volume is 0.3 and pitch 0.55. At or below 1.5 rad/s the computed volume is
            // zero or negative.
            float movementMagnitude = Mathf.Clamp01(rigidbody.angularVelocity.magnitude / 7.5f);
            m_ASRoll.volume = movementMagnitude - 0.2f;
            m_ASRoll.pitch = 0.3f + movementMagnitude / 2f;
        }

        rigidbody.AddForce(inputForce, ForceMode.Force);
    }
    private void UpdateForceOnASlope(float maxUphillForce, ref Vector3 inputForce)
    {
        // Horizontal part of the floor normal, which points downhill. It is nonzero whenever
        // MaxFloorAngle is above 0, since this runs only for steeper angles.
        Vector3 slopeForward = new Vector3(m_CollisionNormal.x, 0f, m_CollisionNormal.z).normalized;
        float inputForcePlaneAng = Vector3.Angle(slopeForward, inputForce);
        // An angle over 90 degrees means the input has an uphill part. Only that part is scaled by
        // maxUphillForce; the sideways part across the slope is kept, and downhill input passes
        // through unchanged.
        if (Mathf.Abs(inputForcePlaneAng) > 90f)
        {
            Vector3 slopeRight = (Quaternion.Euler(0f, 90f, 0f) * slopeForward).normalized;
            Vector3 rightInputForce = Vector3.Project(inputForce, slopeRight);
            Vector3 forwardInputForce = Vector3.Project(inputForce, slopeForward);
            forwardInputForce = forwardInputForce * maxUphillForce;
            inputForce = rightInputForce + forwardInputForce;
        }
    }
    private void UpdateForceInTheAir(ref Vector3 inputForce)
    {
        inputForce = inputForce * TiltForceAirMult;
    }
    private void SwitchStateWithCheck(State newState)
    {
        // A request for the current state does nothing. Dying may only go to Dead, and Dead cannot
        // be left here; only Reset leaves it.
        if (m_StateMachine.CurrentState != newState)
        {
            if (m_StateMachine.CurrentState == State.Dying && newState != State.Dead)
                return;
            if (m_StateMachine.CurrentState == State.Dead)
                return;
            m_StateMachine.SwitchState(newState);
        }
    }
    private void TouchSurfaceHandler()
    {
        // Only a landing from the air counts, so moving between Grounded and OnASlope does not
        // replay the landing sound or use up a planned jump.
        if (m_StateMachine.PreviousState == State.InTheAir)
        {
            BallLandedEvent();
            ST_AudioManager.Instance.PlayLandSound();
            m_ASRoll.Play();
            if (m_JumpPlanned)
            {
                // The plan is cleared before trying, so it gets exactly one attempt even if
                // TryStartJump refuses it.
                m_JumpPlanned = false;
                TryStartJump(m_JumpPlannedForce);
            }
        }
    }
    private void LeaveSurfaceHandler()
    {
        // Stops the rolling loop unless the current state is a surface state.
        if (m_StateMachine.CurrentState != State.Grounded && m_StateMachine.CurrentState != State.OnASlope)
            m_ASRoll.Stop();
    }
    #region State switch events
    private void EnterGrounded()
    {
        TouchSurfaceHandler();
    }
    private void ExitGrounded()
    {
        LeaveSurfaceHandler();
    }
    private void EnterInTheAir()
    {
        BallInTheAirEvent();
    }
    private void ExitInTheAir()
    {
    }
    private void EnterOnASlope()
    {
        TouchSurfaceHandler();
    }
    private void ExitOnASlope()
    {
        LeaveSurfaceHandler();
    }
    private void EnterFrozen()
    {
        // Takes the ball out of physics: no tilt force and a kinematic body.
        ST_TiltForce.Instance.AddForceEvent -= ApplyTiltForceHandler;
        rigidbody.isKinematic = true;
        if (ScaleGlue.parent != null)
            m_UpdateHandler += FrozenUpdate;
    }
    private void ExitFrozen()
    {
        // Undoes Freeze's parenting and resets both helpers and the height offset, so the next
        // freeze starts from a clean setup.
        ScaleGlue.parent = null;
        FrozenFollow.parent = null;
        FrozenFollowHeight = 0f;
        ScaleGlue.localScale = Vector3.one;
        FrozenFollow.localScale = Vector3.one;
        ScaleGlue.localPosition = Vector3.zero;
        FrozenFollow.localPosition = Vector3.zero;
        rigidbody.isKinematic = false;
        ST_TiltForce.Instance.AddForceEvent += ApplyTiltForceHandler;
        m_UpdateHandler -= FrozenUpdate;
    }
    private void FrozenUpdate()
    {
        // Runs each frame while glued, so the ball follows ScaleGlue as the target moves, lifted
        // FrozenFollowHeight along the surface normal.
        FrozenFollow.position = ScaleGlue.position + FrozenFollow.up * FrozenFollowHeight;
        transform.position = FrozenFollow.position;
        transform.rotation = FrozenFollow.rotation;
    }
    private void EnterCrushed()
    {
        ST_AudioManager.Instance.PlayCrushSound();
        // Crushed reuses the Frozen setup, then shrinks the collider to 0.1 while the clip plays.
        EnterFrozen();
        (collider as SphereCollider).radius = 0.1f;
        m_CrushAnimation[CrushAnimationName].speed = 1f;
        m_CrushAnimation.Play(CrushAnimationName);
        // Tweens FrozenFollowHeight by property name to -CrushHeightOffset (-0.7 by default) over
        // the clip's length. The callback clears the m_IsCrushAnimating flag that Crush set.
        Go.to(this, m_CrushAnimDuration, new GoTweenConfig().floatProp("FrozenFollowHeight", -1f * CrushHeightOffset).onComplete(CrushAnimationComplete));
        CrushEvent();
    }
    private void ExitCrushed()
    {
        ExitFrozen();
        (collider as SphereCollider).radius = m_OriginalColliderRadius;
    }
    public void Crush()
    {
        // Needs a floor from the latest sphere cast and no crush tween already running.
        if (m_IsCrushAnimating || CurrentFloor == null)
            return;
        float rayDist = 1.8f;
        Quaternion floorQuaternion = Quaternion.AngleAxis(45f, m_CollisionNormal);
        // Builds eight directions around the floor normal, using each direction and its negative.
        // On flat ground dir1 is (1,0,0) and dir2 is (0,0,-1), and dir3 and dir4 are those two
        // turned 45 degrees about the normal.
        Vector3 dir1 = Vector3.Cross(m_CollisionNormal, Vector3.forward).normalized;
        Vector3 dir2 = Vector3.Cross(m_CollisionNormal, Vector3.right).normalized;
        Vector3 dir3 = floorQuaternion * dir1;
        Vector3 dir4 = floorQuaternion * dir2;
        Vector3 desiredPosition = Vector3.zero;
        // Each blocked ray adds a push away from its obstacle, so the sum moves the ball away from
        // nearby walls.
        desiredPosition += GetCrushRayCorrection(dir1, rayDist);
        desiredPosition += GetCrushRayCorrection(-dir1, rayDist);
        desiredPosition += GetCrushRayCorrection(dir2, rayDist);
        desiredPosition += GetCrushRayCorrection(-dir2, rayDist);
        desiredPosition += GetCrushRayCorrection(dir3, rayDist);
        desiredPosition += GetCrushRayCorrection(-dir3, rayDist);
        desiredPosition += GetCrushRayCorrection(dir4, rayDist);
        desiredPosition += GetCrushRayCorrection(-dir4, rayDist);
        // Capped at 1.8 / 1.6 = 1.125 units.
        desiredPosition = Vector3.ClampMagnitude(desiredPosition, rayDist / ST_BallController.DyingDuration);
        // Slides the ball by that offset over 0.05 s, then freezes it onto the floor in the
        // Crushed state. m_IsCrushAnimating blocks repeat calls in the meantime.
        Go.to(transform, 0.05f, new GoTweenConfig().position(desiredPosition, true).onComplete(tween => { Freeze(CurrentFloor, State.Crushed); }));
        m_IsCrushAnimating = true;
    }
    private Vector3 GetCrushRayCorrection(Vector3 direction, float rayDist)
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, direction, out hit, rayDist, m_LayerMask))
        {
            // Example: a wall 1.2 units away with rayDist 1.8 returns 0.6 units in the direction
            // opposite to the ray.
            return -direction * (rayDist - hit.distance);
        }
        return Vector3.zero;
    }
    public void UnCrush()
    {
        if (!m_IsCrushAnimating)
        {
            // Plays the clip backward from its end, enables BallPush for that time, and raises
            // FrozenFollowHeight to +CrushHeightOffset.
            m_IsCrushAnimating = true;
            m_CrushAnimation[CrushAnimationName].speed = -1f;
            m_CrushAnimation[CrushAnimationName].time = m_CrushAnimDuration;
            m_CrushAnimation.Play(CrushAnimationName);
            BallPush.enabled = true;
            Go.to(this, m_CrushAnimDuration, new GoTweenConfig().floatProp("FrozenFollowHeight", CrushHeightOffset).onComplete(UnCrushAnimationComplete));
            UnCrushEvent();
        }
    }
    private void CrushAnimationComplete(AbstractGoTween goTween)
    {
        m_IsCrushAnimating = false;
        CrushCompleteEvent();
    }
    private void UnCrushAnimationComplete(AbstractGoTween goTween)
    {
        m_IsCrushAnimating = false;
        BallPush.enabled = false;
        // Leaving Crushed through InTheAir runs ExitCrushed, which restores physics, tilt force
        // and the collider radius.
        SwitchStateWithCheck(State.InTheAir);
        UnCrushCompleteEvent();
    }
    #endregion
    #region dying/death
    private void EnterDying()
    {
        // Stops tilt force and physics, fades the material to black over 0.3 s, and schedules the
        // switch to Dead after DyingDuration.
        ST_TiltForce.Instance.AddForceEvent -= ApplyTiltForceHandler;
        rigidbody.isKinematic = true;
        ST_AudioManager.Instance.BallDie.AS.Play();
        ParticleSystem particle = ST_PoolManager.Instance.FetchParticleSystem(ST_PoolManager.ST_PoolTypeParticles.BallDeath).GetComponent<ParticleSystem>();
        particle.transform.position = this.transform.position;
        particle.Play();
        m_Renderer.material.colorTo(0.3f, Color.black);
        StartCoroutine(WaitAndDieCR());
        BallDyingStartEvent();
    }
    private void ExitDying()
    {
        // Restores the colour darkened in EnterDying. Dying can only move on to Dead, which keeps
        // the ball kinematic.
        m_Renderer.material.color = m_OriginalColor;
    }
    private IEnumerator WaitAndDieCR()
    {
        yield return new WaitForSeconds(DyingDuration);
        SwitchStateWithCheck(State.Dead);
    }
    private void EnterDead()
    {
        BallDeadEvent();
        // Parks the ball at the scene's out-of-scene position while dead. When coming from Dying,
        // the unsubscribe repeats one already done, and in C# removing a handler that is not
        // subscribed has no effect.
        transform.position = ST_Controller.Instance.OutOfScene;
        ST_TiltForce.Instance.AddForceEvent -= ApplyTiltForceHandler;
        rigidbody.isKinematic = true;
    }
    private void ExitDead()
    {
        rigidbody.isKinematic = false;
        ST_TiltForce.Instance.AddForceEvent += ApplyTiltForceHandler;
        // Physics and tilt force come back, and the ball appears at the stored respawn position
        // with a sound and particles.
        transform.position = m_RespawnPos;
        ST_AudioManager.Instance.BallAppears.AS.Play();
        ParticleSystem particle = ST_PoolManager.Instance.FetchParticleSystem(ST_PoolManager.ST_PoolTypeParticles.BallSpawn).GetComponent<ParticleSystem>();
        particle.transform.position = m_RespawnPos;
        particle.Play();
        BallAliveEvent();
    }
    #endregion
}
