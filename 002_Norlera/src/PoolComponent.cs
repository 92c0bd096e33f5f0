using System;
using UnityEngine;

/// <summary>
/// Marks an object as pooled by PoolData. Fetch calls Activate and Ditch hands the object back to
/// its pool, which calls Deactivate. Showing and hiding is up to the listeners of the events.
/// </summary>
public class PoolComponent : MonoBehaviour
{
	public event Action ActivateEvent = () => { };
	public event Action DeactivateEvent = () => { };
	public event Action<object> DitchEvent = ( object sender ) => { };

	private bool m_IsActive = true;


	public void Activate()
	{
		m_IsActive = true;
		ActivateEvent();
	}


	public void Deactivate()
	{
		m_IsActive = false;
		DeactivateEvent();
	}


	/// <summary>
	/// Returns the object to its pool. A second Ditch before the next Activate does nothing.
	/// </summary>
	public void Ditch()
	{
		if( !m_IsActive ) {
			return;
		}
		m_IsActive = false;
		DitchEvent( this );
	}
}
