/*
 * Ties the player ball to its active checkpoint: Awake seeds the respawn position, and Respawn
 * returns the ball there. The jump handler tries a jump break, when that upgrade is owned, before
 * it tries a jump.
 */
using UnityEngine;

public class ST_MainBall : MonoBehaviour
{
	public ST_Checkpoint ActiveCheckpoint;
	public ST_BallController BallController;
	public float JumpForce = 17.8f;
	public float JumpBreakForce = 20f;
	
	public bool CanJump = true;
		

	
	void Awake()
	{
		BallController.RespawnPos = ActiveCheckpoint.SpawnPoint.position;
	}
	
	public void Respawn()
	{
		BallController.Respawn(ActiveCheckpoint.SpawnPoint.position);
	}
	
	public void JumpButtonHandler()
	{
		if (CanJump)
		{
			if (ST_Controller.Instance.UpgradeJumpBreak)
			{
				BallController.TryJumpBreak(JumpBreakForce);
			}
			BallController.TryStartJump(JumpForce);
		}
	}
}
