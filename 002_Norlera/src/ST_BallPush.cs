// The game's ST_BallPush: pushes bodies off the ball while it rises from crushed.
using UnityEngine;

/// <summary>
/// On the ball's push trigger. The ball enables it only during the uncrush tween, so what lies on
/// the flattened ball is pushed away from it.
/// </summary>
public class ST_BallPush : MonoBehaviour
{
    public float PushForce = 30f;

    void OnTriggerStay(Collider other)
    {
        // Trigger messages also reach disabled components.
        if (!enabled)
            return;
        Rigidbody body = other.attachedRigidbody;
        if (body == null || body.isKinematic)
            return;
        Vector3 dir = (other.transform.position - transform.position).normalized;
        body.AddForce(dir * PushForce, ForceMode.Acceleration);
    }
}
