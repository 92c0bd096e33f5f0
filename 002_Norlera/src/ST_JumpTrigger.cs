/*
 * Makes a ball entering a relayed trigger plan a jump with JumpForce, plays a bounce sound and
 * briefly shows the alternate colour. When DisableGreenJump is set, Awake disables the component,
 * and green balls would be skipped if it were enabled again.
 */
using UnityEngine;
using System.Collections;

public class ST_JumpTrigger : MonoBehaviour
{
	public TriggerUpwards Trigger;
	public float JumpForce;
	public bool DisableGreenJump;
	
	private ST_ColorToggle m_ColorToggle;
	
	void Awake()
	{
		m_ColorToggle = GetComponent<ST_ColorToggle>();
		if (DisableGreenJump)
		{
			enabled = false;
		}
	}
	
	void OnEnable()
	{
		Trigger.collider.enabled = true;
		
		Trigger.OnTriggerEnterEvent -= HandleTriggerEnter;
		Trigger.OnTriggerEnterEvent += HandleTriggerEnter;
	}
	
	void OnDisable()
	{
		Trigger.collider.enabled = false;
		
		Trigger.OnTriggerEnterEvent -= HandleTriggerEnter;
	}
	
	void HandleTriggerEnter(object sender, Collider other)
	{
		if (other.tag == "ST_Ball")
		{
			if (!DisableGreenJump || other.transform.parent.GetComponent<ST_BallType>().BallType != ST_PoolManager.ST_PoolTypeBalls.GreenBall) 
			{
				other.GetComponent<ST_BallController>().PlanJump(JumpForce);
				ST_AudioManager.Instance.Bounce.AS.Play();
				// The colour toggle may be absent; then only the jump and the sound happen.
				if (m_ColorToggle)
				{
					m_ColorToggle.SetColorToAlt(true);
					StartCoroutine(WaitAndStopVisualCR());
				}
			}
		}
	}
	
	IEnumerator WaitAndStopVisualCR()
	{
		// The alternate colour lasts 0.2 seconds, and each entry starts its own coroutine that
		// resets the colour.
		yield return new WaitForSeconds(0.2f);
		m_ColorToggle.SetColorToAlt(false);
	}
}
