/*
 * Stops and clears this object's particle system, children included, on every controller reset.
 */
using UnityEngine;

public class ST_ParticleStopOnReset : MonoBehaviour {

	void Awake ()
    {
        ST_Controller.Instance.ResetEvent += Reset;
	}

    private void Reset()
    {
        particleSystem.Stop(true);
        particleSystem.Clear(true);
    }
}
