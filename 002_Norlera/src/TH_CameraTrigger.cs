/*
 * Reports the player entering and leaving a child trigger zone, relayed through TriggerUpwards,
 * and turns the player's distance from the zone into a weight for TH_AdventureCamera.
 */
using UnityEngine;

public class TH_CameraTrigger : MonoBehaviour {
    public float MinDist = 1;
    public Vector2 Offset = Vector2.zero;

    [HideInInspector]
    public Transform CamTarget;

    public event System.Action<TH_CameraTrigger> TriggerEnterEvent = (obj) => { };
    public event System.Action<TH_CameraTrigger> TriggerExitEvent = (obj) => { };

    public float LastWeight { get; private set; }

    private float m_DeltaDist;
    private SphereCollider m_Zone;

    private void Awake() {
        m_Zone = GetComponentInChildren<SphereCollider>();
        m_DeltaDist = m_Zone.radius - MinDist;
        
        CamTarget = transform.FindChild("Target");

        TriggerUpwards up = transform.GetComponentInChildren<TriggerUpwards>();
        up.OnTriggerEnterEvent += TriggerEnterHandler;
        up.OnTriggerExitEvent += TriggerExitHandler;
    }

    private void TriggerEnterHandler(object sender, Collider other) {
        if (other.tag == "Player")
            TriggerEnterEvent(this);
    }

    private void TriggerExitHandler(object sender, Collider other) {
        if (other.tag == "Player")
            TriggerExitEvent(this);
    }

    public void UpdateWeight(Vector3 position) {
        float playerDist = Vector3.Distance(m_Zone.transform.position, position);
        // Weight is 1 within MinDist and falls linearly to 0 at the collider radius; with radius 5
        // and MinDist 1, a distance of 3 gives 1 - 2/4 = 0.5.
        LastWeight = Mathf.Clamp01(1.0f - (playerDist - MinDist) / m_DeltaDist);
    }
}
