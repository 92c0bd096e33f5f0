using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GetComponentsInChildren that skips the top levels of the hierarchy.
/// </summary>
public static class ComponentExtensions
{
	/// <summary>
	/// Components of type T on c and its descendants that lie at least minDepth levels below c
	/// (0 takes c itself, 1 starts at its children), in hierarchy order. Inactive objects count
	/// only when includeInactive is true.
	/// </summary>
	public static T[] GetComponentsInChildren<T>( this Component c, int minDepth, bool includeInactive = false ) where T : Component
	{
		List<T> result = new List<T>();
		Collect( c.transform, 0, minDepth, includeInactive, result );
		return result.ToArray();
	}


	private static void Collect<T>( Transform t, int depth, int minDepth, bool includeInactive, List<T> result ) where T : Component
	{
		if( !includeInactive && !t.gameObject.activeInHierarchy ) {
			return;
		}
		if( depth >= minDepth ) {
			result.AddRange( t.GetComponents<T>() );
		}
		for( int i = 0; i < t.childCount; i++ ) {
			Collect( t.GetChild( i ), depth + 1, minDepth, includeInactive, result );
		}
	}
}
