/*
 * Follows the main ball from a fixed offset and angle, moving the camera once per LateUpdate. Its
 * behaviour is switched by swapping one delegate between a no-op, normal tracking and fast
 * tracking. Events from the player's ball controller freeze or resume height tracking, snap the
 * camera to the respawn point, and stop following while the ball is dying.
 */
using UnityEngine;

public class ST_Camera : MonoBehaviour
{
	private Transform m_Target;

	[Compact]
	public Vector3 TargetOffset = new Vector3(0.0f, 20.0f, -20.0f);
	public float SmoothTime = 0.3f;
	public float ShakeStrength = 1.5f;
	[Compact]
	public Vector3 Rotation = new Vector3(50.0f, 0.0f, 0.0f);

	private Vector3 m_Velocity = Vector3.zero;
	
	private float m_Height;

	private Transform ShakeHelper { get; set; }
	private GoTweenConfig m_ShakeConfig;

	/// <summary>
	/// Starts as a no-op, so the camera stays put until BallAliveEvent or a fast-track call
	/// installs a tracking method.
	/// </summary>
	private System.Action m_LateUpdateHandler = () => {};
	
	private ST_BallController m_Player;
	private bool m_TrackHeight { get; set; }

	public void StopFollowing()
	{
		m_LateUpdateHandler = () => { };
	}
	
	public void StartFastTrack()
	{
		m_LateUpdateHandler = FastTrackPlayer;
	}

	public void StopFastTrack()
	{
		m_LateUpdateHandler = TrackPlayer;
	}
	
	#region Unity implementation
	
	private void LateUpdate()
	{
		m_LateUpdateHandler();
	}
	
	private void TrackPlayer()
	{
		Vector3 playerPos = m_Target.position;
		
		// While the ball is airborne, m_Height keeps the last grounded y, so jumps don't move the
		// camera vertically. For example, a ball grounded at y 2 gives a target y of 2 + 20 = 22
		// with the default offset.
		if (m_TrackHeight)
		{
			m_Height = playerPos.y;
		}
		
		Vector3 target = new Vector3(playerPos.x, m_Height, playerPos.z) + TargetOffset;
		
		// ShakeHelper's position is added on top of the smoothed point. It starts at zero, so it
		// adds nothing unless something moves it.
		transform.position =
			Vector3.SmoothDamp(transform.position, target, ref m_Velocity, SmoothTime) +
			ShakeHelper.position;
	}

	private void FastTrackPlayer()
	{
		Vector3 playerPos = m_Target.position;
		
		// Uses the ball's full position, including height, and a fixed 0.1 s smooth time instead
		// of SmoothTime.
		Vector3 target = playerPos + TargetOffset;

		transform.position =
			Vector3.SmoothDamp(transform.position, target, ref m_Velocity, 0.1f) +
			ShakeHelper.position;
	}

	private void Awake()
	{
		transform.rotation = Quaternion.Euler(Rotation);
		
		ShakeHelper = new GameObject("ShakeHelper").transform;
		
		// Make sure it starts in a reasonable position
		ShakeHelper.position = Vector3.zero;

		// Setup shake tween template
		m_ShakeConfig = new GoTweenConfig();
		m_ShakeConfig.addTweenProperty(new ShakeTweenProperty(new Vector3(0.0f, ShakeStrength, 0.0f), GoShakeType.Position, 1, true));

		// ST_Controller.Instance and its main ball must already exist when this Awake runs.
		m_Player = ST_Controller.Instance.MainBall.BallController;
		m_Target = m_Player.transform;

		m_Player.BallInTheAirEvent += () =>
		{
			m_TrackHeight = false;
		};

		m_Player.BallLandedEvent += () =>
		{
			m_TrackHeight = true;
			// Resample the height on landing so the camera settles at the new ground level.
			m_Height = m_Target.position.y;
		};

		m_Player.BallAliveEvent += () =>
		{
			// Snap to the respawn point first, so the camera doesn't glide there from where the
			// ball died.
			ToPlayerSpawn();
			m_LateUpdateHandler = TrackPlayer;
			m_TrackHeight = true;
		};

		m_Player.BallDyingStartEvent += () =>
		{
			m_LateUpdateHandler = () => {};
		};
	}

	private void Start()
	{
		ToPlayerSpawn();
		camera.transparencySortMode = TransparencySortMode.Orthographic;
	}

	private void ToPlayerSpawn()
	{
		// Places the camera instantly at respawn plus offset and sets the tracked height to the
		// respawn y.
		transform.position = m_Player.RespawnPos + TargetOffset;
		m_Height = m_Player.RespawnPos.y;
	}

	private void OnDestroy()
	{
		// Stops any tweens still targeting the helper once the camera is gone.
		Go.killAllTweensWithTarget(ShakeHelper);
	}

	#endregion
}
