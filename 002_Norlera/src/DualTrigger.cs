using System;
using UnityEngine;

/// <summary>
/// Raises one event when a collider enters this trigger and one when it leaves. A disabled
/// component raises nothing.
/// </summary>
public class DualTrigger : MonoBehaviour
{
	public event Action<Collider> EnterEvent = ( Collider other ) => { };
	public event Action<Collider> ExitEvent = ( Collider other ) => { };


	private void OnTriggerEnter( Collider other )
	{
		if( enabled ) {
			EnterEvent( other );
		}
	}


	private void OnTriggerExit( Collider other )
	{
		if( enabled ) {
			ExitEvent( other );
		}
	}
}
