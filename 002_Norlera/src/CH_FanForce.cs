/*
 * Pushes every non-trigger, non-kinematic rigidbody inside this trigger downward on each physics
 * step, harder the closer it is vertically to the fan.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CH_FanForce : MonoBehaviour
{
    public enum Mode
    {
        Push,
        Pull
    }

    public Mode mode;
    public float ForceMultiplier = 1;
    public float Range = 4;

    /// <summary>
    /// A rigidbody with two colliders is added once per entering collider and removed once per
    /// exiting one.
    /// </summary>
    private List<Rigidbody> m_AffectedRigidbodies;

    private void Awake()
    {
        m_AffectedRigidbodies = new List<Rigidbody>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger == false && other.attachedRigidbody != null && !other.attachedRigidbody.isKinematic)
        {
            m_AffectedRigidbodies.Add(other.attachedRigidbody);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.isTrigger == false && other.attachedRigidbody != null && !other.attachedRigidbody.isKinematic)
        {
            m_AffectedRigidbodies.Remove(other.attachedRigidbody);
        }
    }

    private void FixedUpdate()
    {
        foreach (var rb in m_AffectedRigidbodies)
        {
            var rbPos = rb.position;
            var ownPos = transform.position;
            // With Range 4, a body 2 units above or below gets 1 - 2/8 = 0.75 of ForceMultiplier;
            // at 8 units or more it gets none.
            float normalizedDist = Mathf.Abs(rbPos.y - ownPos.y) / (2 * Range);
            normalizedDist = Mathf.Clamp01(1 - normalizedDist);

            Vector3 force = Vector3.down * normalizedDist * ForceMultiplier;
            rb.AddForce(force);
        }
    }
}
