/*
 * Speeds up balls while they are inside a trigger. Each ball tagged ST_Ball gets SpeedMultiplier
 * as its force multiplier on entry and 1 on exit, and a speed-up sound plays on each entry. A
 * count of balls inside keeps the alternate colour on from the first entry until the last exit.
 */
using UnityEngine;

public class ST_SpeedTrigger : MonoBehaviour 
{

    public TriggerUpwards Trigger;
    public float SpeedMultiplier = 2f;
    //Member variables
    private ST_ColorToggle m_ColorToggle;
    private int m_NumInTrigger;

    //UnityEngine functions

	private void Awake () 
    {
        m_ColorToggle = this.GetComponent<ST_ColorToggle>();
        this.Trigger.OnTriggerEnterEvent += this.HandleTriggerEnter;
        this.Trigger.OnTriggerExitEvent += this.HandleTriggerExit;
	}

    private void OnEnable()
    {
        // The count starts over at zero whenever the component is enabled, together with turning
        // the trigger collider back on.
        this.m_NumInTrigger = 0;
        this.Trigger.collider.enabled = true;
    }
	
    private void OnDisable()
    {
        this.Trigger.collider.enabled = false;
    }

    //Custom event handlers

    private void HandleTriggerEnter(object sender, Collider other)
    {
        if (other.tag == "ST_Ball")
        {
            if (this.m_NumInTrigger == 0)
            {
                this.m_ColorToggle.SetColorToAlt(true);
            }
            this.m_NumInTrigger++;
            other.GetComponent<ST_BallController>().BaseForceMultiplier = this.SpeedMultiplier;
            ST_AudioManager.Instance.SpeedUp.AS.Play();
        }
    }

    private void HandleTriggerExit(object sender, Collider other)
    {
        if (other.tag == "ST_Ball")
        {
            this.m_NumInTrigger--;
            if (this.m_NumInTrigger == 0)
            {
                this.m_ColorToggle.SetColorToAlt(false);
            }
            other.GetComponent<ST_BallController>().BaseForceMultiplier = 1f;
        }
    }

}
