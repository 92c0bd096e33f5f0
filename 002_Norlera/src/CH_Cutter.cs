/*
 * Runs a pooled cutter that traces a looping Lissajous figure around a center, and that center
 * glides back and forth between two random waypoints near the scene middle. OnEnable resets the
 * state and picks the waypoints, sprite and loop frequencies. LateEnableCR then waits until the
 * end of the frame before it turns on colliders and manual mode and installs RandomMove as the
 * per-frame handler. A tap swaps the handler to SmoothMoveToCloset, which scores a point and
 * ditches the cutter to the pool on arrival. A static count of enabled cutters starts and stops
 * the shared fly-loop sound.
 */
using UnityEngine;

[RequireComponent(typeof(CH_PooledRigidbody))]
public class CH_Cutter : MonoBehaviour
{
	//
	// Static Variables
	//

	static int m_StaticLJIndex = 1;

	//
	// Public Variables
	//

	public float MoveDuration = 5.0f;
	/// <summary>
	/// Largest offset of the waypoints from the scene center: the first lies within WpSpread to the
	/// left and WpSpread/2 below it, the second within the same amounts to the right and above.
	/// </summary>
	public float WpSpread = 400;
	public Color EvilColor = Color.white;
	public Color TappedColor = Color.white;
	public string[] CutterNames = default(string[]);

	//
	// Private Variables
	//

	CH_Shadow m_Shadow = null;
	UISprite m_SprtGlow = null;
	PoolComponent m_PoolComponent = null;
	CH_PooledRigidbody m_PooledRigidbody = null;
	CH_Tappable m_Tappable = null;
	UISprite m_SprtIcon = null;
	/// <summary>
	/// Update only invokes this delegate, so changing state means assigning an empty lambda,
	/// RandomMove or SmoothMoveToCloset.
	/// </summary>
	System.Action m_UpdateHandler = () => {}; // For optimization
	Vector3 m_EndVelocity = default(Vector3);
	/// <summary>
	/// In RandomMove this is the 0..1 progress along the current leg; after a tap it counts seconds
	/// since the tap instead.
	/// </summary>
	float m_LerpValue = 0;
	/// <summary>
	/// Frequencies of the x and y sines in RandomMove; OnEnable always sets m_LJA to one less than
	/// m_LJB.
	/// </summary>
	int m_LJA = 0;
	int m_LJB = 0;
	float m_TimeOffset = 0;
	Vector3 m_FigureCenter = default(Vector3);
	Vector3 m_StartPos = default(Vector3);
	System.Collections.Generic.List<Vector3> m_WayPoints = default(System.Collections.Generic.List<Vector3>);
	int m_WpIndex = 0;
	Vector3 m_CurrentDestination = default(Vector3);

	/// <summary>
	/// Shared by all cutters: the loop sound starts when this goes from 0 to 1 and stops when it
	/// returns to 0.
	/// </summary>
	static int m_NumInGame = 0;

	void Awake()
	{
		m_WayPoints = new System.Collections.Generic.List<Vector3>();

		m_SprtIcon = transform
			.Find("Grp")
			.Find("SprtIcon")
			.GetComponent<UISprite>();

		m_PoolComponent = GetComponent<PoolComponent>();

		// Rigidbody Init
		m_PooledRigidbody = GetComponent<CH_PooledRigidbody>();
		m_PooledRigidbody.RBType = CH_PooledRigidbody.Type.Cutter;
		m_PooledRigidbody.OnKillTriggerEnterEvent += this.OnKillTriggerEnter;

		// Tappable Init
		m_Tappable = GetComponent<CH_Tappable>();
		// The tappable may sit on this object or on a child; it stays off until OnEnable.
		if (!m_Tappable)
			m_Tappable = GetComponentInChildren<CH_Tappable>();
		
		m_Tappable.enabled = false;

		// Glow Init
		m_SprtGlow = transform.Find ("SprtGlow")
			.GetComponent<UISprite>();
		
		// Shadow Init
		GameObject goShadow = new GameObject();
		goShadow.name = name + "_SHADOW";
		// The shadow is a separate object under the pool manager's Layer02, not a child of the
		// cutter.
		goShadow.transform.parent = CH_PoolManager.Instance.Layer02;
		m_Shadow = goShadow.AddComponent<CH_Shadow>();

		m_Shadow.SetSprite(m_SprtIcon.transform, m_SprtIcon.transform.parent);
		m_Shadow.enabled = false;

		// Colliders Init (MUST COME LAST!)
		m_PooledRigidbody.UpdateColliders();
		m_PooledRigidbody.OnCollisionEnterEvent += this.HandleCollisionStandard;

		// Event Subscription
		m_Tappable.TapEvent += this.TapHandler;

		// Every kill trigger only plays the cut sound; HandleKillPrb reads the rigidbody on the
		// other collider's parent and stays silent when that belongs to another cutter.
		GetComponentInChildren<CH_KillTrigger>().KillTriggerEvent += this.HandleKillPrb;
		GetComponentInChildren<CH_KillTrampoline>().KillTriggerEvent += this.HandleKill;
		GetComponentInChildren<CH_KillFly>().KillTriggerEvent += this.HandleKill;
	}

