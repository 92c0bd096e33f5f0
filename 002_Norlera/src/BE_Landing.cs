/*
 * Gives the landing area a singleton that is found in the scene or created on first access.
 * ManualUpdate places StartRotateTrigger's box center and RotateHeightLabel RotateHeightNeeded
 * above Mover, and passes Mover's height and AnimationStartAngle to AnimationStart. PlayFinished
 * and HideGoal start the finish particles and hide the goal.
 */
using UnityEngine;




[AddComponentMenu("Custom/BE/Landing")]
public class BE_Landing : MonoBehaviour
{
	private static BE_Landing m_Instance;

	public BE_CSTrigger StartRotateTrigger;
	public Transform RotateHeightLabel;
	public BE_FixedDistance AnimationStart;
	public ParticleSystem PsFinished;
	public GameObject Goal;
	public Transform Mover;

	public float RotateHeightNeeded = 10.0f;
	public float AnimationStartAngle = 180.0f;


	public static BE_Landing Instance
	{
		get
		{
			if ( !m_Instance )
			{
				m_Instance = FindObjectOfType( typeof( BE_Landing ) ) as BE_Landing;
				if ( !m_Instance )
				{
					// Created only when the scene has none; such an object starts with all public
					// references unassigned.
					m_Instance = new GameObject { name = "Landing" }.AddComponent( typeof( BE_Landing ) ) as BE_Landing;
				}
			}

			return m_Instance;
		}
	}


	private void OnDestroy()
	{
		Destroy( m_Instance );
		m_Instance = null;
	}


	public void ManualUpdate()
	{
		var trigger = StartRotateTrigger.GetComponent<BoxCollider>();
		// Example: Mover at y 50 with the default 10 puts the trigger center and the label at y
		// 60.
		var triggerY = Mover.position.y + RotateHeightNeeded;
		trigger.center = new Vector3( trigger.center.x, triggerY, trigger.center.z );
		RotateHeightLabel.position = new Vector3( 0.0f, triggerY, 0.0f );

		AnimationStart.Height = Mover.position.y;
		AnimationStart.Angle = AnimationStartAngle;
	}


	public void PlayFinished()
	{
		PsFinished.Play();
	}


	public void HideGoal()
	{
		Goal.SetActive( false );
	}
}
