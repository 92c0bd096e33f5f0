/*
 * At Start, sets local x to half its x scale minus half the scene width, truncated to int.
 */
using UnityEngine;

public class CH_PositionModifier : MonoBehaviour {
	void Awake()
	{
	}
	
	void Start() 
	{	
		int offscreen = (int)(-1 * CH_ScaleInfo.SceneWidth / 2 + this.transform.localScale.x/2);
		this.transform.localPosition = new Vector3(offscreen, this.transform.localPosition.y, this.transform.localPosition.z);
	}
}
