/*
 * Starts tutorial step Index on first body contact, then disables its collider.
 */
using UnityEngine;

public class ED_TutorialTrigger : MonoBehaviour 
{
	public int Index = 1;
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Body")
		{
			ED_UITutorial.Instance.StartTutorial(Index);
			collider.enabled = false;
		}
	}
}
