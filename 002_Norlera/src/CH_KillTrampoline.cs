/*
 * When a collider enters, looks two parents up for a trampoline; if found, raises the kill event,
 * then kills it.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CH_KillTrampoline : MonoBehaviour {
	public event OnTriggerHandler KillTriggerEvent = (sender, other) => { };
	
	private void OnTriggerEnter(Collider other)
	{
		CH_Trampoline trampoline = other.transform.parent.parent.GetComponent<CH_Trampoline>();
		if (trampoline)
		{	
			KillTriggerEvent(this, other);
			trampoline.Kill();
		}
	}
}
