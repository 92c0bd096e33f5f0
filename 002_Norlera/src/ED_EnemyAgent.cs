/*
 * Wraps a NavMeshAgent on the XZ plane and converts to the game's X/Y plane: SetPosition((3, 5,
 * 0)) places it at (3, 0, 5), and WorldPos then returns (3, 5, 0).
 */
using UnityEngine;

public class ED_EnemyAgent : MonoBehaviour
{
	public NavMeshAgent Agent;

	public Vector3 WorldPos
	{
		get
		{
			Vector3 result = transform.position;
			return new Vector3(result.x, result.z, 0.0f);
		}
	}

	public float RemainingDistance
	{
		get
		{
			return Agent.remainingDistance;
		}
	}

	public Vector3 Velocity
	{
		get
		{
			return Agent.velocity;
		}
	}

	public void SetPosition(Vector3 worldPos)
	{
		Agent.enabled = false;
		transform.position = new Vector3(worldPos.x, 0.0f, worldPos.y);
		Agent.enabled = true;
	}

	public void SetDestination(Vector3 worldDest)
	{
		Agent.destination = new Vector3(worldDest.x, 0.0f, worldDest.y);
	}
}
