/*
 * Positions the in-game camera rig on a circle around the world's vertical axis and keeps it
 * following BE_Twiggy. Each LateUpdate runs the handlers registered in an UpdateHandler under the
 * LateUpdateHandlers keys. Start registers two of them. Prepare moves a hidden target object to
 * the hero and smooths angle and height offsets taken from the body's velocity. Place sets the
 * rig's height and distance, swings it around the origin by the hero's angle plus that offset, and
 * aims it at the target. Twiggy events add or remove a Shake handler that jitters the target, and
 * death or StartLandingAnimation removes every handler, leaving the rig where it last was.
 */
#define DEBUG

using System;
using UnityEngine;

[AddComponentMenu("Custom/BE/MainCamera")]
public class BE_MainCamera : MonoBehaviour 
{
	/// <summary>
	/// Keys under which the LateUpdate handlers are registered and removed; Start sets Prepare and
	/// Place, while Shake is added and removed at runtime by Twiggy events.
	/// </summary>
	private enum LateUpdateHandlers
	{
		Prepare,
		Shake,
		Place
	}

	public float Distance = 10.5f;
	public float Height = -2.0f;
	public float ShakeStrength = 1.0f;
	public Transform Cam;

	public float AngleSmoothing = 1.0f;
	public float AngleMultiplier = 3.0f;

	public float HeightSmoothing = 1.0f;
	public float HeightMultiplier = 0.5f;

	public float MaxTiltAngle = 5.0f;
	public float TiltSpeed = 2.0f;

	private UpdateHandler m_LateUpdateHandler;
	private float m_Angle;
	/// <summary>
	/// The hero's TS transform, read in Awake; Prepare copies its position to m_Target each frame.
	/// </summary>
	private Transform m_HeroPosition;
	/// <summary>
	/// Hidden object created in Start that the camera looks at; Shake translates it and Place moves
	/// it vertically by Height.
	/// </summary>
	private Transform m_Target;
	private float m_AngleOffset;
	private float m_HeightOffset;

	/// <summary>
	/// Seconds left of the collision shake, set to 0.2 on each collision.
	/// </summary>
	private float m_ColShakeTimer;

	private float m_LastAngle;

