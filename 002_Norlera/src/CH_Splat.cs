/*
 * Component with empty Start and Update hooks, so attaching it adds no behavior.
 */
using UnityEngine;

public class CH_Splat : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
