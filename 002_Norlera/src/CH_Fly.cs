/*
 * Runs a pooled fly that loops in a pulsing Lissajous pattern around a center. The center moves to
 * a random point near the scene middle and then on to the pan once the dish has food.
 * FlyAwayWithIngredient can send it off to an escape point carrying an ingredient. OnEnable resets
 * state, waypoints and loop frequencies; LateEnableCR waits until the end of the frame, then turns
 * on colliders, the trail and UpdateMovingTowardsDest. Tapping calls Kill, which scores, turns
 * manual mode off, releases any carried ingredient and shows the dead sprite. A dead or carrying
 * fly that enters a kill trigger is ditched to the pool. A static count of living flies drives the
 * buzzing loop and the session statistics.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CH_PooledRigidbody))]
public class CH_Fly : MonoBehaviour
{
	/// <summary>
	/// OnEnable sets Flying, FlyAwayWithIngredient sets Carrying, and Kill sets Dead.
	/// </summary>
	public enum State {Flying, Carrying, Dead};
	
	//
	// Static Variables
	//
	
	static int m_StaticLJIndex = 1;
	
	//
	// Public Variables
	//
	
	public float ToDishDuration = 3.0f;
	public float TrailTime = 1;

	//
	// Private Variables
	//

	State m_State = State.Flying;
	/// <summary>
	/// Count of enabled flies shared by all instances; OnEnable increments it, OnDisable decrements
	/// it, and OnDestroy resets it to zero.
	/// </summary>
	static int m_LivingFlies = 0;
	int m_LJA = 0;
	int m_LJB = 0;
	CH_Shadow m_Shadow = null;
	PoolComponent m_PoolComponent = null;
	CH_PooledRigidbody m_PooledRigidbody = null;
	CH_Tappable m_Tappable = null;
	UISprite m_SprtIcon = null;
	UISpriteAnimation m_SprtAnimIcon = null;
	TrailRenderer m_Trail = null;
	System.Action m_UpdateHandler = () => {}; // For optimization
	float m_LerpValue = 0;
	float m_TimeOffset = 0;
	Vector3 m_FigureCenter = default(Vector3);
	Vector3 m_StartPos = default(Vector3);
	Vector3 m_WayPoint1 = default(Vector3);
	Vector3 m_WayPoint2 = default(Vector3);
	Vector3 m_WayPointEscape = default(Vector3);
	Vector3 m_CurrentDestination = default(Vector3);
	/// <summary>
	/// Set on enable so that the first movement frame takes the fly's actual position as the start
	/// of its first leg.
	/// </summary>
	bool m_NewStartPos = true;
	
	CH_Ingredient m_IngrCarrying = null;

	void Awake()
	{
		m_SprtIcon = transform
			.Find("SprtAnimParent")
			.Find ("SprtIcon")
			.GetComponent<UISprite>();

		m_SprtAnimIcon = m_SprtIcon.GetComponent<UISpriteAnimation>();

		m_PoolComponent = GetComponent<PoolComponent>();

		// Rigidbody Init
		m_PooledRigidbody = GetComponent<CH_PooledRigidbody>();
		m_PooledRigidbody.RBType = CH_PooledRigidbody.Type.Fly;
		m_PooledRigidbody.OnKillTriggerEnterEvent += this.OnKillTriggerEnter;

		m_Trail = transform.Find ("Trail")
			.GetComponent< TrailRenderer >();
		
		// Tappable Init
		m_Tappable = GetComponent<CH_Tappable>();
		if (!m_Tappable)
			m_Tappable = GetComponentInChildren<CH_Tappable>();
		
		m_Tappable.enabled = false;

		// Shadow Init
		GameObject goShadow = new GameObject();
		goShadow.name = name + "_SHADOW";
		goShadow.transform.parent = CH_PoolManager.Instance.Layer02;
		m_Shadow = goShadow.AddComponent<CH_Shadow>();

		// The shadow follows the animation parent of the icon rather than the icon itself.
		m_Shadow.SetSprite(m_SprtIcon.transform.parent, m_SprtIcon.transform.parent.parent);
		m_Shadow.enabled = false;
		
		// Colliders Init (MUST COME LAST!)
		m_PooledRigidbody.UpdateColliders();
		m_PooledRigidbody.OnCollisionEnterEvent += this.HandleCollisionStandard;
		
		// Event Subscription
		m_Tappable.TapEvent += this.TapHandler;
		// When the dish reports an empty pan, an enabled, still-flying fly starts a new leg back
		// to waypoint 1.
		CH_Dish.Instance.PanEmptyEvent += () => {
			if (enabled && m_State == State.Flying)
				UpdateDestination(m_WayPoint1);
		};
	}
	
	void OnDestroy()
	{
		m_UpdateHandler = () => {};
		m_LivingFlies = 0;
	}

	void OnEnable()
	{
		if (m_LivingFlies == 0 && CH_AudioManager.Instance!=null)
		{
			CH_AudioManager.Instance.FlyLoop.AS.Play();
		}

		m_LivingFlies++;
		// Reports the updated count of living flies to the level session data.
		CH_SessionDataLevel.RegisterFliesAlive(m_LivingFlies);
				
		m_SprtIcon.enabled = true;
		m_SprtAnimIcon.enabled = true;
		m_Shadow.enabled = true;
		m_Tappable.enabled = true;
		m_LerpValue = 0;
		// Resets the normal animation, since FlyAwayWithIngredient switches both sprites to the
		// steal animation.
		m_SprtAnimIcon.namePrefix = "CH_Fly0";
		m_Shadow.SprtAnimShadow.namePrefix = "CH_Fly0";
		m_State = State.Flying;

		// Setup Flying Fly :3

		m_WayPoint1 = new Vector3 (
			Random.Range(CH_ScaleInfo.SceneWidth/2-400, CH_ScaleInfo.SceneWidth/2+400),
			Random.Range(CH_ScaleInfo.SceneHeight/2-200, CH_ScaleInfo.SceneHeight/2+200),
			0);

		// Waypoint 2 is the pan center, converted by CH_ScaleInfo.WorldToLBScene with z forced to
		// 0.
		m_WayPoint2 = (Vector3)CH_ScaleInfo.WorldToLBScene(CH_Goal.Instance.OriginalPanCenter);
		m_WayPoint2 = new Vector3(
			m_WayPoint2.x,
			m_WayPoint2.y,
			0);

		// Escape point at x = -200 and 200 below SceneHeight, the target of a fly carrying an
		// ingredient.
		m_WayPointEscape = new Vector3 (
			-200,
			CH_ScaleInfo.SceneHeight-200,
			0);

		m_CurrentDestination = m_WayPoint1;

		m_TimeOffset = Random.Range (0f, 1f);

		// Same wrapping as in the cutter: the index stays in 2..5, and m_LJA is always m_LJB - 1.
		m_StaticLJIndex++;

		if (m_StaticLJIndex > 5)
			m_StaticLJIndex = 2;

		m_LJB = m_StaticLJIndex;
		m_LJA = m_LJB-1;

		// ----

		m_NewStartPos = true;

		StartCoroutine(LateEnableCR());
	}

	System.Collections.IEnumerator LateEnableCR()
	{
		yield return new WaitForEndOfFrame();
		
		if (enabled)
		{
			// Rigidbody
			m_PooledRigidbody.SetCollidersEnabled(true);
			m_PooledRigidbody.SetManualMode (true);


			// Trail
			m_Trail.enabled = true;
			// Kill and OnDisable set the trail time to 0, so it is restored here.
			m_Trail.time = TrailTime;

			m_UpdateHandler = this.UpdateMovingTowardsDest;
		}
	}
	
	void OnDisable()
	{
		m_LivingFlies--;
		if (m_LivingFlies == 0 && CH_AudioManager.Instance!=null)
		{
			CH_AudioManager.Instance.FlyLoop.AS.Stop();
		}

		m_Trail.time = 0;
		m_Trail.enabled = false;

		m_SprtIcon.enabled = false;
		m_SprtAnimIcon.enabled = false;
		m_Shadow.enabled = false;
		m_Tappable.enabled = false;
		m_UpdateHandler = () => {};

		// A carried ingredient is killed through its rigidbody, with this fly passed as the
		// source.
		if (m_IngrCarrying!=null)
		{
			m_IngrCarrying.GetComponent<CH_PooledRigidbody>().Kill(gameObject);
			m_IngrCarrying = null;
		}
	}

	/// <summary>
	/// Returns the spawned ingredient, which follows the fly, or null for an ingredient type of
	/// None. In both cases the fly switches to Carrying and starts a leg toward the escape point.
	/// </summary>
	public CH_Ingredient FlyAwayWithIngredient(CH_IngredientData ingrData)
	{
		m_State = State.Carrying;

		if(ingrData.IngredientType== Norlera.Model.Chef.Ingredient.None)
		{
			m_IngrCarrying = null;
		}
		else
		{
			m_IngrCarrying = CH_Spawner.Instance.SpawnIngredientAt(ingrData, transform.position, Vector3.zero);
			m_IngrCarrying.StartFollowing(transform);
		}


		UpdateDestination(m_WayPointEscape);

		m_SprtAnimIcon.namePrefix = "CH_FlySteal0";
		m_Shadow.SprtAnimShadow.namePrefix = "CH_FlySteal0";

		CH_AudioManager.Instance.FlyLaugh.AS.Play();

		return m_IngrCarrying;
	}

	void UpdateMovingTowardsDest()
	{
		if (m_NewStartPos)
		{
			m_NewStartPos = false;
			m_StartPos = transform.localPosition;
		}

		// The previous x is kept so the sprite can be flipped to face the direction of travel.
		float lastX = transform.localPosition.x;

		float time = Time.time + m_TimeOffset;
		// A leg takes ToDishDuration seconds. Vector3.Lerp clamps, so the center holds at the
		// destination while m_LerpValue keeps growing.
		m_LerpValue += Time.deltaTime / ToDishDuration;

		m_FigureCenter = Vector3.Lerp(m_StartPos, m_CurrentDestination, m_LerpValue);

		float x = Mathf.Sin ((m_LJA*time)+(Mathf.PI/2));
		float y = Mathf.Sin (m_LJB*time);

		// The loop radius pulses between 25 (sin = -1) and 125 (sin = 1).
		float dist = (Mathf.Sin(time*3)+1.5f) * 50f;
		transform.localPosition = new Vector3 (x, y, 0) * dist + m_FigureCenter;

		// Flips the fly when it moves left while its x scale is positive, or right while it is
		// negative; the shadow is flipped to match.
		if (lastX > transform.localPosition.x && transform.localScale.x > 0
		    || lastX < transform.localPosition.x && transform.localScale.x < 0)
		{
			transform.localScale = Vector3.Scale(transform.localScale, new Vector3(-1f, 1f, 1f));
			m_Shadow.transform.localScale = Vector3.Scale(m_Shadow.transform.localScale, new Vector3(-1f, 1f, 1f));
		}

		// The fly leaves waypoint 1 for the pan only after reaching it. Because this runs every
		// frame, it leaves as soon as food appears in the dish. Reaching the pan or the escape
		// point triggers nothing here.
		if (CH_Dish.Instance!=null && m_LerpValue >= 1)
		{
			if (m_CurrentDestination == m_WayPoint1 && CH_Dish.Instance.FoodInDish)
			{
				UpdateDestination(m_WayPoint2);
			}
		}
	}

	void UpdateDestination(Vector3 newDest)
	{
		m_LerpValue = 0;

		m_StartPos = m_FigureCenter;
		m_CurrentDestination = newDest;
	}

	void Update()
	{
		m_UpdateHandler();
	}

	void Start()
	{
	}

	void HandleCollisionStandard (Collision collision)
	{
		// Override implementation: Do not destroy on hit floor!
	}

	void OnKillTriggerEnter(GameObject go)
	{
		// A flying fly ignores kill triggers; only a dead or carrying one is ditched.
		if (m_State == State.Dead || m_State == State.Carrying)
			m_PoolComponent.Ditch();
    }
    
    void TapHandler()
    {
		CH_AudioManager.Instance.FlyDead.AS.Play();
		Kill();
    }

	public void Kill()
	{
		m_Tappable.enabled = false;
		
		// Score
		CH_Controller.Instance.TappedFly(transform.localPosition);
		
		// Trail
		m_Trail.time = 0;
		m_Trail.enabled = false;
		
		// Turn off manual mode
		m_PooledRigidbody.SetManualMode (false);
		
		// Stops all scripted movement, so the loop no longer sets the position.
		m_UpdateHandler = () => {};
		
		// Unlike OnDisable, Kill releases the carried ingredient through StopFollowing instead of
		// killing it.
		if (m_State == State.Carrying && m_IngrCarrying != null)
		{
			m_IngrCarrying.StopFollowing();
			m_IngrCarrying = null;
		}

		m_SprtAnimIcon.enabled = false;
		m_Shadow.SprtAnimShadow.enabled = false;
		
		// The animations are off, so both sprites stay on the static dead frame.
		m_SprtIcon.spriteName = "CH_FlyDead";
		m_Shadow.SprtShadow.spriteName = "CH_FlyDead";
		
		m_State = State.Dead;
	}
}
