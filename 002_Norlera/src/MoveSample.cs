using UnityEngine;

public class MoveSample : MonoBehaviour
{
    /// <summary>
    /// Runs once: pingPong keeps the 2-unit slide going back and forth forever.
    /// </summary>
    void Start()
    {
        /* Simple way to move our object a few units in the X axis: */
        iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
    }
}
