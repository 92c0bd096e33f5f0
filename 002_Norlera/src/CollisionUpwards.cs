using System;
using UnityEngine;

/// <summary>
/// Passes the collision messages of this collider on as an event, so a parent object can listen
/// to collisions of its children.
/// </summary>
public class CollisionUpwards : MonoBehaviour
{
	public event Action<object, Collision> OnCollisionEnterEvent = ( object sender, Collision collision ) => { };


	private void OnCollisionEnter( Collision collision )
	{
		if( enabled ) {
			OnCollisionEnterEvent( this, collision );
		}
	}
}
