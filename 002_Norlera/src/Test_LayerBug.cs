/*
 * Clones CopyMe, moves the copy 2 units along its own x axis and parents it under this object.
 */
using UnityEngine;

public class Test_LayerBug : MonoBehaviour {

	public GameObject CopyMe;

    void Awake()
    {
        var copy = (GameObject)Instantiate(CopyMe);
        copy.transform.Translate(2.0f, 0,0);
        copy.transform.parent = transform;        
    }
}
