/*
 * Becomes the main ball's active checkpoint the first time a yellow ball enters its trigger, then
 * unsubscribes so later entries change nothing.
 */
using UnityEngine;

public class ST_Checkpoint : MonoBehaviour
{
	public TriggerUpwards Trigger;
	public Transform SpawnPoint;
	
	private void Awake()
	{
		Trigger.OnTriggerEnterEvent += TriggerEnterHandler;
	}

	private void TriggerEnterHandler(object sender, Collider other)
	{
		if( other.tag == "ST_Ball")
		{
			if (other.transform.parent.GetComponent<ST_BallType>().BallType == ST_PoolManager.ST_PoolTypeBalls.YellowBall)
			{
				ST_Controller.Instance.MainBall.ActiveCheckpoint = this;
				Trigger.OnTriggerEnterEvent -= TriggerEnterHandler;
			}
		}
	}
}
