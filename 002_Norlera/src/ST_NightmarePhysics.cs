/*
 * Returns a physics object to its starting state on each level reset. Start disables the
 * component, and OnDisable then turns off every other behaviour on the object and deactivates its
 * children. ResetHandler re-enables everything through OnEnable, clears the rigidbody's velocity
 * and angular velocity, and moves it back to the position stored in Awake. Kill puts it back in
 * the disabled state.
 */
using UnityEngine;

public class ST_NightmarePhysics : MonoBehaviour {

    /// <summary>
    /// Original position batch.
    /// </summary>
    private Vector3 m_OriginalPos;

	void Awake () {
        m_OriginalPos = transform.position;
        ST_Controller.Instance.ResetEvent += ResetHandler;
	}

    private void Start()
    {
        enabled = false;
    }

    private void ResetHandler()
    {
        if (enabled)
        {
            // When the component is already enabled, setting enabled again would not raise
            // OnEnable, so it is called directly to restore the children and stop motion.
            OnEnable();
        }
        else
        {
            enabled = true;
        }
        transform.position = m_OriginalPos;
    }

    private void OnEnable()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }

        SetEnabledOnComponents(true);
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
    }

    private void OnDisable()
    {
        SetEnabledOnComponents(false);

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    private void SetEnabledOnComponents(bool val)
    {
        
        MonoBehaviour[] behaviours = GetComponents<MonoBehaviour>();

        foreach (var item in behaviours)
        {
            if (item != this)
            {
                item.enabled = val;
            }
        }
    }

    /// <summary>
    /// Disable this behaviour and the other behaviours on the object.
    /// </summary>
    public void Kill()
    {
        enabled = false;
    }
}
