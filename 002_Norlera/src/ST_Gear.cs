/*
 * A collectible that reports a pickup to ST_Controller and hides itself when the yellow ball hits
 * it. If a PoolComponent is present, its activate and deactivate events show or hide the object.
 */
using UnityEngine;

public class ST_Gear : MonoBehaviour
{
	private PoolComponent m_PC;
	
	void Awake()
	{
		m_PC = GetComponent<PoolComponent>();
		if(m_PC != null)
		{
			m_PC.ActivateEvent += PcActivateHandler;
			m_PC.DeactivateEvent += PcDeactivateHandler;
		}
	}
	
	void PcActivateHandler()
	{
		gameObject.SetActive(true);
	}
	
	void PcDeactivateHandler()
	{
		gameObject.SetActive(false);
	}
	
	
	void OnCollisionEnter(Collision col)
	{
		HandleHit(col.collider);
	}
	
	void HandleHit(Collider other)
	{
		if (other.tag == "ST_Ball")
		{
			// The ball type is read from the collider's parent, not from the collider itself.
			ST_PoolManager.ST_PoolTypeBalls ballType = other.transform.parent.GetComponent<ST_BallType>().BallType;
			if (ballType == ST_PoolManager.ST_PoolTypeBalls.YellowBall)
			{
				ST_Controller.Instance.CollectGear();	
				gameObject.SetActive(false);
			}
				
		}
	}
}
