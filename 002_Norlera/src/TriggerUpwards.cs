using System;
using UnityEngine;

/// <summary>
/// Passes the trigger messages of this collider on as events, so a parent object can listen to
/// triggers of its children. A disabled component raises nothing.
/// </summary>
public class TriggerUpwards : MonoBehaviour
{
	public event Action<object, Collider> OnTriggerEnterEvent = ( object sender, Collider other ) => { };
	public event Action<object, Collider> OnTriggerExitEvent = ( object sender, Collider other ) => { };


	private void OnTriggerEnter( Collider other )
	{
		if( enabled ) {
			OnTriggerEnterEvent( this, other );
		}
	}


	private void OnTriggerExit( Collider other )
	{
		if( enabled ) {
			OnTriggerExitEvent( this, other );
		}
	}
}
