using UnityEngine;

public class RotateSample : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        /* Simple way to spin our object .25 around the X axis */
        iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
    }
}
