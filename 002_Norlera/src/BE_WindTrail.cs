using UnityEngine;

/// <summary>
/// Attach this script to a game object with a TrailRenderer
/// It will start show a TrailRenderer, and get bigger and move
/// to the position for a WindParticle in the trail VFX
/// </summary>
[AddComponentMenu("Custom/BE/WindTrail")]
public class BE_WindTrail : MonoBehaviour {
	public float SpawnOffset = 4; // +/- distance from player
	public float Lifetime = 4;
	public float MaxDuration = 1;
	public float SpeedMult = 90;
	public float MinSpawnDelay;
	public float MaxSpawnDelay = 2;
	public float VerticalFrequency = 8;
	public float VerticalAmplitude = 4;
	public float WidthMin = .2f;
	public float WidthMax = .6f;
	
	private TrailRenderer m_Trail;
	private AudioSource m_AS;
	private float m_StartY;
	private float m_LifeValue;
	private float m_WindDirection;
	private bool m_IsStopped;
	
	private System.Action m_UpdateHandler;
	
	/// <summary>
	/// Trail's width
	/// </summary>
	public float Width
	{
		get { return m_Trail.startWidth; }
		set
		{
			m_Trail.startWidth = value;
			m_Trail.endWidth = value;
		}
	}
	
	/// <summary>
	/// Stop spawning new trails
	/// </summary>
	public void Stop()
	{
		m_IsStopped = true;
	}
	
	void Awake()
	{
		m_Trail = GetComponentInChildren<TrailRenderer>();
		
		m_Trail.time = MaxDuration;
		m_AS = GetComponentInChildren<AudioSource>();
	}
	
	void Start()
	{
		// The trail rotates against the sign of the sideways gravity; with zero gravity x, Sign
		// returns 1, so the direction is -1.
		m_WindDirection = -1f * Mathf.Sign(Physics.gravity.x);
		Restart();
	}
	
	void OnEnable()
	{
		// Each time the trail is shown it respawns SpawnOffset below the player's collision-space
		// height.
		m_StartY = BE_Twiggy.Instance.CS.position.y - SpawnOffset;
		transform.position =
			new Vector3(transform.position.x, m_StartY,  transform.position.z);
		m_LifeValue = 0;
		m_Trail.enabled = true;
		m_AS.Play();
	}
	void OnDisable()
	{
		if (m_AS != null)
			m_AS.Stop();
	}
	
	void Update()
	{
		// Life runs from 0 to 1 over Lifetime seconds; with Lifetime 4 and 60 frames a second,
		// each frame adds about 0.0042.
		m_LifeValue += Time.deltaTime / Lifetime;
		
		if (m_LifeValue > 1)
		{
			Restart();
			return;
		}
		
		// Sine over half a turn, so the width is WidthMin at birth and death and WidthMax at
		// mid-life.
		float weight = Mathf.Sin(m_LifeValue * Mathf.PI);
		
		// With the defaults the trail bobs up to 4 units either side of its start height and goes
		// through about 1.3 full waves per life.
		float y = m_StartY + Mathf.Sin(m_LifeValue * VerticalFrequency) * VerticalAmplitude;
		
		Width = Mathf.Lerp(WidthMin, WidthMax, weight);
		transform.position = new Vector3(transform.position.x, y, transform.position.z);
		// Rotates about the world y axis, so a trail parented off-centre swings around the tree at
		// SpeedMult degrees per second.
		transform.Rotate(0, m_WindDirection * SpeedMult * Time.deltaTime, 0, Space.World);
	}
	
	void Restart()
	{
		// Disabling runs OnDisable, which stops the audio until the delayed re-enable runs
		// OnEnable again.
		enabled = false;
		m_Trail.enabled = false;
		WaitManager.Instance.WaitAndCall(Random.Range(MinSpawnDelay,MaxSpawnDelay), () =>
		{
			// Once Stop has been called, the pending delayed call leaves the trail disabled for
			// good.
			if (!m_IsStopped)
				this.enabled = true;
		}, false);
	}
}
