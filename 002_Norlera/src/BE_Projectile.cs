/*
 * A pooled projectile whose CS part is moved by physics, while UpdatePosition on the BE_TreeSpace
 * of TS is called every frame. Pool activation and deactivation switch the object on and off and
 * move its collider between layer 8 and layer 0. Any collision reported by a CollisionUpwards
 * child counts a hit when the other collider is tagged "Body". It shows a burst only if TS's first
 * child is being rendered, then ditches the projectile back to its pool.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/Projectile")]
[RequireComponent(typeof(PoolComponent))]
public class BE_Projectile : MonoBehaviour {
	
	// Variables

	public Transform TS;
	public Transform CS;

	private PoolComponent m_PoolComponent;
	private BE_TreeSpace m_TreeSpace;
	
	// Lifecycle
	
	void Awake() {
		m_PoolComponent = GetComponent<PoolComponent>();
		m_PoolComponent.ActivateEvent += ActivateHandler;
		m_PoolComponent.DeactivateEvent += DeactivateHandler;
		foreach(CollisionUpwards collision in CS.GetComponentsInChildren<CollisionUpwards>()) {
			collision.OnCollisionEnterEvent += OnChildCollisionEnter;
		}
		
		m_TreeSpace = TS.GetComponent<BE_TreeSpace>();
	}
	
	// Handlers
	
	private void ActivateHandler() {
		gameObject.SetActive(true);
		
		// Re-enable collider
		CS.GetComponentInChildren<Collider>().gameObject.layer = 8;
	}
	
	private void DeactivateHandler() {
		CS.GetComponentInChildren<Collider>().gameObject.layer = 0;
		
		// TS is parked at the origin while the projectile sits unused in the pool.
		TS.position = Vector3.zero;
		
		gameObject.SetActive(false);
	}
	
	void Update() {
		m_TreeSpace.UpdatePosition();
	}
	
	// Foreign methods
	
	public void Launch(Vector3 pos, Vector3 impulse, Collider ignoredCollider) {
		if(ignoredCollider != null) {
			Physics.IgnoreCollision(CS.GetComponentInChildren<Collider>(), ignoredCollider);
		}
		CS.position = pos;
		// Velocity is zeroed before the impulse, so a reused projectile does not keep speed left
		// over from its previous flight.
		CS.rigidbody.velocity = Vector3.zero;
		CS.rigidbody.AddForce(impulse, ForceMode.Impulse);
	}
	
	// Helper functions
	
	private void OnChildCollisionEnter(object sender, Collision collision) {
		if(collision.collider.tag == "Body") {
			BE_SessionDataLevel.NumBolsterHits++;
		}
		
		if(TS.GetChild(0).renderer.isVisible) {
			BE_PoolManager.Instance.SpawnOneShotParticle(BE_OneShotParticle.ProjectileBurst, TS.position);
		}
		
		m_PoolComponent.Ditch();		
	}
}
