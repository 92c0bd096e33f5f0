/*
 * Drives a patrolling enemy whose position comes from a nav-mesh agent. Each frame, Update runs
 * the handler installed by the current state's enter method, turns the model toward its travel
 * direction, and writes the agent's mapped position plus a tweened bobbing offset into the
 * transform. Patrolling walks the waypoints in a loop. Spotting the player switches to Following,
 * and losing sight switches to Waiting, which flickers the texture and returns to Patrolling after
 * WaitDuration. ED_Controller's events reset it to Intro, start patrolling at gameplay start and
 * disable it at results, while StartDead knocks it away with physics.
 */
using System;
using System.Collections;
using UnityEngine;

public class ED_Enemy : MonoBehaviour
{
	public enum State
	{
		Intro = 0,
		Patrolling,
		Following,
		Waiting,
		Dead
	}

	/// <summary>
	/// Each state registers an enter and an exit method, and the enter methods install
	/// m_UpdateStateHandler, which Update calls every frame.
	/// </summary>
	private SimpleStateMachine<State> m_StateMachine;

	public ED_EnemyAgent Agent;
	public Material EnemyMaterial;
	public Texture2D TexOn;
	public Texture2D TexOff;
	public float DropHeight = 0.5f;
	public float DropDuration = 0.5f;
	public float TurnDuration = 0.2f;
	public float ViewConeAngle = 35.0f;
	public float ViewDistance = 20.0f;
	public float WaitDuration = 3.0f;
	public float FollowDelay = 0.2f;
	public float FlickerInterval = 0.2f;
	public Vector2 DropIntervalRange;
	public LayerMask LMask;
	public ED_AgentSpeed PatrolSpeed;
	public ED_AgentSpeed FollowSpeed;

	private Transform[] m_Waypoints;
	private int m_WaypointIndex;

	private Vector3 m_Offset;
	/// <summary>
	/// The drop tweens animate this property by the name "Offset", so renaming it breaks them;
	/// Update adds it to the agent position.
	/// </summary>
	public Vector3 Offset
	{
		get
		{
			return m_Offset;
		}
		set
		{
			m_Offset = value;
		}
	}

	/// <summary>
	/// m_FacingRightStart flips as soon as a turn begins, m_FacingRightComplete only when the
	/// rotation tween ends; SpotPlayer reads the latter so the view cone follows the finished turn.
	/// </summary>
	private bool m_FacingRightStart;
	private bool m_FacingRightComplete;
	private Action m_UpdateStateHandler;
	private Animation m_Animation;
	private Rigidbody m_RigidBody;
	private AudioSource m_Audio;
	private GoTweenChain m_DropChain;

	private void Awake()
	{
		// Waypoints are the transforms under the sibling object "Waypoints"; index 0 is where the
		// enemy is placed on reset.
		m_Waypoints = transform.parent.FindChild("Waypoints").GetComponentsInChildren<Transform>(1, false);
		m_Animation = GetComponentInChildren<Animation>();

		m_StateMachine = new SimpleStateMachine<State>();
		m_StateMachine.AddState(State.Intro,
			new SimpleState(() => EnterIntro(), () => ExitIntro()));
		m_StateMachine.AddState(State.Patrolling,
			new SimpleState(() => EnterPatrolling(), () => ExitPatrolling()));
		m_StateMachine.AddState(State.Following,
			new SimpleState(() => EnterFollowing(), () => ExitFollowing()));
		m_StateMachine.AddState(State.Waiting,
			new SimpleState(() => EnterWaiting(), () => ExitWaiting()));
		m_StateMachine.AddState(State.Dead,
			new SimpleState(() => EnterDead(), () => ExitDead()));

		m_StateMachine.Initialize(State.Intro);

		// Setup the drop chain
		m_DropChain = new GoTweenChain();
		// Both tweens are relative, so one run moves Offset.y down by DropHeight with ease-out and
		// back up linearly, ending where it began; with defaults that is 0.5 units over 0.5 s each
		// way, 1 s in total.
		m_DropChain.append(new GoTween(this, DropDuration,
			new GoTweenConfig().vector3Prop("Offset", new Vector3(0, -DropHeight, 0), true).setEaseType(GoEaseType.QuadOut)));
		m_DropChain.append(new GoTween(this, DropDuration,
			new GoTweenConfig().vector3Prop("Offset", new Vector3(0, DropHeight, 0), true).setEaseType(GoEaseType.Linear)));
		// Kept after completion and paused so DropIntervalCR can restart the same chain again and
		// again.
		m_DropChain.autoRemoveOnComplete = false;
		m_DropChain.pause();
		Go.addTween(m_DropChain);

		// Kinematic so the agent, not physics, moves it until EnterDead turns physics on; the
		// constraints leave only X/Y movement and Z rotation free.
		m_RigidBody = gameObject.AddComponent<Rigidbody>();
		m_RigidBody.isKinematic = true;
		m_RigidBody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		m_RigidBody.angularDrag = 3.0f;

		tag = "Enemy";

		m_Audio = gameObject.AddComponent<AudioSource>();
		m_Audio.loop = true;
		m_Audio.clip = ED_AudioManager.Instance.ClipEnemyPropeller;
		// Linear rolloff between 20 and 23 units: full volume within 20 units of the listener,
		// fading to silence by 23.
		m_Audio.rolloffMode = AudioRolloffMode.Linear;
		m_Audio.minDistance = 20.0f;
		m_Audio.maxDistance = 23.0f;

		// These are plain event subscriptions, so the handlers run even while this component is
		// disabled; ResetLevelHandler relies on that to re-enable it.
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		ED_Controller.Instance.StartGameplayEvent += StartGameplayHandler;
		ED_Controller.Instance.StartResultEvent += StartResultHandler;
	}

