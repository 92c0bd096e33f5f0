using UnityEngine;

/// <summary>
/// Class used to control Twiggy's particles.
/// </summary>
[AddComponentMenu("Custom/BE/Twiggy/Particles")]
public class BE_TwiggyParticles : MonoBehaviour
{
	#region Member fields
	
	/// <summary>
	/// Reference towards the smoke particle system.
	/// </summary>
	public ParticleSystem PsSmoke;

	/// <summary>
	/// Reference towards the electricity particle system.
	/// </summary>
	public ParticleSystem PsElectricity;

	/// <summary>
	/// Reference towards the gear loss particle system.
	/// </summary>
	public ParticleSystem PsLoseGears;

	/// <summary>
	/// Reference towards the dust particle system.
	/// </summary>
	public ParticleSystem PsDust;
		
	/// <summary>
	/// Whether smoke is active or not.
	/// </summary>
	private bool m_IsSmokeActive = true;
	
	#endregion
	
	#region MonoBehaviour Implementation
	
	/// <summary>
	/// Called right before the first frame is rendered.
	/// </summary>
	private void Start()
	{
		// PsLoseGears and PsDust are not asserted, so an unset reference only fails when they are
		// first used.
		DebugUtils.Assert(PsSmoke != null, "PsSmoke is not set");
		DebugUtils.Assert(PsElectricity != null, "PsElectricity is not set");
		
		// Particles initialization.
		PsSmoke.Stop();
		PsElectricity.Stop();
	}
	
	#endregion
	
	#region Particle Logic
	
	/// <summary>
	/// Checks whether or not to update Twiggy's particles.
	/// </summary>
	public void UpdateSmokeParticle()
	{
		if (m_IsSmokeActive)
		{
			float energyLevel = BE_SessionDataLevel.EnergyMeter;
			
			// Smoke plays below 75 energy and stops at 75 or above. The isPlaying checks avoid
			// restarting the system every frame.
			bool playSmoke = energyLevel < 75f && !PsSmoke.isPlaying;
			if (playSmoke)
				PsSmoke.Play();
	
			bool stopSmoke = energyLevel >= 75f && PsSmoke.isPlaying;
			if (stopSmoke)
				PsSmoke.Stop();
	
			// Emission rises as energy falls. For example, 74 gives 1 per second, 50 gives 2.5 and
			// 0 gives 7.5. The clamp to 10 is never reached from a value of 0 or above.
			if (energyLevel < 75f)
				PsSmoke.emissionRate = Mathf.Clamp((100f - (energyLevel + 25f)) / 10f, 1f, 10f); 
		}
	}
	
	/// <summary>
	/// Starts the electricity particles.
	/// </summary>
	public void StartElectricity()
	{
		PsElectricity.Play();
	}
	
	/// <summary>
	/// Stops the electricity particles.
	/// Also deactivates the smoke, because this will be used when Twiggy's engine breaks.
	/// </summary>
	public void StopElectricity()
	{
		PsElectricity.Stop();
		// Once cleared, this flag is never set back in this class, so smoke updates stay off for
		// the rest of the component's life.
		m_IsSmokeActive = false;	
	}
	
	/// <summary>
	/// Stops the smoke particle.
	/// </summary>
	public void StopSmoke()
	{
		PsSmoke.Stop();
	}

	/// <summary>
	/// Plays the losing gears particle system.
	/// </summary>
	public void PlayLoseGears()
	{
		PsLoseGears.Play();
	}

	/// <summary>
	/// Starts the dust particle at the specified position.
	/// </summary>
	/// <param name="pos">
	/// A <see cref="Vector3"/> specifying the position to play the particle system.
	/// </param>
	public void StartDust(Vector3 pos)
	{
		PsDust.transform.position = pos;
		PsDust.Play();
	}

	/// <summary>
	/// Stops the dust particle.
	/// </summary>
	public void StopDust()
	{
		PsDust.Stop();
	}
	
	#endregion
}
