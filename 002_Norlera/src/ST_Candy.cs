/*
 * Collectible candy that offers itself to the controller when a ball touches it, by collision or
 * trigger. If the controller accepts it, the candy plays a pooled big or normal particle burst at
 * its position, raises CollectedEvent and hides itself. When pooled, the pool's activate and
 * deactivate events toggle the object.
 */
using UnityEngine;

public class ST_Candy : MonoBehaviour 
{
	public bool IsBig;

	public static uint BaseScore = 1;
	public static uint BigScore = 5;

	/// <summary>
	/// Starts with an empty handler, so it can be raised without a null check.
	/// </summary>
	public event System.Action<ST_Candy> CollectedEvent = (ST_Candy candy) => { };
	
	private PoolComponent m_PC;
	private TH_FakeShadow m_Shadow;
	
	private void Awake()
	{
		m_Shadow = GetComponentInChildren<TH_FakeShadow>();
		m_PC = GetComponent<PoolComponent>();
		
		if (m_PC != null) 
		{
			m_PC.ActivateEvent += PcActivateHandler;
			m_PC.DeactivateEvent += PcDeactivateHandler;
		}
	}
	
	public void SetShadowStatic(bool isStatic)
	{
		m_Shadow.Static = isStatic;
	}

	private void PcActivateHandler()
	{
		gameObject.SetActive(true);
	}
	
	private void PcDeactivateHandler()
	{
		gameObject.SetActive(false);
	}
	
	// Ball collision detection
	private void OnCollisionEnter(Collision col) 
	{
		HandleHit(col.collider);
	}
	
	//Ball trigger detection
	private void OnTriggerEnter(Collider other)
	{
		HandleHit(other);
	}
	
	private void HandleHit(Collider other)
	{
		if( other.tag == "ST_Ball" )
		{
			ST_PoolManager.ST_PoolTypeBalls type = other.transform.parent.GetComponent<ST_BallType>().BallType;

			// The controller decides from the ball type whether this candy counts. On false,
			// nothing happens and the candy stays.
			if (ST_Controller.Instance.TryCollectCandy(type, this))
			{
				ST_PoolManager.ST_PoolTypeParticles candyType = IsBig
					? ST_PoolManager.ST_PoolTypeParticles.CandyBig
					: ST_PoolManager.ST_PoolTypeParticles.CandyNormal;

				ParticleSystem candyCollect = ST_PoolManager.Instance.FetchParticleSystem(candyType).GetComponent<ParticleSystem>();
				candyCollect.transform.position = transform.position;
				candyCollect.Play();

				// Raised before hiding, so listeners such as attract triggers can drop this candy.
				CollectedEvent(this);
				
				gameObject.SetActive(false);
			}
		}
	}
}
