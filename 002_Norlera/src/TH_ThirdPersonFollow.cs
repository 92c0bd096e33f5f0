/*
 * Keeps the camera behind and above the scene's NavMeshAgent, turning to follow its heading while
 * it moves. Its own trigger collider shortens the follow distance while touching anything, and a
 * sphere cast lets it grow back when the way is clear.
 */
using UnityEngine;

public class TH_ThirdPersonFollow : MonoBehaviour {
    public LayerMask RayMask;

    public float MinDistance = 8;
    public float MaxDistance = 16;
    public float DistChangeDuration = 1;
    public float Height = 8;
    public float AngleSmoothTime = 0.3f;

    [HideInInspector]
    public float Angle = 0;

    private Transform m_Target;
    private float m_Distance = 0;
    private NavMeshAgent m_Player;
    private float m_DeltaDist;
    private float m_StubVel = 0;

    private SphereCollider m_SphereCollider;
    private float m_CollRadius;
    private bool m_Colliding;

    private void Awake() {
        m_Player = (NavMeshAgent)FindObjectOfType(typeof(NavMeshAgent));
    }

    private void Start() {
        m_Distance = MaxDistance;
        m_DeltaDist = MaxDistance - MinDistance;
        m_Colliding = false;

        m_SphereCollider = GetComponent<SphereCollider>();
        m_CollRadius = m_SphereCollider.radius;
    }

    private void Update() {
        // Trying to avoid objects on camera's way
        if (m_Colliding) {
            // Moves through the whole MinDistance to MaxDistance range in DistChangeDuration
            // seconds: with 8, 16 and 1, that is 8 units per second.
            m_Distance -= Time.deltaTime * m_DeltaDist / DistChangeDuration;
        } else if (m_Distance < MaxDistance) {
            Vector3 dirToCam = (transform.position - m_Player.transform.position).normalized * MaxDistance;
            Ray rayToCam = new Ray(transform.position, dirToCam);
            // Checks for obstacles up to 3 units from the camera, in the direction away from the
            // player.
            if (!Physics.SphereCast(rayToCam, m_CollRadius, 3, RayMask)) {
                m_Distance += Time.deltaTime * m_DeltaDist / DistChangeDuration;
            }
        }
        // Clamping distance
        m_Distance = Mathf.Clamp(m_Distance, MinDistance, MaxDistance);

        // Speed squared above 2, about 1.4 units per second, counts as moving; when stopped the
        // angle holds.
        if (m_Player.velocity.sqrMagnitude > 2) {
            // Player must be moving
            // We need to smoothly rotate camera towards player
            Angle = Mathf.SmoothDampAngle(Angle, m_Player.transform.rotation.eulerAngles.y, ref m_StubVel, AngleSmoothTime);
        }
        
        // The back vector rotated by Angle around Y, scaled by the distance, plus Height straight
        // up.
        Vector3 pos = m_Player.transform.position + Quaternion.Euler(0, Angle, 0) * -Vector3.forward * m_Distance + new Vector3(0, Height, 0);
        transform.position = pos;
        transform.LookAt(m_Player.transform);
    }

    private void OnTriggerEnter(Collider other) {
        m_Colliding = true;
    }

    private void OnTriggerExit(Collider other) {
        m_Colliding = false;
    }
}