	private static BE_MainCamera m_Instance;

//--------------------------------------------------
	public float Angle
	{
		get
		{
			return m_Angle;
		}
	}

//--------------------------------------------------
	public static BE_MainCamera Instance
	{
		get
		{
			// Looks for an instance in the scene first and creates a new GameObject with this
			// component only when none is found, so callers always get a camera.
			if ( ! m_Instance)
			{
				// Search for existing instance.
				m_Instance = (BE_MainCamera)FindObjectOfType(typeof(BE_MainCamera));

				// Create new instance if one doesn't already exist.
				if (!m_Instance)
				{
					// Need to create a new GameObject to attach the singleton to.
					var singletonObject = new GameObject();
					m_Instance = (BE_MainCamera)singletonObject.AddComponent(typeof(BE_MainCamera));
					singletonObject.name = "BE_MainCamera";
				}
			}

			return m_Instance;
		}
	}

//--------------------------------------------------
	void OnDestroy()
	{
		Destroy(m_Instance);
		m_Instance = null;
	}

//--------------------------------------------------
	void Awake()
	{
		m_LateUpdateHandler = new UpdateHandler();

		// Falls back to the first Camera on this object or its children when none is assigned in
		// the inspector.
		if ( ! Cam)
			Cam = gameObject.GetComponentInChildren<Camera>().transform;

		// Subscribing here needs BE_Twiggy.Instance to be available during this Awake.
		m_HeroPosition = BE_Twiggy.Instance.TS;
		BE_Twiggy.Instance.BodyCollidedEvent += (Vector3 colDir) => 
		{
			// Each collision restarts the 0.2-second window, even if a shake is already running.
			m_ColShakeTimer = 0.2f;
			m_LateUpdateHandler.SetHandler((int)LateUpdateHandlers.Shake, () => 
			{
				m_ColShakeTimer -= Time.deltaTime;
				// The handler removes itself once the timer drops below zero, but it still applies
				// this frame's jitter.
				if (m_ColShakeTimer < 0.0f)
					m_LateUpdateHandler.RemoveHandler((int)LateUpdateHandlers.Shake);

				// Random.Range with int arguments excludes the upper bound, so each component lies
				// between -1.00 and 0.99 in steps of 0.01.
				Vector3 r = new Vector3(UnityEngine.Random.Range(-100, 100) / 100.0f, UnityEngine.Random.Range(-100, 100) / 100.0f, UnityEngine.Random.Range(-100, 100) / 100.0f);
				// Lerp from zero scales r by deltaTime * ShakeStrength, clamped at 1; e.g. at 60
				// fps with strength 1, the target moves at most about 0.017 units per axis.
				m_Target.Translate(Vector3.Lerp(Vector3.zero, r, Time.deltaTime * ShakeStrength));
			});
		};
		BE_Twiggy.Instance.TwiggyBrokenEngineEvent += () => 
		{
			// Unlike the collision shake, this one has no timer and runs until
			// TwiggyBrokenEngineExitEvent removes it.
			m_LateUpdateHandler.SetHandler((int)LateUpdateHandlers.Shake, () => 
			{
				Vector3 r = new Vector3(UnityEngine.Random.Range(-100, 100) / 100.0f, UnityEngine.Random.Range(-100, 100) / 100.0f, UnityEngine.Random.Range(-100, 100) / 100.0f);
				m_Target.Translate(Vector3.Lerp(Vector3.zero, r, Time.deltaTime * ShakeStrength));
			});
		};
		BE_Twiggy.Instance.TwiggyBrokenEngineExitEvent += () => 
		{
			m_LateUpdateHandler.RemoveHandler((int)LateUpdateHandlers.Shake);
		};
		BE_Twiggy.Instance.TwiggyDiedEvent += () => 
		{
			// On death all three handlers are removed, so the rig stops following and stays where
			// it was.
			m_LateUpdateHandler.RemoveHandler((int)LateUpdateHandlers.Prepare);
			m_LateUpdateHandler.RemoveHandler((int)LateUpdateHandlers.Shake);
			m_LateUpdateHandler.RemoveHandler((int)LateUpdateHandlers.Place);
		};
	}

//--------------------------------------------------
	void Start()
	{
		// Created before the handlers that use it are registered.
		m_Target = new GameObject().transform;
		m_LateUpdateHandler.SetHandler((int)LateUpdateHandlers.Prepare, OnFollowUpdate);
		m_LateUpdateHandler.SetHandler((int)LateUpdateHandlers.Place, OnTransformPlace);
	}

//--------------------------------------------------
	public void StartLandingAnimation()
	{
		// Removing every handler keeps Place from moving and turning this rig while the Landing
		// clip plays on Cam.
		m_LateUpdateHandler.RemoveHandler((int)LateUpdateHandlers.Prepare);
		m_LateUpdateHandler.RemoveHandler((int)LateUpdateHandlers.Shake);
		m_LateUpdateHandler.RemoveHandler((int)LateUpdateHandlers.Place);
		Cam.animation.Play("Landing");
	}

//--------------------------------------------------
	void Update()
	{
		OnUpdateInGame();
	}

//--------------------------------------------------
	void LateUpdate()
	{
		m_LateUpdateHandler.Update();
	}

//--------------------------------------------------
	void OnUpdateInGame()
	{
		Vector3 pos = transform.position;
		// Yaw of this rig around the world Y axis in degrees, taken from its X-Z position; e.g.
		// position (0, y, 10.5) gives atan2(10.5, 0) = 90 before wrapping.
		m_Angle = MathHelper.WrapAngle(Mathf.Atan2(pos.z, pos.x) * Mathf.Rad2Deg);
	}

//--------------------------------------------------
	void OnFollowUpdate()
	{
		m_Target.position = m_HeroPosition.position;

		float angleOffset;
		// Sideways velocity becomes a yaw offset, negated so the camera swings the other way; e.g.
		// velocity.x 2 with AngleMultiplier 3 aims for -6 degrees.
		angleOffset = BE_Twiggy.Instance.CS.rigidbody.velocity.x * -AngleMultiplier;
		// Lerp with deltaTime * AngleSmoothing moves the offset only part of the way each frame,
		// which eases sudden changes in velocity.
		m_AngleOffset = Mathf.Lerp(m_AngleOffset, angleOffset, Time.deltaTime * AngleSmoothing);

		float heightOffset;
		heightOffset = BE_Twiggy.Instance.CS.rigidbody.velocity.y * HeightMultiplier;
		m_HeightOffset = Mathf.Lerp(m_HeightOffset, heightOffset, Time.deltaTime * HeightSmoothing);
	}

//--------------------------------------------------
	void OnTransformPlace()
	{
		m_Target.Translate(0.0f, Height, 0.0f);

		// Before rotation the rig sits on the +Z axis at Distance; e.g. hero y 5, Height -2 and
		// m_HeightOffset 0.5 give y 2.5 and z 10.5.
		transform.position = new Vector3(0.0f, m_HeroPosition.position.y + Height - m_HeightOffset, Distance);

		// Angle around y, always 0 offset, this is rolling
		transform.rotation = Quaternion.identity;
		// Resetting the rotation first and then orbiting the origin places the rig at the hero's
		// angle plus the smoothed offset, whatever its pose was last frame.
		transform.RotateAround(Vector3.zero, Vector3.up, BE_Twiggy.Instance.Angle + m_AngleOffset);
		transform.LookAt(m_Target);
	}
}
