/*
 * Pulls candies toward a ball. A sphere trigger on the TriggerUpwards object records candies that
 * enter, and each physics step moves them toward the trigger's centre. Only a yellow ball attracts
 * candies unless the all-collect upgrade is on. The radius is chosen once from the range upgrade,
 * and candies leave the list on exit or when collected.
 */
using System.Collections.Generic;
using UnityEngine;

public class ST_CandyTrigger : MonoBehaviour
{
	public TriggerUpwards Trigger;

	public float AttractTime = 0.3f;

	public float BaseRange = 2.5f;
	public float UpgradedRange = 5.0f;

	private List<ST_Candy> m_CandiesInRange;
	private ST_PoolManager.ST_PoolTypeBalls m_BallType;
	private ST_ColorToggle m_ColorToggle;
	private SphereCollider m_SphereCollider;

	private void Awake()
	{
		m_CandiesInRange = new List<ST_Candy>();
		m_BallType = GetComponent<ST_BallType>().BallType;
		Trigger.OnTriggerEnterEvent += HandleTriggerEnter;
		Trigger.OnTriggerExitEvent += HandleTriggerExit;

		m_SphereCollider = Trigger.GetComponent<SphereCollider>();
	}

	private void Start()
	{
		// Set once at Start: 5 with the upgrade, otherwise 2.5. Later changes to the flag don't
		// resize the sphere.
		m_SphereCollider.radius = ST_Controller.Instance.UpgradeRange
			? UpgradedRange
			: BaseRange;
	}

	void FixedUpdate()
	{
		foreach (ST_Candy candy in m_CandiesInRange)
		{
			// SmoothDamp updates a local copy of the body's velocity, and MovePosition then moves
			// the body to the damped point.
			Vector3 velocity = candy.rigidbody.velocity;

			candy.rigidbody.MovePosition(Vector3.SmoothDamp(candy.transform.position, Trigger.transform.position, ref velocity, AttractTime));
		}
	}

	private void OnEnable()
	{
		m_SphereCollider.enabled = true;
	}

	private void OnDisable()
	{
		m_SphereCollider.enabled = false;
	}

	private void HandleTriggerEnter(object sender, Collider other)
	{
		if( other.tag == "ST_Candy" )
		{
			if (!ST_Controller.Instance.UpgradeAllCollectCandy
			    && m_BallType != ST_PoolManager.ST_PoolTypeBalls.YellowBall)
			{
				return;
			}

			// The candy component sits on the parent of the tagged collider. Subscribing lets
			// collected candies be removed from the list.
			ST_Candy candy = other.transform.parent.GetComponent<ST_Candy>();
			candy.CollectedEvent += CollectedHandler;
			
			m_CandiesInRange.Add(candy);
		}
	}
	
	private void HandleTriggerExit(object sender, Collider other)
	{
		if( other.tag == "ST_Candy")
		{
			if (!ST_Controller.Instance.UpgradeAllCollectCandy
			    && m_BallType != ST_PoolManager.ST_PoolTypeBalls.YellowBall)
			{
				return;
			}

			ST_Candy candy = other.transform.parent.GetComponent<ST_Candy>();
			candy.CollectedEvent -= CollectedHandler;
			
			m_CandiesInRange.Remove(candy);
		}
	}

	private void CollectedHandler(ST_Candy candy)
	{
		// Drops a collected candy so FixedUpdate stops moving it, even if it never leaves the
		// trigger.
		m_CandiesInRange.Remove(candy);
	}
}
