/*
 * Runs a balloon that carries a pickup through a four-state machine. A Body collider entering this
 * object's own trigger box starts the flight. A Body touching the pickup's child triggers marks it
 * picked, and any solid collider reaching the balloon's child triggers pops it. Update advances
 * the machine each frame, and the Flying, Hit and Picked handlers move the transforms by adding
 * acceleration into m_Velocity, then resync the tree-space objects. Hit and Picked both count down
 * m_PickupFadeTimer and deactivate the whole object when it runs out.
 */
using UnityEngine;



[AddComponentMenu("Custom/BE/Balloon")]
[RequireComponent(typeof(BoxCollider))]
public class BE_Balloon : MonoBehaviour
{
	public enum BE_BalloonState
	{
		Idle,
		Flying,
		Hit,
		Picked
	}

	public enum BE_BalloonTrigger
	{
		StartFlying,
		StartHit,
		StartPicked
	}

	public Transform CSBalloon;
	public Transform CSPickup;
	public BE_TreeSpace TSBalloon;
	public BE_TreeSpace TSPickup;
	public Transform BalloonCenter;
	/// <summary>
	/// With the default positive Y, m_Velocity.y grows by 9.81 every second of flight, so the
	/// balloon rises faster and faster.
	/// </summary>
	public Vector2 AccelerationBase = new Vector2(0, 9.81f);
	public float AccelerationYAfterPickup = 20.0f;
	public float FadeDuration = 2.0f;
	public float TriggerDistance = 12.0f;

	private Vector2 m_Acceleration;
	/// <summary>
	/// Never reset, so the speed reached while flying carries over into the Picked state.
	/// </summary>
	private Vector2 m_Velocity;
	private float m_PickupFadeTimer;
	
	private StateMachine<BE_BalloonState, BE_BalloonTrigger> m_StateMachine;


	private void Start()
	{
		foreach (var upwardsTrigger in CSPickup.GetComponentsInChildren<TriggerUpwards>())
		{
			upwardsTrigger.OnTriggerEnterEvent += OnPickup;
		}
		foreach (var upwardsTrigger in CSBalloon.GetComponentsInChildren<TriggerUpwards>())
		{
			upwardsTrigger.OnTriggerEnterEvent += OnHit;
		}

		m_StateMachine = new StateMachine<BE_BalloonState, BE_BalloonTrigger>();

		// Idle does nothing each frame; the balloon stays in place until StartFlying arrives.
		m_StateMachine.AddState(BE_BalloonState.Idle, new DelegateState(
			() => {},
			() => {},
			() => {}
		));
		m_StateMachine.AddState(BE_BalloonState.Flying, new DelegateState(FlyingEnter, FlyingExecute, FlyingExit));
		m_StateMachine.AddState(BE_BalloonState.Hit, new DelegateState(HitEnter, HitExecute, HitExit));
		m_StateMachine.AddState(BE_BalloonState.Picked, new DelegateState(PickedEnter, PickedExecute, PickedExit));

		// Transitions are registered only from Idle to Flying and from Flying to Hit or Picked, so
		// hits and pickups start only from flight.
		m_StateMachine.AddTransition(BE_BalloonTrigger.StartFlying, BE_BalloonState.Idle, BE_BalloonState.Flying);
		m_StateMachine.AddTransition(BE_BalloonTrigger.StartHit, BE_BalloonState.Flying, BE_BalloonState.Hit);
		m_StateMachine.AddTransition(BE_BalloonTrigger.StartPicked, BE_BalloonState.Flying, BE_BalloonState.Picked);

		m_StateMachine.Initialize(BE_BalloonState.Idle);
	}


	public void SnapPickupToBalloon()
	{
		if (TSPickup && TSBalloon)
		{
			TSPickup.transform.position = TSBalloon.transform.position;
		}
	}