	void OnEnable()
	{
		if (m_NumInGame == 0)
		{
			CH_AudioManager.Instance.CuttersFlyLoop.AS.Play();
		}
		m_NumInGame++;
		m_WayPoints.Clear();

		// a and b are the coordinates of the scene center, which both waypoints are spread around.
		float a = CH_ScaleInfo.SceneWidth/2;
		float b = CH_ScaleInfo.SceneHeight/2;

		m_WayPoints.Add (new Vector3(
			Random.Range(a, a-WpSpread),
			Random.Range(b, b-WpSpread/2),
			0));
		m_WayPoints.Add (new Vector3(
			Random.Range(a, a+WpSpread),
			Random.Range(b, b+WpSpread/2),
			0));

		GetComponent<Rotator>().RotationSpeed = new Vector3(0, 0, Random.Range(720, 1000));

		// Integer Random.Range excludes its upper bound, so the index is always valid for a
		// non-empty CutterNames.
		m_SprtIcon.spriteName = "CH_Falling_"+CutterNames [Random.Range (0, CutterNames.Length)];
		m_SprtIcon.enabled = true;
		m_Shadow.enabled = true;
		m_SprtGlow.enabled = true;
		m_SprtGlow.color = EvilColor;
		m_Tappable.enabled = true;
		m_LerpValue = 0;
		m_WpIndex = 0;

		m_TimeOffset = Random.Range (0f, 1f);

		// Advances the shared index and wraps it into 2..5. It starts at 1, so the first enables
		// give pairs (1,2), (2,3), (3,4), (4,5), and then 6 wraps back to 2.
		m_StaticLJIndex++;

		if (m_StaticLJIndex > 5)
			m_StaticLJIndex = 2;

		m_LJB = m_StaticLJIndex;
		m_LJA = m_LJB-1;

		StartCoroutine(LateEnableCR());
	}

	System.Collections.IEnumerator LateEnableCR()
	{
		// Defers physics and movement by one frame; the enabled check covers a cutter that was
		// disabled in the meantime.
		yield return new WaitForEndOfFrame();
		
		if (enabled)
		{
			// Rigidbody
			m_PooledRigidbody.SetCollidersEnabled(true);
			m_PooledRigidbody.SetManualMode (true);
			// The first leg starts at the spawn position and heads to waypoint 0.
			m_FigureCenter = transform.localPosition;

			UpdateDestination(m_WayPoints[m_WpIndex]);

			m_UpdateHandler = this.RandomMove;
		}
	}

	void OnDisable()
	{
		m_NumInGame--;
		// The audio manager is checked here, unlike in OnEnable, before the loop is stopped.
		if (m_NumInGame == 0 && CH_AudioManager.Instance)
		{
			CH_AudioManager.Instance.CuttersFlyLoop.AS.Stop();
		}
		m_SprtIcon.enabled = false;
		m_Shadow.enabled = false;
		m_SprtGlow.enabled = false;
		m_Tappable.enabled = false;
	}

	void Update()
	{
		m_UpdateHandler();
	}
	
