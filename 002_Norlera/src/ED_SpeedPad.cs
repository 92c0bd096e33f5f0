using UnityEngine;
using System.Collections;

public class ED_SpeedPad : MonoBehaviour 
{
	public float Velocity = 10.0f;		// Physical velocith to add to player
	public float FillDuration = 0.1f;	// Time it takes to reach full velocity	
 	public float MaxDuration = 2.5f;	// Maximum duration that momentum can be held without decreasing
	
    private ParticleSystem m_PSActive;

	void Awake()
	{
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
        m_PSActive = GetComponentInChildren<ParticleSystem>();
    }

    void OnTriggerEnter(Collider other)
    {
        // Play animation
        if (other.tag == "Body")
        {
            // Report to controller
            ED_Controller.Instance.SpeedPadEnter(this);

            // Every entry restarts the one-second particle timer, so repeated entries keep the
            // effect running.
            m_PSActive.Play();
            StopCoroutine("StopParticleCR");
            StartCoroutine("StopParticleCR");
        }
    }

    void OnTriggerStay(Collider other)
    {
		// Report to controller
        if (other.tag == "Body")
        {
            // Reported each physics step while the body overlaps; the controller decides how to
            // use it.
            ED_Controller.Instance.SpeedPadStay(this);
        }
    }

    void ResetLevelHandler()
    {
        // Stops only the timer; particles that are already playing are not stopped here.
        StopCoroutine("StopParticleCR");
    }

    IEnumerator StopParticleCR()
    {
        yield return new WaitForSeconds(1.0f);
        m_PSActive.Stop();
    }
}
