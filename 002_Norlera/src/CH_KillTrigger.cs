/*
 * When a collider enters, looks at its parent for a pooled rigidbody; if found, raises the kill
 * event, then kills it, passing this object.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CH_KillTrigger : MonoBehaviour 
{
	public event OnTriggerHandler KillTriggerEvent = (sender, other) => { };
	
	private void OnTriggerEnter(Collider other)
	{
		CH_PooledRigidbody rb = other.transform.parent.GetComponent<CH_PooledRigidbody>();
		if(rb != null)
		{	
			KillTriggerEvent(this, other);
			rb.Kill(this.gameObject);
		}
	}
}