	private void Update()
	{
		// Runs the current state's per-frame logic; it does nothing in Intro.
		m_UpdateStateHandler();

		if(ED_Controller.Instance.IsPlayerSliding())
		{
			var distance = transform.position - ED_Controller.Instance.PlayerPos();
			if(Mathf.Abs(distance.x) < 0.2f && Mathf.Abs(distance.y) < 2.5f)
			{
				DataController.Instance.GameData.EdisonController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.ED_SlideEnemy);
			}
		}

		UpdateFacingDirection();

		// Overwrite the position
		transform.position = Agent.WorldPos + m_Offset;
	}

	private void OnEnable()
	{

	}

	private void OnDisable()
	{

	}

	public void StartDead()
	{
		m_StateMachine.SwitchState(State.Dead);
	}

	/// <summary>
	/// A turn starts only when the destination lies on that side and the agent already moves that
	/// way, so a new destination does not turn the model while it still drifts the other way. The
	/// two blocks cannot both fire in one call because their position tests are opposite.
	/// </summary>
	private void UpdateFacingDirection()
	{
		if(!m_FacingRightStart)
		{
			if(Agent.transform.position.x < Agent.Agent.destination.x)
			{
				if(Agent.Velocity.x > 0)
				{
					m_FacingRightStart = true;

					// Euler (0,0,0) is the pose SpotPlayer treats as looking along +X, and
					// (0,90,0) the pose it treats as looking along -X.
					transform.eularAnglesTo(TurnDuration, Vector3.zero).setOnCompleteHandler(obj =>
					{
						m_FacingRightComplete = true;
					});
				}
			}
		}
		
		if(m_FacingRightStart)
		{
			if(Agent.transform.position.x > Agent.Agent.destination.x)
			{
				if(Agent.Velocity.x < 0)
				{
					m_FacingRightStart = false;

					transform.eularAnglesTo(TurnDuration, new Vector3(0, 90, 0)).setOnCompleteHandler(obj =>
					{
						m_FacingRightComplete = false;
					});
				}
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			var impactTrigger = other.GetComponent<ED_ImpactTrigger>();
			if(impactTrigger != null)
			{
				ED_Controller.Instance.StartRagdoll(impactTrigger.Part);
			}
		}
	}

	/// <summary>
	/// Loops until stopped: it plays the drop chain, waits its full length (2 × DropDuration), then
	/// waits a random time between DropIntervalRange.x and .y.
	/// </summary>
	private IEnumerator DropIntervalCR()
	{
		while(true)
		{
			m_DropChain.restart();

			yield return new WaitForSeconds(m_DropChain.totalDuration);
			yield return new WaitForSeconds(UnityEngine.Random.Range(DropIntervalRange.x, DropIntervalRange.y));
		}
	}

	/// <summary>
	/// Restores the level start: it re-enables Update, restarts audio, the bob loop and the
	/// animation, places the agent on waypoint 0 with waypoint 1 next, faces right with both facing
	/// flags agreeing, and returns to Intro.
	/// </summary>
	private void ResetLevelHandler()
	{
		enabled = true;

		m_Audio.Play();

		transform.SetZ(1.0f);

		// Stopped first so only one bob loop runs; StopCoroutine by name only stops coroutines
		// started by name, which is why both calls use the string.
		StopCoroutine("DropIntervalCR");
		StartCoroutine("DropIntervalCR");

		m_Animation.Play();

		m_Offset = Vector3.zero;

		// After the increment, index 1 is the first patrol target that EnterPatrolling uses.
		m_WaypointIndex = 0;
		Agent.SetPosition(m_Waypoints[m_WaypointIndex].position);
		m_WaypointIndex++;

		m_FacingRightStart = true;
		m_FacingRightComplete = true;

		transform.rotation = Quaternion.Euler(Vector3.zero);

		// Switches only when the enemy is in another state.
		if(m_StateMachine.CurrentState != State.Intro)
		{
			m_StateMachine.SwitchState(State.Intro);
		}
	}

	private void StartGameplayHandler()
	{
		m_StateMachine.SwitchState(State.Patrolling);
	}

	private void StartResultHandler()
	{
		// Disabling stops Update, which freezes state logic, turning and the position sync.
		enabled = false;
	}

	/// <summary>
	/// Only the side the enemy has finished turning to is checked. The player must be within
	/// ViewConeAngle of that axis, and the first thing the ray hits in LMask within ViewDistance
	/// must be tagged Player, so masked obstacles block sight. With the default 35°, a player 10
	/// right and 5 up is at about 26.6° and can be seen; one 5 right and 5 up is at 45° and cannot.
	/// </summary>
	private bool SpotPlayer()
	{
		Vector3 playerPos = ED_Controller.Instance.PlayerPos();
		if(m_FacingRightComplete)
		{
			if(playerPos.x > transform.position.x)
			{
				Vector3 dir = (playerPos - transform.position).normalized;
				float angle = Mathf.Abs(Vector3.Angle(Vector3.right, dir));
				RaycastHit hitInfo;
				if(angle < ViewConeAngle && Physics.Raycast(transform.position, dir, out hitInfo, ViewDistance, LMask))
				{
					if(hitInfo.collider.tag == "Player")
					{
						return true;
					}
				}
			}
		}
		
		if(!m_FacingRightComplete)
		{
			if(playerPos.x < transform.position.x)
			{
				Vector3 dir = (playerPos - transform.position).normalized;
				float angle = Mathf.Abs(Vector3.Angle(-Vector3.right, dir));
				RaycastHit hitInfo;
				if(angle < ViewConeAngle && Physics.Raycast(transform.position, dir, out hitInfo, ViewDistance, LMask))
				{
					if(hitInfo.collider.tag == "Player")
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Changes EnemyMaterial itself, so every renderer sharing that material shows the change.
	/// </summary>
	private void SwitchTexture(bool IsOn)
	{
		if(IsOn)
		{
			EnemyMaterial.mainTexture = TexOn;
		}
		else
		{
			EnemyMaterial.mainTexture = TexOff;
		}
	}

	private void SwitchToFollowSpeed()
	{
		Agent.Agent.speed = FollowSpeed.Speed;
		Agent.Agent.acceleration = FollowSpeed.Acceleration;
	}

	private void SwitchToPatrolSpeed()
	{
		Agent.Agent.speed = PatrolSpeed.Speed;
		Agent.Agent.acceleration = PatrolSpeed.Acceleration;
	}

	private void FollowPlayer()
	{
		// Aims 1.2 units above the player; SetDestination turns that Y offset into Z on the nav
		// mesh.
		Agent.SetDestination(ED_Controller.Instance.PlayerPos() + new Vector3(0, 1.2f, 0));
	}

	private void EnterIntro()
	{
		SwitchTexture(false);
		Agent.Agent.Stop();

		m_UpdateStateHandler = () =>
		{

		};
	}
	private void ExitIntro()
	{
		
	}

	private void EnterPatrolling()
	{
		SwitchTexture(false);
		SwitchToPatrolSpeed();
		m_UpdateStateHandler = UpdatePatrolling;
		// Heads for the current m_WaypointIndex, so coming back from Waiting resumes the
		// interrupted leg.
		Agent.SetDestination(m_Waypoints[m_WaypointIndex].position);
	}
	private void ExitPatrolling()
	{
		m_UpdateStateHandler = () => {};
	}
	private void UpdatePatrolling()
	{
		// Advances once within stoppingDistance + 0.5 of the target, wrapping to 0; with three
		// waypoints the order is 1, 2, 0, 1, and so on.
		if(Agent.RemainingDistance < Agent.Agent.stoppingDistance + 0.5f)
		{
			m_WaypointIndex++;
			if(m_WaypointIndex == m_Waypoints.Length)
			{
				m_WaypointIndex = 0;
			}
			Agent.SetDestination(m_Waypoints[m_WaypointIndex].position);
		}

		if(SpotPlayer())
		{
			m_StateMachine.SwitchState(State.Following);
		}
	}

	private void EnterFollowing()
	{
		SwitchTexture(true);
		SwitchToFollowSpeed();
		FollowPlayer();
		m_UpdateStateHandler = UpdateFollowing;
	}
	private void ExitFollowing()
	{
		m_UpdateStateHandler = () => {};
		// Halts the agent when the chase ends, so Waiting starts from a standstill.
		Agent.Agent.Stop();
	}
	private void UpdateFollowing()
	{
		// Re-targets the player each frame while seen; a single frame without sight moves to
		// Waiting.
		if(SpotPlayer())
		{
			FollowPlayer();
		}
		else
		{
			m_StateMachine.SwitchState(State.Waiting);
		}
	}

	private void EnterWaiting()
	{
		m_UpdateStateHandler = UpdateWaiting;
		// Started by name so ExitWaiting can stop them by name.
		StartCoroutine("WaitingCR");
		StartCoroutine("FlickerCR");
	}
	private void ExitWaiting()
	{
		m_UpdateStateHandler = () => {};
		StopCoroutine("WaitingCR");
		StopCoroutine("FlickerCR");
	}
	private void UpdateWaiting()
	{
		if(SpotPlayer())
		{
			m_StateMachine.SwitchState(State.Following);
		}
	}

	/// <summary>
	/// Patrol resumes if the player is not spotted within WaitDuration (3 s by default); any
	/// earlier state switch runs ExitWaiting, which stops this coroutine.
	/// </summary>
	private IEnumerator WaitingCR()
	{
		yield return new WaitForSeconds(WaitDuration);
		m_StateMachine.SwitchState(State.Patrolling);
	}

	private IEnumerator FlickerCR()
	{
		// Starts lit and alternates every FlickerInterval until stopped; the next state's enter
		// method then sets the final texture.
		bool flickerState = true;

		while(true)
		{
			SwitchTexture(flickerState);

			flickerState = !flickerState;

			yield return new WaitForSeconds(FlickerInterval);
		}
	}

	/// <summary>
	/// Switches from agent-driven to physics-driven motion: the collider stops being a trigger, the
	/// body becomes dynamic, and it gets a spin about Z plus a sideways push of 4 against its last
	/// travel direction (moving right gives -4). Disabling the component last stops Update from
	/// snapping the transform back to the agent.
	/// </summary>
	private void EnterDead()
	{
		DataController.Instance.GameData.EdisonController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.ED_KillEnemy);

		m_Audio.Stop();
		ED_AudioManager.Instance.Crash.AS.Play();

		// Set before physics takes over; FreezePositionZ then keeps the body at Z -1.
		transform.SetZ(-1.0f);

		m_Animation.Stop();

		StopCoroutine("DropIntervalCR");

		collider.isTrigger = false;
		rigidbody.isKinematic = false;

		rigidbody.AddTorque(new Vector3(0, 0, 10), ForceMode.Impulse);

		float dir = Agent.Velocity.x > 0 ? -4 : 4;

		rigidbody.AddForce(new Vector3(dir, 0, 0), ForceMode.Impulse);

		enabled = false;
	}
	/// <summary>
	/// Undoes EnterDead's physics switch so the body is a kinematic trigger again.
	/// </summary>
	private void ExitDead()
	{
		collider.isTrigger = true;
		rigidbody.isKinematic = true;
	}
}
