/*
 * Owns the object pools for particles, floating feedback and projectiles, and spawns pooled
 * objects at a given position. The Instance getter finds an existing manager in the scene or
 * creates one, so callers never need a reference of their own. Awake initialises all eleven pools
 * under one shared parent and builds a lookup from damage type to particle pool. Each Spawn method
 * fetches an object from its pool, places it, and then starts its particle system or hands it to
 * its own behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Custom/BE/PoolManager")]
public class BE_PoolManager: MonoBehaviour {
	
	// Singleton
	
	private static BE_PoolManager m_Instance;
	/// <summary>
	/// The manager is resolved lazily: the scene is searched first, and only if nothing is found
	/// does a new GameObject named PoolManager get the component. The ! test uses Unity's
	/// overloaded bool, so a destroyed manager counts as missing.
	/// </summary>
	public static BE_PoolManager Instance {
		get {
			if(!m_Instance) {
				m_Instance = (BE_PoolManager)FindObjectOfType(typeof(BE_PoolManager));
				if(!m_Instance) m_Instance = new GameObject{name = "PoolManager"}.AddComponent(typeof(BE_PoolManager)) as BE_PoolManager;
			} return m_Instance;
		}
	}
	void OnDestroy() {
		Destroy(m_Instance);
		m_Instance = null;
	}

	// Variables

	public PoolData ParticlePickup;
	public PoolData ParticleBalloonExplode;
	public PoolData ParticleSpiderwebBurst;
	public PoolData ParticleDamageWoodChips;
	public PoolData ParticleDamageMetalChips;
	public PoolData ParticleDamageRubber;
	public PoolData ParticleComboStars;
	public PoolData ParticleProjectileBurst;
	public PoolData ComboFeedback;
	public PoolData EnergyFeedback;
	public PoolData Projectile;
	
	private Transform m_PoolParent;
	
	/// <summary>
	/// Only wood, metal and rubber are mapped here. Any other damage type makes SpawnDamageParticle
	/// return null.
	/// </summary>
	private Dictionary<BE_DamageType, PoolData> m_PoolTypeDict = new Dictionary<BE_DamageType, PoolData>();
	
	/// <summary>
	/// The parent is created on first access at the origin with identity rotation and is reused on
	/// every later call.
	/// </summary>
	public Transform PoolParent {
		get {
			if(m_PoolParent == null) {
				m_PoolParent = new GameObject("PoolParent").transform;
				m_PoolParent.position = Vector3.zero;
				m_PoolParent.rotation = Quaternion.identity;
			}
			return m_PoolParent;
		}
	}
	
	// Lifecycle
	
	void Awake() {
		ParticlePickup.Init(PoolParent);
		ParticleBalloonExplode.Init(PoolParent);
		ParticleSpiderwebBurst.Init(PoolParent);
		ParticleDamageWoodChips.Init(PoolParent);
		ParticleDamageMetalChips.Init(PoolParent);
		ParticleDamageRubber.Init(PoolParent);
		ParticleComboStars.Init(PoolParent);
		ParticleProjectileBurst.Init(PoolParent);
		ComboFeedback.Init(PoolParent);
		EnergyFeedback.Init(PoolParent);
		Projectile.Init(PoolParent);
		
		m_PoolTypeDict.Add(BE_DamageType.WoodChips, ParticleDamageWoodChips);
		m_PoolTypeDict.Add(BE_DamageType.MetalChips, ParticleDamageMetalChips);
		m_PoolTypeDict.Add(BE_DamageType.Rubber, ParticleDamageRubber);
	}
	
	// Public methods
	
	public ParticleSystem SpawnOneShotParticle(BE_OneShotParticle particleType, Vector3 pos) {
		PoolComponent poolComp = null;
		// Types without a case here return null before any pool is touched, so callers must handle
		// a null particle.
		switch(particleType) {
		case BE_OneShotParticle.Pickup:
			poolComp = ParticlePickup.Fetch(); break;
		case BE_OneShotParticle.BalloonExplode:
			poolComp = ParticleBalloonExplode.Fetch(); break;
		case BE_OneShotParticle.SpiderwebBurst:
			poolComp = ParticleSpiderwebBurst.Fetch(); break;
		case BE_OneShotParticle.ProjectileBurst:
			poolComp = ParticleProjectileBurst.Fetch(); break;
		case BE_OneShotParticle.ComboStars:
			poolComp = ParticleComboStars.Fetch(); break;
		default:
			return null;
		}
		
		poolComp.transform.position = pos;
		ParticleSystem particle = poolComp.gameObject.GetComponent<ParticleSystem>();
		particle.Play();
		return particle;
	}

	/// <summary>
	/// Looks up the pool for the damage type, plays its particle system at pos and returns the
	/// BE_DamageParticle on the same object. It returns null when the type has no pool.
	/// </summary>
	public BE_DamageParticle SpawnDamageParticle(BE_DamageType damageType, Vector3 pos) {
		if(m_PoolTypeDict.ContainsKey(damageType)) {
			PoolComponent poolComp = m_PoolTypeDict[damageType].Fetch();
			poolComp.transform.position = pos;
			poolComp.gameObject.GetComponent<ParticleSystem>().Play();
			return poolComp.gameObject.GetComponent<BE_DamageParticle>();
		} return null;
	}
	
	public void SpawnComboFeedback(int score, Vector3 pos) {
		PoolComponent poolComp = ComboFeedback.Fetch();
		poolComp.transform.position = pos;
		// The fetched feedback object is placed first and then given the score it should show.
		poolComp.gameObject.GetComponent<ComboFeedback>().SetScore(score);
	}
	
	public void SpawnEnergyFeedback(Vector3 pos) {
		PoolComponent poolComp = EnergyFeedback.Fetch();
		poolComp.transform.position = pos;
	}
	
	public void SpawnProjectile(Vector3 pos, Vector3 m_ImpulseVector, Collider ignoredCollider) {
		// Position and impulse are not set here. Launch on the projectile places it, fires it and
		// skips collisions with ignoredCollider.
		PoolComponent poolComp = Projectile.Fetch();
		BE_Projectile proj = poolComp.gameObject.GetComponent<BE_Projectile>();
		proj.Launch(pos, m_ImpulseVector, ignoredCollider);
	}
}
