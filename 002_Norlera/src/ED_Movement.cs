/*
 * Moves a side-scrolling runner with a CharacterController. Update adds gravity to a stored
 * horizontal and vertical velocity, adds pad, treadmill and speed-up boosts for that frame only,
 * and calls m_UpdateStateHandler for the current state's per-frame logic. Each state's enter
 * handler installs that logic and its exit handler puts back a no-op. Awake registers the states
 * with SimpleStateMachine. Most transitions pass through StateSwitchCeck, which lets Dance,
 * Ragdoll and Waiting be left only along fixed edges. Input events, level pads and impact triggers
 * feed the machine, and coroutines switch impact triggers off and back on around turns, slides and
 * falls.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Edison Movement
/// </summary>
public class ED_Movement : MonoBehaviour {
	/// <summary>
	/// Awake registers each value with its own enter and exit pair. StateSwitchCeck only lets Dance
	/// and Ragdoll move to Waiting, and only lets Waiting move to Falling.
	/// </summary>
	public enum State {
		Waiting,
		Running,
		FloorTurning,
		SlowFloorTurning,
		Sliding,
		Falling,
		Jumping,
		Ragdoll,
		Dance,
		Freeze
	}

	// Various
	public UILabel LblDebugState;

	// Horizontal movement
	public float BaseVelocity = 4;
	/// <summary>
	/// Update adds this to m_MoveVelocity every frame and zeroes the y component again while
	/// grounded.
	/// </summary>
	public Vector3 LocalGravity = new Vector3(0f, -30f, 0f);
	public float RunAcceleration = 10;
	/// <summary>
	/// In UpdateFloorTurning, the Run animation starts once the decelerating horizontal speed falls
	/// to this value or below.
	/// </summary>
	public float TurnSlideRunAnimTreshold = 2; // When should the run animation
	// Jumping
	public float JumpImpulse = 7;
	public float JumpCrossFadeDuration = 0.08f;
	// Turning
	public float TurnSpeed = 9;
	public float TurnCrossfadeDuration = 0.12f;
	/// <summary>
	/// SlowFloorTurningCR waits this long and then switches to Running.
	/// </summary>
	public float SlowFloorTurningDuration = 0.3f;
	/// <summary>
	/// After a floor turn ends, m_RunToSlowEnabled stays true for this long, so another turn in
	/// that window goes to SlowFloorTurning instead of FloorTurning.
	/// </summary>
	public float RunSlideTimeout = 0.2f;
	// Sliding
	public float SlideDuration = 1f;
	/// <summary>
	/// The slide tween's length is lerped between this and SlideDuration by the entry speed ratio
	/// computed in EnterSliding.
	/// </summary>
	public float MinSlideDuration = 0.2f;
	public float SlideBoost = 4; // Speed boost depending on how hard button is pressed
	public float MinSlideSpeed = 1f;
	/// <summary>
	/// Total cooldown after ExitSliding before m_CanSlide is set again. It includes the fixed 0.3 s
	/// wait before the body and feet triggers come back on.
	/// </summary>
	public float SlideTimeout = 0.3f;
	// Landing
	public float LandedAnimationLimit = 15; // Animation appears if reached velocity right before landing
	/// <summary>
	/// LandingCR waits this long after the LandCycle animation starts, then crossfades back to Run.
	/// </summary>
	public float LandingDuration = 1f;
	// Ragdoll
	public float RagdollForce = 2;
	//Fix hole with itemb bug
	public float TurnFeetImpactTimeout = .5f; // turn feet impact off for this time

	// Falling
	public enum NextTurnState {
		/// <summary>
		/// Turn stores a turn requested while airborne or mid floor turn. CheckTurnSchedule
		/// performs it when Running is entered.
		/// </summary>
		Left,
		Right,
		None
	}

	/// <summary>
	/// EnterRagdoll sends the head impulse to this body and the feet impulse to each body in
	/// FeetRagdolls.
	/// </summary>
	public Rigidbody HeadRagdoll;
	public Rigidbody[] FeetRagdolls;


	SimpleStateMachine<State> m_StateMachine;
	CharacterController m_CC;
	ED_Animations m_Animations;
	ED_InputController m_InputController;
	ED_SpawnPoint m_SpawnPoint;
	/// <summary>
	/// Indexed by (int)ED_ImpactTrigger.Part, as filled in Awake.
	/// </summary>
	ED_ImpactTrigger[] m_ImpactTriggers;
	Rigidbody[] m_RagdollBodies;
	NextTurnState m_NextTurnState;
	/// <summary>
	/// StartRagdoll sets this before switching state, and EnterRagdoll reads it to choose the
	/// impulses and the sound.
	/// </summary>
	ED_ImpactTrigger.PartHit m_PartHit;

	/// <summary>
	/// Update calls this every frame before gravity and the move are applied. Exit handlers reset
	/// it to an empty delegate, so it is never null.
	/// </summary>
	Action m_UpdateStateHandler;
	GoTween m_SlideTween;
	/// <summary>
	/// Built once in Awake. Each slide starts a new tween from it that drives TargetVelocity
	/// linearly to 0.
	/// </summary>
	GoTweenConfig m_SlideTweenConfig;
	/// <summary>
	/// Delay between StartGameplayCR starting the Run animation and the switch to Falling.
	/// </summary>
	public float StartingWarmup = 0.2f;

	// Running and jumping
	bool m_FacingRight, m_JumpingRight, m_RunToSlowEnabled;
	/// <summary>
	/// Cleared when a slide starts; SlideTimeoutCR sets it again after SlideTimeout.
	/// </summary>
	bool m_CanSlide;
	/// <summary>
	/// Velocity set by the states. Pad, treadmill and speed-up boosts are added only inside the
	/// Move call and are never stored here.
	/// </summary>
	Vector3 m_MoveVelocity;
	/// <summary>
	/// UpdateVelocity clamps horizontal speed to ±this value. During a slide it is the slide speed,
	/// which the tween drives to zero.
	/// </summary>
	float m_TargetVelocity;
	/// <summary>
	/// Absolute vertical speed recorded on a grounded frame. EnterRunning compares it with
	/// LandedAnimationLimit.
	/// </summary>
	float m_LastDropVelocity;

	//Crazy variables
	float m_ActualJumpImpulse;
	/// <summary>
	/// Working copies of the inspector values. Awake and Reset restore them, and JumpPadStay swaps
	/// the jump impulse for a single jump.
	/// </summary>
	float m_ActualBaseVelocity;
	float m_ActualRunAcceleration;

	float m_RunAnimationSpeed;
	/// <summary>
	/// SpeedPadStay fills m_SpeedPadValue and caps it at m_SpeedPadMaxDuration; Update drains it by
	/// deltaTime. The boost scales with m_SpeedPadValue / m_SpeedPadMaxDuration.
	/// </summary>
	float m_SpeedPadValue, m_SpeedPadBoost, m_SpeedPadMaxDuration;
	float m_TreadmillValue;
	GoTween m_TreadmillTween;

	//Teleport and Passage things
	ED_Teleport m_ActiveTeleport;
	ED_Passage m_ActivePassage;

	//SpeedUps
	float m_SpeedUpValue;

	ED_Camera m_Camera;

	//Chequear eventos del trigger
	Collider m_GameplayTrigger;

	//Particles
	ParticleSystem m_PSHit;
	ParticleSystem m_PSLand;
	ParticleSystem m_PSRun;
	ParticleSystem m_PSTurn;

	#region Public

	/// <summary>
	/// The Go tweens in UpdateTreadmill and StopTreadmill target this property through the string
	/// "TreadmillValue", so the property and the strings must keep the same name.
	/// </summary>
	public float TreadmillValue {
		get {
			return m_TreadmillValue;
		}
		set {
			m_TreadmillValue = value;
		}
	}

	/// <summary>
	/// SpeedUp and SpeedUpCR tween this property through the string "SpeedUpValue".
	/// </summary>
	public float SpeedUpValue {
		get {
			return m_SpeedUpValue;
		}
		set {
			m_SpeedUpValue = value;
		}
	}

	/// <summary>
	/// The slide tween config drives this property through the string "TargetVelocity".
	/// </summary>
	public float TargetVelocity {
		get {
			return m_TargetVelocity;
		}
		set {
			m_TargetVelocity = value;
		}
	}

	/// <summary>
	/// Setting the base velocity also resets the running clamp in m_TargetVelocity to that value.
	/// </summary>
	public float ActualBaseVelocity {
		get {
			return m_ActualBaseVelocity;
		}
		set {
			m_ActualBaseVelocity = value;
			m_TargetVelocity = m_ActualBaseVelocity;
		}
	}

	/// <summary>
	/// The setter pushes the value straight to the Run animation, so it needs m_Animations, which
	/// Awake assigns.
	/// </summary>
	public float RunAnimationSpeed {
		get { return m_RunAnimationSpeed; }
		set {
			m_RunAnimationSpeed = value;
			m_Animations.SetAnimationSpeed(ED_Animations.AnimType.Run, m_RunAnimationSpeed);
		}
	}


	public State CurrentState {
		get {
			return m_StateMachine.CurrentState;
		}
	}

	/// <summary>
	/// The pad impulse is swapped in only for this StartJump call and restored straight after. The
	/// switch to Jumping must therefore apply it before returning. The pad sound plays whenever the
	/// character is grounded, even if the jump is refused; the result is true only when Jumping was
	/// entered.
	/// </summary>
	public bool JumpPadStay(ED_JumpPad jumpPad) {
		bool jumpping = false;
		if (m_CC.isGrounded) {
			m_ActualJumpImpulse = jumpPad.JumpImpulse;
			jumpping = StartJump();
			m_ActualJumpImpulse = JumpImpulse;
			ED_AudioManager.Instance.JumpPad.AS.Play();
		}
		return jumpping;
	}

	/// <summary>
	/// Only a grounded character teleports; the move itself is done later by TeleportCR.
	/// </summary>
	public bool TeleportStay(ED_Teleport teleport) {
		bool teleporting = false;
		if (m_CC.isGrounded) {
			teleporting = true;
			m_ActiveTeleport = teleport;
			StartCoroutine("TeleportCR");
		}
		return teleporting;
	}

	public void PassageEnter(ED_Passage passage) {
		m_ActivePassage = passage;
		StartCoroutine("PassageCR");
	}

	/// <summary>
	/// Predicts the x position dt seconds ahead from the controller's actual velocity and leaves y
	/// and z unchanged.
	/// </summary>
	public Vector3 NextPosition(float dt) {
		return transform.position + Vector3.right * m_CC.velocity.x * dt;
	}

	/// <summary>
	/// Removes the previous treadmill tween before starting a new one, so only one tween drives
	/// TreadmillValue, easing to the target over 1 s.
	/// </summary>
	public void UpdateTreadmill(float treadmillValue) {

		Go.removeTween(m_TreadmillTween);
		m_TreadmillTween = Go.to(this, 1f, new GoTweenConfig().floatProp("TreadmillValue", treadmillValue));
	}

	public void StopTreadmill() {
		Go.removeTween(m_TreadmillTween);
		m_TreadmillTween = Go.to(this, 1f, new GoTweenConfig().floatProp("TreadmillValue", 0f));
	}

	/// <summary>
	/// The boost ramps in over 1 s, holds for speedUpDuration, and SpeedUpCR then ramps it back to
	/// zero over another 1 s.
	/// </summary>
	public void SpeedUp(float speedUpValue, float speedUpDuration) {
		Go.to(this, 1f, new GoTweenConfig().floatProp("SpeedUpValue", speedUpValue));
		StartCoroutine("SpeedUpCR", speedUpDuration);
	}

	IEnumerator SpeedUpCR(float speedUpDuration) {
		yield return new WaitForSeconds(speedUpDuration);
		Go.to(this, 1f, new GoTweenConfig().floatProp("SpeedUpValue", 0f));
	}

	/// <summary>
	/// Disabling the component stops Update, so there is no gravity or movement while teleporting,
	/// and OnDisable returns the camera to auto-follow. The slide tween is paused so the slide does
	/// not run out during the 0.6 s sequence.
	/// </summary>
	IEnumerator TeleportCR() {
		enabled = false;
		if (CurrentState == State.Sliding) {
			m_SlideTween.pause();
		}
		yield return new WaitForSeconds(0.3f);
		transform.position = m_ActiveTeleport.TargetPos();
		transform.SetZ(0f);
		m_ActiveTeleport.Target.PlayTeleportFX(1.5f);
		yield return new WaitForSeconds(0.3f);
		if (CurrentState == State.Sliding) {
			m_SlideTween.play();
		}
		enabled = true;
	}

	/// <summary>
	/// The character moves at once, waits 1 s, then ends facing left when the target IsRight and
	/// right otherwise. Flip changes only the facing, so Running's acceleration afterwards swings
	/// the velocity around.
	/// </summary>
	IEnumerator PassageCR() {
		enabled = false;
		if (CurrentState == State.Sliding) {
			m_SlideTween.pause();
		}
		transform.position = m_ActivePassage.TargetPos();
		transform.SetZ(0f);
		yield return new WaitForSeconds(1f);
		if (m_ActivePassage.Target.IsRight && m_FacingRight) {
			Flip(false);
		} else if (!m_ActivePassage.Target.IsRight && !m_FacingRight) {
			Flip(true);
		}
		if (CurrentState == State.Sliding) {
			m_SlideTween.play();
		}
		enabled = true;
	}

	public void SpeedPadEnter(ED_SpeedPad speedPad) {
		m_SpeedPadBoost = speedPad.Velocity;
		m_SpeedPadMaxDuration = speedPad.MaxDuration;
	}

	/// <summary>
	/// Each second on the pad adds 1/FillDuration, while Update removes 1. For example, with
	/// FillDuration 0.5 the value rises by about 1 per second until it reaches MaxDuration.
	/// </summary>
	public void SpeedPadStay(ED_SpeedPad speedPad) {
		m_SpeedPadValue += Time.deltaTime / speedPad.FillDuration;
		m_SpeedPadValue = Mathf.Min(m_SpeedPadValue, m_SpeedPadMaxDuration);
	}

	#endregion

	#region Unity Methods

	/// <summary>
	/// While enabled, the camera is driven by m_Camera.UpdateFollow in Update. Whenever this
	/// component is disabled, the camera follows on its own.
	/// </summary>
	void OnEnable() {
		m_Camera.AutoFollow = false;
	}

	void OnDisable() {
		m_Camera.AutoFollow = true;
	}

	/// <summary>
	/// Child objects are looked up by fixed names. m_ImpactTriggers has exactly one slot per
	/// trigger found, so every trigger's Part value must be below that count.
	/// </summary>
	void Awake() {
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		ED_Controller.Instance.StartGameplayEvent += StartGameplayHandler;
		m_PSHit = transform.FindChild("Mesh_Edison_Ragdoll").FindChild("PSHit").GetComponent<ParticleSystem>();
		m_PSLand = transform.FindChild("PSLand").GetComponent<ParticleSystem>();
		m_PSRun = transform.FindChild("Mesh_Edison_Ragdoll").FindChild("PSRun").GetComponent<ParticleSystem>();
		m_PSTurn = transform.FindChild("PSTurn").GetComponent<ParticleSystem>();
		m_GameplayTrigger = transform.FindChild("Mesh_Edison_Ragdoll").FindChild("Character1_Reference").
			FindChild("GameplayTrigger").GetComponent<Collider>();

		m_Camera = (ED_Camera)FindObjectOfType(typeof(ED_Camera));
		// Setup impact triggers
		ED_ImpactTrigger[] impactTriggers = GetComponentsInChildren<ED_ImpactTrigger>();
		m_ImpactTriggers = new ED_ImpactTrigger[impactTriggers.Length];
		foreach (ED_ImpactTrigger t in impactTriggers) {
			t.OnTriggerEnterEvent += ImpactEnterHandler;
			m_ImpactTriggers[(int)t.Part] = t;
		}
		m_RagdollBodies = transform.GetComponentsInChildren<Rigidbody>(1);

		// Ragdoll bodies stay kinematic with colliders off until EnterRagdoll releases them.
		foreach (Rigidbody r in m_RagdollBodies) {
			r.isKinematic = true;
			r.collider.enabled = false;
		}

		m_CC = GetComponent<CharacterController>();
		m_Animations = GetComponent<ED_Animations>();
		m_InputController = GetComponent<ED_InputController>();
		m_SlideTweenConfig = new GoTweenConfig()
			.floatProp("TargetVelocity", 0f)
				.setEaseType(GoEaseType.Linear);


		m_SpawnPoint = (ED_SpawnPoint)FindObjectOfType(typeof(ED_SpawnPoint));

		//Crazy variables
		m_ActualJumpImpulse = JumpImpulse;
		m_ActualBaseVelocity = BaseVelocity;
		m_ActualRunAcceleration = RunAcceleration;

		// Input events
		ListenToInput(true);

		// Animation events sound
		AnimationAudioEventSender[] AudioSenders = FindObjectsOfType(typeof(AnimationAudioEventSender)) as AnimationAudioEventSender[];
		// Both step events from the animations emit the running dust particles.
		foreach (AnimationAudioEventSender a in AudioSenders) {
			a.SendAudioEvent += AnimationAudioEventHandler;
		}
		// Setup state machine
		m_StateMachine = new SimpleStateMachine<State>();
		m_StateMachine.AddState(State.Waiting, new SimpleState(EnterWaiting, ExitWaiting));
		m_StateMachine.AddState(State.Running, new SimpleState(EnterRunning, ExitRunning));
		m_StateMachine.AddState(State.FloorTurning, new SimpleState(EnterFloorTurning, ExitFloorTurning));
		m_StateMachine.AddState(State.SlowFloorTurning, new SimpleState(EnterSlowFloorTurning, ExitSlowFloorTurning));
		m_StateMachine.AddState(State.Sliding, new SimpleState(EnterSliding, ExitSliding));
		m_StateMachine.AddState(State.Falling, new SimpleState(EnterFalling, ExitFalling));
		m_StateMachine.AddState(State.Jumping, new SimpleState(EnterJumping, ExitJumping));
		m_StateMachine.AddState(State.Ragdoll, new SimpleState(EnterRagdoll, ExitRagdoll));
		m_StateMachine.AddState(State.Dance, new SimpleState(EnterDance, ExitDance));
		m_StateMachine.AddState(State.Freeze, new SimpleState(EnterFreeze, ExitFreeze));

		// A no-op until a state installs its own handler, so Update can call it without a null
		// check.
		m_UpdateStateHandler = delegate {
		};
	}

	/// <summary>
	/// Waiting is reachable from Dance and Ragdoll; from Waiting itself the switch is refused.
	/// </summary>
	void ResetLevelHandler() {
		StateSwitchCeck(State.Waiting);
	}

	void StartGameplayHandler() {
		StartCoroutine("StartGameplayCR");
	}

	/// <summary>
	/// Enables movement and shows the first child that EnterWaiting hid. It re-enables every impact
	/// trigger except Slide, which is active only while sliding. After StartingWarmup it moves to
	/// Falling, the only exit allowed from Waiting, and Falling lands into Running.
	/// </summary>
	IEnumerator StartGameplayCR() {
		enabled = true;
		transform.GetChild(0).gameObject.SetActive(true);
		foreach(ED_ImpactTrigger t in m_ImpactTriggers) {
			t.enabled = true;
		}
		ImpactTrigger(ED_ImpactTrigger.PartHit.Slide).enabled = false;
		m_Animations.AnimationEnabled(true);
		m_RunAnimationSpeed = 1f;
		m_Animations.PlayAnimation(ED_Animations.AnimType.Run, 0.0f);
		yield return new WaitForSeconds(StartingWarmup);
		StateSwitchCeck(State.Falling);
	}

	/// <summary>
	/// Checks if it is possible to change the state and performs the change
	/// </summary>
	/// <returns><c>true</c>, if state switch ceck was successfuled, <c>false</c> otherwise.</returns>
	/// <param name="next">Next state</param>
	bool StateSwitchCeck(State next) {
		// For example, during Ragdoll a jump or slide request returns false and changes nothing.
		// From Running, any state other than Running is accepted.
		State current = m_StateMachine.CurrentState;
		if (current == next) {
			return false;
		}

		switch (current) {
		case State.Dance:
			if (next != State.Waiting) {
				return false;
			}
			break;
		case State.Ragdoll:
			if (next != State.Waiting) {
				return false;
			}
			break;
		case State.Waiting:
			if (next != State.Falling) {
				return false;
			}
			break;
		default:
			break;
		}
		m_StateMachine.SwitchState(next);
		return true;
	}

	void Start() {
		m_StateMachine.Initialize(State.Waiting);
	}

	/// <summary>
	/// Speed pad example: MaxDuration 2, value 1, boost 6, facing right gives an extra +3 this
	/// frame and a Run animation speed of 1.5. The treadmill value is added in world direction,
	/// while the pad and speed-up follow the facing.
	/// </summary>
	void Update() {
		float ExtraVelocity = 0;
		if (m_SpeedPadValue > 0f) {
			m_SpeedPadValue -= Time.deltaTime;
			ExtraVelocity += (m_FacingRight ? 1 : -1) * (m_SpeedPadValue / m_SpeedPadMaxDuration) * m_SpeedPadBoost;
			if (m_StateMachine.CurrentState == State.Running) {
				// The drain can leave the value slightly below zero. The outer check then stops
				// further draining, and the animation speed drops back to 1.
				if (m_SpeedPadValue > 0f) {
					RunAnimationSpeed = 1f + m_SpeedPadValue / m_SpeedPadMaxDuration;
				} else {
					RunAnimationSpeed = 1f;
				}
			}
		}
		if (m_TreadmillValue != 0f) {
			ExtraVelocity += m_TreadmillValue;
		}
		if (m_SpeedUpValue != 0) {
			ExtraVelocity += (m_FacingRight ? 1 : -1) * m_SpeedUpValue;
		}

		// UpdateFalling switches to Running here, before the next lines run. EnterRunning
		// therefore still sees the landing speed recorded on the previous frame. Later grounded
		// frames overwrite it with only one gravity step, about 30 × 0.016 ≈ 0.48, well under
		// LandedAnimationLimit.
		m_UpdateStateHandler();

		m_MoveVelocity += LocalGravity * Time.deltaTime;
		m_CC.Move((m_MoveVelocity + new Vector3(ExtraVelocity, 0f, 0f)) * Time.deltaTime);
		if (m_CC.isGrounded) {
			if (m_MoveVelocity.y != 0f) {
				m_LastDropVelocity = Mathf.Abs(m_MoveVelocity.y);
			}
			m_MoveVelocity = new Vector3(m_MoveVelocity.x, 0f, 0f);
		}

		// Keeps the character on the z = 0 plane after the move, and only then lets the camera
		// follow.
		transform.SetZ(0f);
		m_Camera.UpdateFollow();

		if (LblDebugState!=null) {
			LblDebugState.text = m_StateMachine.CurrentState.ToString();
		}
	}

	/// <summary>
	/// Control whether or not input is received from ED_InputController
	/// </summary>
	/// <param name="active">If set to <c>true</c> the ED_InputController sends the input events, otherwise it does not.</param>
	public void ListenToInput(bool active) {
		if (active) {
			m_InputController.TurnLeftEvent += TurnLeftHandler;
			m_InputController.TurnRightEvent += TurnRightHandler;
			m_InputController.JumpEvent += StartJump;
			m_InputController.SlideEvent += StartSlide;
		} else {
			m_InputController.TurnLeftEvent -= TurnLeftHandler;
			m_InputController.TurnRightEvent -= TurnRightHandler;
			m_InputController.JumpEvent -= StartJump;
			m_InputController.SlideEvent -= StartSlide;
		}
    }

    /// <summary>
    /// A controller hit on an Obstacle-tagged collider counts as a feet hit, whether or not the
    /// impact triggers are enabled.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit) {
		if (hit.collider.tag == "Obstacle") {
			StartRagdoll(ED_ImpactTrigger.PartHit.FeetRun);
		}
	}

	/// <summary>
	/// Ignores other Player-tagged colliders and trigger colliders; any other solid contact sends
	/// the reporting part into ragdoll.
	/// </summary>
	void ImpactEnterHandler(ED_ImpactTrigger sender, Collider other) {
		if (other.tag != "Player" && !other.isTrigger) {
			StartRagdoll(sender.Part);
		}
	}

	#endregion

	#region State Machine
	/// <summary>
	/// Puts the character back at the spawn point facing its direction and restores the base speeds
	/// and slide flag. It also clears any queued turn and the speed pad state.
	/// </summary>
	void Reset() {
		transform.position = m_SpawnPoint.transform.position;
		m_MoveVelocity = Vector3.zero;
		m_FacingRight = m_SpawnPoint.ToTheRight;
		m_JumpingRight = m_SpawnPoint.ToTheRight;
		Flip(m_SpawnPoint.ToTheRight);
		m_CanSlide = true;
		m_NextTurnState = NextTurnState.None;
		m_ActualBaseVelocity = BaseVelocity;
		m_TargetVelocity = m_ActualBaseVelocity;
		m_ActualRunAcceleration = RunAcceleration;
		m_SpeedPadBoost = 0f;
		m_SpeedPadValue = 0f;
	}

	public void TurnLeftHandler() {
		Turn(false);
	}

	public void TurnRightHandler() {
		Turn(true);
	}

	/// <summary>
	/// Example: running right and pressing left flips the character and starts a floor turn;
	/// pressing right again does nothing unless forced. In the air the facing flips at once, but
	/// horizontal acceleration keeps following m_JumpingRight. A turn against the jump direction is
	/// queued for landing, and pressing back the other way clears it.
	/// </summary>
	void Turn(bool toTheRight, bool forced = false) {
		bool turning = toTheRight ? !m_FacingRight : m_FacingRight; // Is character heding to the opposite direction?
		bool jumpingTurn = toTheRight ? !m_JumpingRight : m_JumpingRight; // Is character in the middle of a jump?
		switch (m_StateMachine.CurrentState) {
		case State.Falling:
		case State.Jumping:
			if (turning) {
				Flip(toTheRight);
			}
			m_NextTurnState = jumpingTurn ? toTheRight ? NextTurnState.Right : NextTurnState.Left : NextTurnState.None;
			break;
		case State.FloorTurning:
		case State.SlowFloorTurning:
			// The facing has already flipped when a floor turn starts, so only a request against
			// the new facing is queued.
			m_NextTurnState = turning ? toTheRight ? NextTurnState.Right : NextTurnState.Left : NextTurnState.None;
			break;
		case State.Running:
		case State.Freeze:
			if (turning) {
				Flip(toTheRight);
			}
			if (turning || forced) {
				SwitchToTurning();
			}
			break;
		default:
			break;
		}
	}

	public void StartRunning() {
		StateSwitchCeck(State.Running);
	}

	/// <summary>
	/// Bypasses StateSwitchCeck, so Waiting can be forced from any state.
	/// </summary>
	public void StartWaiting() {
		if (m_StateMachine.CurrentState != State.Waiting) {
			m_StateMachine.SwitchState(State.Waiting);
		}
	}

	/// <summary>
	/// The guard stops a second hit from re-entering ragdoll. From Dance, StateSwitchCeck refuses
	/// the switch, but m_PartHit and the particle position are still updated.
	/// </summary>
	public void StartRagdoll(ED_ImpactTrigger.PartHit partHit) {
		if (m_StateMachine.CurrentState != State.Ragdoll) {
			m_PartHit = partHit;
			m_PSHit.transform.position = ImpactTrigger(partHit).transform.position;
			StateSwitchCeck(State.Ragdoll);
		}
	}

	public void StartDance() {
		StateSwitchCeck(State.Dance);
	}

	public void StartFreeze() {
		StateSwitchCeck(State.Freeze);
	}

	/// <summary>
	/// A second turn within RunSlideTimeout of the last turn ending becomes a slow turn.
	/// </summary>
	void SwitchToTurning() {
		StateSwitchCeck(m_RunToSlowEnabled ? State.SlowFloorTurning : State.FloorTurning);
	}

	void Flip(bool toTheRight) {
		m_FacingRight = toTheRight;
		if (toTheRight) {
			m_Animations.TurnRight();
		} else {
			m_Animations.TurnLeft();
		}
	}

	/// <summary>
	/// If a turn is in the turn schedule it will be performed
	/// </summary>
	/// <returns><c>true</c> if a turn was scheduled and performed; otherwise, <c>false</c>.</returns>
	bool CheckTurnSchedule() {
		if (m_NextTurnState != NextTurnState.None) {
			if (m_NextTurnState == NextTurnState.Left) {
				Turn(false, true);
			}
			if (m_NextTurnState == NextTurnState.Right) {
				Turn(true, true);
			}
			m_NextTurnState = NextTurnState.None;
			return true;
		}
		return false;
	}

	public bool StartJump() {
		if (CanJump()) {
			return StateSwitchCeck(State.Jumping);
		}
		return false;
	}

	bool CanJump() {
		return m_CC.isGrounded && m_StateMachine.CurrentState != State.Jumping && m_StateMachine.CurrentState != State.Falling;
	}

	bool CanSlide() {
		return m_CanSlide && m_CC.isGrounded && m_StateMachine.CurrentState != State.Jumping && m_StateMachine.CurrentState != State.Falling && m_StateMachine.CurrentState != State.Sliding;
	}

	public void StartSlide() {
		if (CanSlide()) {
			StateSwitchCeck(State.Sliding);
		}
	}

	/// <summary>
	/// Reduces speed toward zero without reversing it. For example, x = -4 with speed 2.25 and dt
	/// 0.02 gives -3.955, and anything that would cross zero stops at 0.
	/// </summary>
	void EaseOutVelocity(float speed) {
		float resVelocity = Mathf.Abs(m_MoveVelocity.x) - Time.deltaTime * speed;
		if (resVelocity <= 0f) {
			resVelocity = 0f;
		} else {
			resVelocity *= Mathf.Sign(m_MoveVelocity.x);
		}
		m_MoveVelocity = new Vector3(resVelocity, m_MoveVelocity.y, 0f);
	}

	/// <summary>
	/// Accelerates toward the given side, clamped to ±m_TargetVelocity. With target 4 and
	/// acceleration 10, going from -4 to +4 takes 0.8 s.
	/// </summary>
	void UpdateVelocity(bool toTheRight, float speed) {
		float resVelocity = m_MoveVelocity.x;
		if (toTheRight) {
			resVelocity += Time.deltaTime * speed;
		} else {
			resVelocity -= Time.deltaTime * speed;
		}
		resVelocity = Mathf.Clamp(resVelocity, -m_TargetVelocity, m_TargetVelocity);
		m_MoveVelocity = new Vector3(resVelocity, m_MoveVelocity.y, 0f);
	}

	/// <summary>
	/// With the defaults, m_RunToSlowEnabled is set for 0.2 s and the feet trigger stays off for
	/// 0.5 s in total. Each turn exit stops and restarts this coroutine, so the timers start over.
	/// </summary>
	IEnumerator TurnTimeoutCR() {
		m_RunToSlowEnabled = true;
		ImpactTrigger(ED_ImpactTrigger.PartHit.FeetRun).enabled = false;
		yield return new WaitForSeconds(RunSlideTimeout);
		m_RunToSlowEnabled = false;
		yield return new WaitForSeconds(TurnFeetImpactTimeout - RunSlideTimeout);
		ImpactTrigger(ED_ImpactTrigger.PartHit.FeetRun).enabled = true;
	}

	bool CheckFalling() {
		if (!m_CC.isGrounded) {
			StateSwitchCeck(State.Falling);
			return true;
		}
		return false;
	}

	/// <summary>
	/// A part whose index is out of range falls back to the trigger at index 1.
	/// </summary>
	ED_ImpactTrigger ImpactTrigger(ED_ImpactTrigger.PartHit part) {
		int partInt = (int)part;
		if (partInt < m_ImpactTriggers.Length) {
			return m_ImpactTriggers[partInt];
		}
		return m_ImpactTriggers[1];
	}

	void AnimationAudioEventHandler(string id) {
		switch (id) {
		case "EdisonStep1":
			m_PSRun.Play();
			break;
		case "EdisonStep2":
			m_PSRun.Play();
			break;
		default:
			break;
		}
	}

	#endregion

	#region enter/exit

	/// <summary>
	/// Disables the component and hides the first child until StartGameplayCR shows them again.
	/// </summary>
	void EnterWaiting() {
		Reset();
		enabled = false;
		transform.GetChild(0).gameObject.SetActive(false);
	}

	void ExitWaiting() {
		enabled = true;
		// Ragdoll and Dance switch the gameplay trigger off, so leaving Waiting turns it back on.
		m_GameplayTrigger.enabled = true;
	}

	void EnterRunning() {
		if (CheckTurnSchedule()) {
			return; }
		m_UpdateStateHandler = UpdateRunning;
		float crossfadeDuration = 0.2f;
		// Landing from a fall uses the short jump crossfade. The LandCycle animation plays only
		// when the recorded drop speed is above LandedAnimationLimit.
		if (m_StateMachine.PreviousState == State.Falling) {
			crossfadeDuration = JumpCrossFadeDuration;
		}
		if (m_StateMachine.PreviousState == State.Falling && m_LastDropVelocity > LandedAnimationLimit) {
			ED_AudioManager.Instance.LandAfterFalling.AS.Play();
			m_Animations.PlayAnimation(ED_Animations.AnimType.LandCycle, crossfadeDuration);
			m_PSLand.Play();
			StartCoroutine("LandingCR");
		} else {
			ED_AudioManager.Instance.Land.AS.Play();
			m_Animations.PlayAnimation(ED_Animations.AnimType.Run, crossfadeDuration);
		}
	}

	void ExitRunning() {
		m_UpdateStateHandler = delegate {
		};
		// Stops a pending LandingCR so it cannot start Run over whatever animation the next state
		// plays.
		StopCoroutine("LandingCR");
		RunAnimationSpeed = 1f;
	}

	void UpdateRunning() {
		if (CheckFalling()) {
			return;
		}
		UpdateVelocity(m_FacingRight, m_ActualRunAcceleration);
	}

	IEnumerator LandingCR() {
		yield return new WaitForSeconds(LandingDuration);
		m_Animations.PlayAnimation(ED_Animations.AnimType.Run, 0.2f);
	}

	void EnterFloorTurning() {
		ED_AudioManager.Instance.Turn.AS.Play();
		if (m_FacingRight) {
			m_Animations.PlayAnimation(ED_Animations.AnimType.TurnRL, TurnCrossfadeDuration);
		} else {
			m_Animations.PlayAnimation(ED_Animations.AnimType.TurnLR, TurnCrossfadeDuration);
		}
		m_PSTurn.Play();
		m_UpdateStateHandler = UpdateFloorTurning;
	}



	void ExitFloorTurning() {
		m_UpdateStateHandler = delegate {
		};
		m_PSTurn.Stop();
		StopCoroutine("TurnTimeoutCR");
		StartCoroutine("TurnTimeoutCR");
	}

	/// <summary>
	/// Decelerates at TurnSpeed while keeping the old direction. For example, from x = 4 with
	/// TurnSpeed 9, Run starts after about 0.22 s (speed 2), and the switch to Running comes at
	/// about 0.44 s, after which UpdateRunning accelerates in the new facing.
	/// </summary>
	void UpdateFloorTurning() {
		if (CheckFalling()) {
			return; }

		float resVelocity = Mathf.Abs(m_MoveVelocity.x) - Time.deltaTime * TurnSpeed;
		if (!m_Animations.IsAnimationPlaying(ED_Animations.AnimType.Run) && resVelocity <= TurnSlideRunAnimTreshold) {
			m_Animations.PlayAnimation(ED_Animations.AnimType.Run, 0.2f);
		}

		if (resVelocity <= 0f) {
			resVelocity = 0f;
			StateSwitchCeck(State.Running);
			return;
		}

		resVelocity *= Mathf.Sign(m_MoveVelocity.x);
		m_MoveVelocity = new Vector3(resVelocity, m_MoveVelocity.y, 0f);
	}

	/// <summary>
	/// Velocity drops to zero at once and the Run animation is nearly frozen at 64% through.
	/// Acceleration is one twentieth of normal, so with 10 the character reaches about 0.15 speed
	/// in 0.3 s.
	/// </summary>
	void EnterSlowFloorTurning() {
		m_Animations.SetAnimationSpeed(ED_Animations.AnimType.Run, 0.05f);
		m_Animations.SetAnimationNormalizedTime(ED_Animations.AnimType.Run, 0.64f);
		m_Animations.PlayAnimation(ED_Animations.AnimType.Run, TurnCrossfadeDuration);
		m_UpdateStateHandler = UpdateSlowFloorTurning;
		StartCoroutine("SlowFloorTurningCR");
		m_MoveVelocity = Vector3.zero;
	}

	void ExitSlowFloorTurning() {
		m_Animations.SetAnimationSpeed(ED_Animations.AnimType.Run, 1f);
		m_UpdateStateHandler = delegate {
		};
		StopCoroutine("SlowFloorTurningCR");
		StopCoroutine("TurnTimeoutCR");
		// Restarting the timeout here means turning again during a slow turn's aftermath also
		// lands in SlowFloorTurning.
		StartCoroutine("TurnTimeoutCR");
	}

	void UpdateSlowFloorTurning() {
		if (CheckFalling()) {
			return;
		}
		UpdateVelocity(m_FacingRight, m_ActualRunAcceleration / 20f);
	}

	IEnumerator SlowFloorTurningCR() {
		yield return new WaitForSeconds(SlowFloorTurningDuration);
		StateSwitchCeck(State.Running);
	}

	/// <summary>
	/// Only the Slide trigger stays active while sliding, in place of the body and feet triggers.
	/// </summary>
	void EnterSliding() {
		ED_AudioManager.Instance.Slide.AS.Play();
		m_PSTurn.Play();
		ImpactTrigger(ED_ImpactTrigger.PartHit.Body).enabled = false;
		ImpactTrigger(ED_ImpactTrigger.PartHit.FeetRun).enabled = false;
		ImpactTrigger(ED_ImpactTrigger.PartHit.Slide).enabled = true;
		m_UpdateStateHandler = UpdateSliding;
		if (m_FacingRight) {
			m_Animations.PlayAnimation(ED_Animations.AnimType.SlideLR, 0.08f);
		} else {
			m_Animations.PlayAnimation(ED_Animations.AnimType.SlideRL, 0.06f);
		}

		// Example with base 4 and SlideBoost 4: facing right at x = 4 gives ratio 1, speed 8 and
		// duration 1 s. At x = 2 the ratio is 0.5, giving speed 4.5 and 0.6 s. Moving against the
		// facing gives ratio 0, speed 1 and 0.2 s.
		float resVelocity = m_MoveVelocity.x;
		resVelocity = m_FacingRight ? Mathf.Max(0f, resVelocity) : Mathf.Min(0f, resVelocity);
		resVelocity = Mathf.Abs(resVelocity) / m_ActualBaseVelocity;
		m_TargetVelocity = Mathf.Lerp(MinSlideSpeed, m_ActualBaseVelocity + SlideBoost, resVelocity);

		m_SlideTween = Go.to(this, Mathf.Lerp(MinSlideDuration, SlideDuration, resVelocity), m_SlideTweenConfig);
		m_SlideTween.setOnCompleteHandler(SlideCompleteHandler);
		m_CanSlide = false;
	}

	void ExitSliding() {
		m_PSTurn.Stop();
		ED_AudioManager.Instance.Slide.AS.Stop();
		m_UpdateStateHandler = delegate {
		};
		Go.removeTween(m_SlideTween);
		// Puts back the running clamp that the slide tween had driven toward zero.
		m_TargetVelocity = m_ActualBaseVelocity;
		ImpactTrigger(ED_ImpactTrigger.PartHit.Slide).enabled = false;
		StartCoroutine("SlideTimeoutCR");
	}

	void UpdateSliding() {
		if (CheckFalling()) {
			return;
		}
		// The slide sets speed directly from the tweened target, with no acceleration.
		m_MoveVelocity = new Vector3(m_FacingRight ? m_TargetVelocity : -m_TargetVelocity, m_MoveVelocity.y, 0f);
	}

	void SlideCompleteHandler(AbstractGoTween tween) {
		StateSwitchCeck(State.Running);
	}

	/// <summary>
	/// Body and feet triggers come back 0.3 s after the slide ends; sliding is allowed again at
	/// SlideTimeout.
	/// </summary>
	IEnumerator SlideTimeoutCR() {
		yield return new WaitForSeconds(0.3f); // HACK: magic number
		ImpactTrigger(ED_ImpactTrigger.PartHit.Body).enabled = true;
		ImpactTrigger(ED_ImpactTrigger.PartHit.FeetRun).enabled = true;
		yield return new WaitForSeconds(SlideTimeout - 0.3f);
		m_CanSlide = true;
	}

	/// <summary>
	/// Body, feet and head triggers stay off for the first 0.2 s of a fall. A fall from Running
	/// records the facing as the jump direction used to queue turns, and a slide's extra speed is
	/// clamped back to the base velocity.
	/// </summary>
	void EnterFalling() {
		ImpactTrigger(ED_ImpactTrigger.PartHit.Body).enabled = false;
		ImpactTrigger(ED_ImpactTrigger.PartHit.FeetRun).enabled = false;
		ImpactTrigger(ED_ImpactTrigger.PartHit.Head).enabled = false;
		StartCoroutine("FallingCR");

		float crossfadeDuration = 1.5f;
		if (m_StateMachine.PreviousState == State.Running) {
			m_JumpingRight = m_FacingRight;
		}
		if (m_StateMachine.PreviousState == State.Sliding) {
			crossfadeDuration = 0.5f;
		}
		m_Animations.PlayAnimation(ED_Animations.AnimType.FallCycle, crossfadeDuration);
		m_MoveVelocity = new Vector3(Mathf.Clamp(m_MoveVelocity.x, -m_ActualBaseVelocity, m_ActualBaseVelocity), m_MoveVelocity.y, 0f);
		m_UpdateStateHandler = UpdateFalling;
	}

	void ExitFalling() {
		StopCoroutine("FallingCR");
		ImpactTrigger(ED_ImpactTrigger.PartHit.Body).enabled = true;
		ImpactTrigger(ED_ImpactTrigger.PartHit.FeetRun).enabled = true;
		ImpactTrigger(ED_ImpactTrigger.PartHit.Head).enabled = true;
		m_UpdateStateHandler = delegate {
		};
	}

	/// <summary>
	/// No air acceleration here; horizontal speed only decays, at TurnSpeed / 4 (2.25 with the
	/// default 9).
	/// </summary>
	void UpdateFalling() {
		if (m_CC.isGrounded) {
			StateSwitchCeck(State.Running);
		} else {
			EaseOutVelocity(TurnSpeed / 4f);
		}
	}

	IEnumerator FallingCR() {
		yield return new WaitForSeconds(0.2f);
		ImpactTrigger(ED_ImpactTrigger.PartHit.Body).enabled = true;
		ImpactTrigger(ED_ImpactTrigger.PartHit.FeetRun).enabled = true;
		ImpactTrigger(ED_ImpactTrigger.PartHit.Head).enabled = true;
	}

	/// <summary>
	/// With impulse 7 and gravity -30, vertical speed reaches zero after about 0.23 s, and
	/// UpdateJumping then hands over to Falling.
	/// </summary>
	void EnterJumping() {
		m_JumpingRight = m_FacingRight;
		m_Animations.PlayAnimation(ED_Animations.AnimType.JumpCycle, JumpCrossFadeDuration);
		m_UpdateStateHandler = UpdateJumping;
		m_MoveVelocity = new Vector3(m_MoveVelocity.x, m_ActualJumpImpulse, 0f);
		ED_AudioManager.Instance.Jump.AS.Play();
	}

	void ExitJumping() {
		m_UpdateStateHandler = delegate {
		};
	}

	void UpdateJumping() {
		if (m_MoveVelocity.y <= 0f) {
			StateSwitchCeck(State.Falling);
		}
		// Air control follows the direction the jump started in, not the current facing.
		UpdateVelocity(m_JumpingRight, m_ActualRunAcceleration);
	}

	void EnterRagdoll() {
		ED_Controller.Instance.DeathStart();
		Handheld.Vibrate();
		m_PSHit.Play();
		foreach (ED_ImpactTrigger t in m_ImpactTriggers) {
			t.enabled = false;
		}
		//Activar ragdoll
		m_GameplayTrigger.enabled = false;

		// Scales with speed. At x = 4 with base 4 and RagdollForce 2 the value is 2. At x = 0,
		// Mathf.Sign gives 1, so the value is 1.
		float ragdollDirection = Mathf.Sign(m_MoveVelocity.x) * Mathf.Lerp(RagdollForce / 2f, RagdollForce, Mathf.Abs(m_MoveVelocity.x) / m_ActualBaseVelocity);
		Vector3 headForce = Vector3.zero;
		Vector3 feetForce = Vector3.zero;
		switch (m_PartHit) {
		case ED_ImpactTrigger.PartHit.FeetRun:
			headForce = new Vector3(ragdollDirection, 0f, 0f);
			feetForce = new Vector3(-ragdollDirection, Mathf.Abs(ragdollDirection) / 2f, 0f);
			ED_AudioManager.Instance.Hit.AS.Play();
			break;
		case ED_ImpactTrigger.PartHit.Head:
			headForce = new Vector3(-ragdollDirection, 0f, 0f);
			feetForce = new Vector3(ragdollDirection, 0f, 0f);
			ED_AudioManager.Instance.HitHead.AS.Play();
			Norlera.Controller.EdisonController edisonController = DataController.Instance.GameData.EdisonController;
			++edisonController.TotalHeadCrashes;
			edisonController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.ED_CrashHead);
			break;
		case ED_ImpactTrigger.PartHit.Body:
			headForce = new Vector3(-ragdollDirection, 0f, 0f);
			feetForce = new Vector3(-ragdollDirection, 0f, 0f);
			ED_AudioManager.Instance.Hit.AS.Play();
			break;
		case ED_ImpactTrigger.PartHit.Slide:
			headForce = new Vector3(ragdollDirection / 2f, Mathf.Abs(ragdollDirection) * 2f, 0f);
			ED_AudioManager.Instance.Hit.AS.Play();
			break;
		case ED_ImpactTrigger.PartHit.Electric:
			headForce = new Vector3(-ragdollDirection, 0f, 0f);
			feetForce = new Vector3(-ragdollDirection, 0f, 0f);
			ED_AudioManager.Instance.HitElectric.AS.Play();
			break;
		default:
			break;
		}
		m_Animations.StopAnimations();
		m_Animations.AnimationEnabled(false);
		m_MoveVelocity = Vector3.zero;
		// Disabling the component stops Update's movement, and OnDisable returns the camera to
		// auto-follow.
		enabled = false;

		foreach (Rigidbody r in m_RagdollBodies) {
			r.isKinematic = false;
			r.collider.enabled = true;
		}

		HeadRagdoll.AddForce(headForce, ForceMode.Impulse);
		foreach (Rigidbody r in FeetRagdolls) {
			r.AddForce(feetForce, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Impact triggers are left disabled here; StartGameplayCR re-enables them.
	/// </summary>
	void ExitRagdoll() {
		m_Animations.AnimationEnabled(true);
		foreach (Rigidbody r in m_RagdollBodies) {
			r.isKinematic = true;
			r.collider.enabled = false;
		}
	}

	/// <summary>
	/// Disables movement, all four impact triggers and the gameplay trigger before the victory
	/// sequence.
	/// </summary>
	void EnterDance() {
		enabled = false;
		ImpactTrigger(ED_ImpactTrigger.PartHit.Body).enabled = false;
		ImpactTrigger(ED_ImpactTrigger.PartHit.FeetRun).enabled = false;
		ImpactTrigger(ED_ImpactTrigger.PartHit.Slide).enabled = false;
		ImpactTrigger(ED_ImpactTrigger.PartHit.Head).enabled = false;


		m_GameplayTrigger.enabled = false;

		StartCoroutine(DanceCR());
	}

	void ExitDance() {
		enabled = true;
		m_Camera.SmoothZoom(false);
	}

	/// <summary>
	/// The camera zooms in 0.7 s after the victory animation starts; ExitDance zooms it back out.
	/// </summary>
	IEnumerator DanceCR() {
		m_Animations.TurnTowardsCamera();
		m_Animations.PlayAnimation(ED_Animations.AnimType.Victory, 0.5f);
		yield return new WaitForSeconds(0.7f);
		m_Camera.SmoothZoom(true);
	}

	/// <summary>
	/// Movement stops with the component disabled and the Run animation frozen. Turn still accepts
	/// input in this state and can start a floor turn.
	/// </summary>
	void EnterFreeze() {
		enabled = false;
		RunAnimationSpeed = 0f;
	}

	void ExitFreeze() {
		enabled = true;
		RunAnimationSpeed = 1f;
	}

	#endregion
}
