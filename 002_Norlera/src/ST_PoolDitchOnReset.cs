/*
 * Returns this object to its pool through PoolComponent on every reset.
 */
using UnityEngine;

public class ST_PoolDitchOnReset : MonoBehaviour
{
	void Awake ()
    {
        ST_Controller.Instance.ResetEvent += Reset;
	}

    private void Reset()
    {
        GetComponent<PoolComponent>().Ditch();
    }
}
