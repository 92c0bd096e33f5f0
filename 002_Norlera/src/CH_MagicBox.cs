/*
 * When a solid collider with a non-kinematic rigidbody enters, plays a sound, puffs smoke at the
 * body, sets its x to Target's x and plays stars beside it.
 */
using UnityEngine;

public class CH_MagicBox : MonoBehaviour {
	
	public Transform Target;
	public bool isLeft = false;
	
	void OnTriggerEnter(Collider other) 
	{
		if (!other.isTrigger && other.attachedRigidbody != null && ! other.attachedRigidbody.isKinematic)
		{
			CH_AudioManager.Instance.PowerupTapped.AS.Play();
			
			//Smoke
			GameObject smoke = CH_PoolManager.Instance.Fetch(CH_PoolManager.CH_PoolElement.Smoke);
			smoke.transform.position = other.attachedRigidbody.transform.position;
			smoke.GetComponent<ParticleSystem>().Play();
			
			//Set Target Position
			other.attachedRigidbody.transform.SetX(Target.position.x);
	
			//Stars
			GameObject go = CH_PoolManager.Instance.Fetch(CH_PoolManager.CH_PoolElement.Stars);
			// isLeft true puts the stars one unit toward +x, false one unit toward -x; the 180
			// degree x turn mirrors them.
			go.transform.position = other.attachedRigidbody.transform.position - new Vector3(isLeft ? -1 : 1,0,0);
			go.transform.localRotation = Quaternion.Euler(isLeft ? 180 : 0, 90, 0);
			go.GetComponent<ParticleSystem>().Play();
		}
	}
}
