/*
 * Any player impact trigger entering this hazard starts the ragdoll for that body part.
 */
using UnityEngine;

public class ED_KillTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			var impactTrigger = other.GetComponent<ED_ImpactTrigger>();
			if(impactTrigger != null)
			{
				ED_Controller.Instance.StartRagdoll(impactTrigger.Part);
			}
		}
	}
}
