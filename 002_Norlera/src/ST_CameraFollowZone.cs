/*
 * Trigger volume that switches the stomp camera to fast tracking while a yellow ball is inside and
 * back to normal tracking on exit. Other balls and colliders are ignored.
 */
using UnityEngine;

public class ST_CameraFollowZone : MonoBehaviour 
{
	private void OnTriggerEnter(Collider other)
	{
		if( other.tag == "ST_Ball" )
		{
			if (other.transform.parent.GetComponent<ST_BallType>().BallType == ST_PoolManager.ST_PoolTypeBalls.YellowBall)
			{
				ST_Controller.Instance.StompCamera.StartFastTrack();
			}
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if( other.tag == "ST_Ball" )
		{
			if (other.transform.parent.GetComponent<ST_BallType>().BallType == ST_PoolManager.ST_PoolTypeBalls.YellowBall)
			{
				ST_Controller.Instance.StompCamera.StopFastTrack();
			}
		}
	}
	
	private void OnEnable()
	{
		// The collider follows the component's enabled state, so a disabled zone raises no
		// triggers.
		collider.enabled = true;
	}
	
	private void OnDisable()
	{
		collider.enabled = false;
	}
}
