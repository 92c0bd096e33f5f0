/*
 * Scene singleton trigger for colliders tagged CH_Item. While such a collider is inside, the
 * CH_Incoming component on its parent is disabled. On exit it is re-enabled only if the parent's
 * CH_PooledRigidbody is enabled.
 */
using UnityEngine;

public class CH_CameraTrigger : MonoBehaviour
{
	static CH_CameraTrigger m_Instance;
	public static CH_CameraTrigger Instance
	{
		get
		{
			if(!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(CH_CameraTrigger)) as CH_CameraTrigger;
			}
			return m_Instance;
		}
	}

	private void OnDestroy ()
	{
		m_Instance = null;
	}

	public Collider Trigger
	{
		get
		{
			// Uses the component's collider property, returning the Collider on this object.
			return collider;
		}
	}

    private void OnTriggerEnter(Collider collider)
    {
        if(collider.gameObject.tag == "CH_Item")
        {
            // CH_Incoming is looked up on the tagged collider's parent, not on the collider
            // itself.
            CH_Incoming incom = collider.transform.parent.GetComponent<CH_Incoming>();
			if(incom)
			{
            	incom.enabled = false;
			}
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if(collider.gameObject.tag == "CH_Item")
        {
            CH_Incoming incom = collider.transform.parent.GetComponent<CH_Incoming>();
			if(incom)
			{
				// The parent has to carry a CH_PooledRigidbody. While that component is disabled,
				// CH_Incoming stays off after the item leaves.
				if(collider.transform.parent.GetComponent<CH_PooledRigidbody>().enabled)
				{
            		incom.enabled = true;
				}
			}
        }
    }
}
