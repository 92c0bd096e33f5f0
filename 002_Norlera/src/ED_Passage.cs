/*
 * Links a passage to its Target. A Body entering calls the controller's PassageEnter, and
 * TargetPos gives the exit point beside the target.
 */
using UnityEngine;

public class ED_Passage : MonoBehaviour {

	const float XOffset = 0.5f;
	const float YOffset = -0.1f;
	
	public const float FreezeTime=1.0f;
	
	public ED_Passage Target;
	
	public bool IsRight = true;

	[HideInInspector]
	public bool FilterNextEnter = false;

	Vector3 m_Offset;
	
	void Awake () {
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		m_Offset = new Vector3(IsRight ? XOffset : -XOffset, YOffset, 0);
		FilterNextEnter = false;
	}
	
	void OnTriggerEnter (Collider other) {
		if (!FilterNextEnter && other.tag == "Body"){
			ED_Controller.Instance.PassageEnter(this);
			// Both ends are flagged so the body arriving at the target does not send it back. Each
			// flag clears when a Body leaves that trigger or the level resets.
			Target.FilterNextEnter = true;
			FilterNextEnter = true;
		}
	}

	void OnTriggerExit (Collider other) {
		if (other.tag == "Body"){
			FilterNextEnter = false;
		}
	}
	
	public Vector3 TargetPos(){
		return Target.transform.position + Target.m_Offset;
	}
	
	void ResetLevelHandler () {
		FilterNextEnter = false;
	}
}
