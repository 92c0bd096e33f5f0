/*
 * Component on a trigger collider with a kill event whose default handler does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CH_KillFly : MonoBehaviour {
	public event OnTriggerHandler KillTriggerEvent = (sender, other) => { };
	
	private void OnTriggerEnter(Collider other)
	{

	}
}
