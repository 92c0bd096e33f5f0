using UnityEngine;

/// <summary>
/// Marker for where Edison appears and which way he faces.
/// </summary>
public class ED_SpawnPoint : MonoBehaviour 
{
	// Whether Edison should spawn facing right or left
	public bool ToTheRight = true;

    public ParticleSystem PSAppear; // Appearance particle system
}