	/// <summary>
	/// Sets the box to 2 units high and 4 deep. Its center Y becomes CSBalloon's world Y plus
	/// TriggerDistance, so a balloon at y 30 with the default 12 gives a center Y of 42.
	/// </summary>
	public void SnapTriggerToBalloon()
	{
		var col = (BoxCollider) collider;
		col.size = new Vector3(col.size.x, 2.0f, 4.0f);
		col.center = new Vector3(col.center.x, CSBalloon.position.y + TriggerDistance, col.center.z);
	}


	private void OnPickup(object sender, Collider collider)
	{
		// Picking up needs a Body collider and a BE_Twiggy instance that is not in the Dead state.
		if (collider.tag == "Body" && BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.Dead)
		{
			m_StateMachine.Trigger(BE_BalloonTrigger.StartPicked);
		}
	}


	private void OnHit(object sender, Collider collider)
	{
		// Trigger colliders are ignored, so only solid colliders pop the balloon; any solid
		// collider pops it, but only a Body raises the pop count.
		if (collider.isTrigger)
		{
			return;
		}

		if (collider.tag == "Body")
		{
			BE_SessionDataLevel.NumBalloonPops++;
		}

		m_StateMachine.Trigger(BE_BalloonTrigger.StartHit);
	}

	
	private void OnTriggerEnter(Collider collider)
	{
		if (collider.tag == "Body" && BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.Dead)
		{
			m_StateMachine.Trigger(BE_BalloonTrigger.StartFlying);
		}
	}


	private void Update()
	{
		m_StateMachine.Update();
	}


	private void FlyingEnter()
	{
		m_Acceleration = AccelerationBase;
		BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.BalloonAppears);
	}


	private void FlyingExecute()
	{
		// Velocity is updated before position; with dt 0.02 the first frame adds 0.1962 to
		// velocity and moves about 0.0039 units.
		m_Velocity += m_Acceleration * Time.deltaTime;
		Vector2 delta = m_Velocity * Time.deltaTime;
		CSBalloon.Translate(delta.x, delta.y, 0.0f);
		CSPickup.Translate(delta.x, delta.y, 0.0f);
		TSBalloon.UpdatePosition();
		TSPickup.UpdatePosition();
	}


	private void FlyingExit()
	{

	}


	private void HitEnter()
	{
		BE_PoolManager.Instance.SpawnOneShotParticle(BE_OneShotParticle.BalloonExplode, BalloonCenter.position);
		BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.BalloonExplode);
		// Hides the balloon's parent and hands the pickup to physics, so it drops under gravity
		// while HitExecute keeps TSPickup in sync.
		CSBalloon.parent.gameObject.SetActive(false);
		CSPickup.rigidbody.isKinematic = false;
		CSPickup.rigidbody.useGravity = true;
		m_PickupFadeTimer = FadeDuration;
	}


	private void HitExecute()
	{
		TSPickup.UpdatePosition();

		m_PickupFadeTimer -= Time.deltaTime;
		if (m_PickupFadeTimer <= 0.0f)
		{
			gameObject.SetActive(false);
		}
	}


	private void HitExit()
	{

	}


	private void PickedEnter()
	{
		// After pickup the Y acceleration switches to AccelerationYAfterPickup, default 20. Only
		// CSBalloon keeps moving; the pickup stays where it was taken.
		m_Acceleration = new Vector2(AccelerationBase.x, AccelerationYAfterPickup);
		m_PickupFadeTimer = FadeDuration;
	}


	private void PickedExecute()
	{
		m_Velocity += m_Acceleration * Time.deltaTime;
		Vector2 delta = m_Velocity * Time.deltaTime;
		CSBalloon.Translate(delta.x, delta.y, 0.0f);
		TSBalloon.UpdatePosition();

		m_PickupFadeTimer -= Time.deltaTime;
		if (m_PickupFadeTimer <= 0.0f)
		{
			gameObject.SetActive(false);
		}
	}


	private void PickedExit()
	{

	}
}
