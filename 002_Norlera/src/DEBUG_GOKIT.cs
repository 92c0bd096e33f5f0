/*
 * Empty MonoBehaviour: its Awake and Update hooks do nothing when Unity calls them.
 */
using UnityEngine;

public class DEBUG_GOKIT : MonoBehaviour 
{
	void Awake () 
	{
	}
	
	void Update () 
	{
	}
}
