/*
 * Ties a pooled particle system to its pool. Activation restores looping and the emission rate
 * saved in Awake, StopEmitting turns both off, and LateUpdate ditches the object back to the pool
 * once no particles remain alive.
 */
using UnityEngine;


[AddComponentMenu("Custom/BE/DamageParticle")]
[RequireComponent(typeof(PoolComponent))]
[RequireComponent(typeof(ParticleSystem))]
public class BE_DamageParticle : MonoBehaviour
{
	private PoolComponent m_PoolComponent;

	private float m_OriginalEmissionRate;


	private void Awake()
	{
		m_PoolComponent = GetComponent<PoolComponent>();
		m_PoolComponent.ActivateEvent += ActivateHandler;
		m_PoolComponent.DeactivateEvent += DeactivateHandler;

		// Saved once, so it can be restored after StopEmitting sets the rate to zero.
		m_OriginalEmissionRate = particleSystem.emissionRate;
	}


	private void ActivateHandler()
	{
		particleSystem.loop = true;
		particleSystem.emissionRate = m_OriginalEmissionRate;
	}


	private void DeactivateHandler()
	{
		particleSystem.Stop();
	}


	private void LateUpdate()
	{
		// IsAlive(false) checks only this system and ignores child systems.
		if ( particleSystem != null && !particleSystem.IsAlive(false) )
		{
			m_PoolComponent.Ditch();
		}
	}


	public void StopEmitting()
	{
		if ( particleSystem != null )
		{
			particleSystem.loop = false;
			particleSystem.emissionRate = 0.0f;
		}
	}
}
