/*
 * Handles objects that enter a kill volume. The yellow ball respawns at its checkpoint through
 * ST_MainBall, and any other ball is killed. A nightmare-tagged object is killed only when this
 * trigger's parent has neither ST_NightmarePhysics nor ST_DeathCard.
 */
using UnityEngine;

public class ST_KillTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider collider)
	{
		if (collider.tag == "ST_Ball")
		{
			ST_PoolManager.ST_PoolTypeBalls ballType = collider.transform.parent.GetComponent<ST_BallType>().BallType;
			if (ballType == ST_PoolManager.ST_PoolTypeBalls.YellowBall)
			{
				ST_MainBall mb = collider.GetComponent<ST_MainBall>();
				mb.Respawn();
			}
			else
			{
				collider.GetComponent<ST_BallController>().Kill(false);
			}
		}
		if (collider.tag == "ST_Nightmare")
		{
			ST_NightmarePhysics npc = transform.parent.GetComponent<ST_NightmarePhysics>();
			ST_DeathCard dc = transform.parent.GetComponent<ST_DeathCard>();
			if (npc == null && dc == null)
			{
				ST_NightmarePhysics nightmarePhysics = collider.GetComponent<ST_NightmarePhysics>();
				nightmarePhysics.Kill();
			}
		}
		
	}
}
