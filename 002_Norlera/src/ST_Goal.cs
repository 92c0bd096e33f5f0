/*
 * When the yellow ball enters the trigger, plays the goal particles and tells ST_Controller to
 * start the result.
 */
using UnityEngine;

public class ST_Goal : MonoBehaviour
{
	public ParticleSystem PSGoal;
	
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "ST_Ball")
		{
			if (other.transform.parent.GetComponent<ST_BallType>().BallType == ST_PoolManager.ST_PoolTypeBalls.YellowBall)
			{
				PSGoal.Play();
				ST_Controller.Instance.StartResult();
			}
		}
	}
}