	void HandleKill(object sender, Collider other)
	{
		CH_AudioManager.Instance.CuttersCut.AS.Play();
	}

	void HandleKillPrb (object sender, Collider other)
	{
		if (other.transform.parent.GetComponent<CH_PooledRigidbody>().RBType!=CH_PooledRigidbody.Type.Cutter)
			CH_AudioManager.Instance.CuttersCut.AS.Play();
	}

	void HandleCollisionStandard (Collision collision)
	{
		// Override implementation: Do not destroy on hit floor!
	}

	void OnKillTriggerEnter(GameObject go)
	{
		// Override implementation: Do not disable manual mode!
	}
	
	void TapHandler()
	{
		CH_AudioManager.Instance.BoxTapped.AS.Play();
		// The current physics velocity is captured so that SmoothMoveToCloset can bend away from
		// it toward the closet.
		m_EndVelocity = m_PooledRigidbody.rigidbody.velocity;
		m_PooledRigidbody.SetManualMode (true);
		// Colliders are turned off so the flight to the closet is not blocked.
		m_PooledRigidbody.SetCollidersEnabled(false);

		m_SprtGlow.color = TappedColor;
		m_LerpValue = 0;
		m_UpdateHandler = this.SmoothMoveToCloset;
	}
	
	void OnArrivedInCloset()
	{
		CH_AudioManager.Instance.CuttersInCloset.AS.Play();

		CH_Controller.Instance.AddScore(1, transform.localPosition);
		m_UpdateHandler = () => {};

		m_PoolComponent.Ditch();
	}
	
	void RandomMove()
	{
		// Dividing by 1.6 slows the loop, and the random offset keeps cutters from moving in step.
		float time = Time.time/1.6f + m_TimeOffset;
		m_LerpValue += Time.deltaTime / MoveDuration;

		m_FigureCenter = Vector3.Lerp(m_StartPos, m_CurrentDestination, m_LerpValue);

		// x is a cosine of m_LJA*time and y a sine of m_LJB*time, which traces a closed loop of
		// radius 100 around m_FigureCenter; for LJA=1 and LJB=2 it is a figure eight.
		float x = Mathf.Sin ((m_LJA*time)+(Mathf.PI/2));
		float y = Mathf.Sin (m_LJB*time);

		float dist = 100;
		transform.localPosition = new Vector3 (x, y, 0) * dist + m_FigureCenter;

		if (m_LerpValue >= 1)
		{
			// With two waypoints the index alternates 0, 1, 0, so the center shuttles between them
			// indefinitely.
			m_WpIndex++;
			if (m_WpIndex == m_WayPoints.Count)
				m_WpIndex = 0;

			UpdateDestination(m_WayPoints[m_WpIndex]);
		}
	}
	
	void UpdateDestination(Vector3 newDest)
	{
		m_LerpValue = 0;
		
		// Each new leg starts from the current figure center and not from the transform, so the
		// loop does not jump.
		m_StartPos = m_FigureCenter;
		m_CurrentDestination = newDest;
	}
	
	void SmoothMoveToCloset()
	{
		m_LerpValue += Time.deltaTime;
		
		Vector3 closetDir = CH_Controller.Instance.ClosetTarget.position - transform.position;

		// A squared distance of 0.5 means the cutter is within about 0.71 world units of the
		// closet.
		if (closetDir.sqrMagnitude < 0.5f)
		{
			OnArrivedInCloset();
		}
		else
		{
			// Vector3.Lerp clamps its factor, so the heading starts halfway between the tapped
			// velocity and the closet direction and points straight at the closet after 0.5 s. The
			// result is not renormalized, so the first frames move slower than 10 units per
			// second.
			closetDir = Vector3.Lerp(m_EndVelocity.normalized, closetDir.normalized, 0.5f + m_LerpValue);
			// The spin speed grows with time since the tap: 720 degrees per second after 1 s.
			transform.Rotate(0, 0, m_LerpValue*Time.deltaTime*720, Space.Self);
			transform.Translate(closetDir*Time.deltaTime*10, Space.World);
		}
	}
}
