using UnityEngine;

/// <summary>
/// Prewarm runs a particle system through one cycle ahead of time and leaves it stopped and empty,
/// so its first Play costs nothing extra.
/// </summary>
public static class ParticleSystemExtensions
{
	public static void Prewarm( this ParticleSystem ps )
	{
		ps.Simulate( ps.duration );
		ps.Stop();
		ps.Clear();
	}
}
