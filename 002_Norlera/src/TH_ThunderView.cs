/*
 * Look-around camera placed above Thunder, turned by dragging one finger, or the left mouse button
 * in the editor. Enabling resets the camera to Thunder's position plus Height and to its yaw; each
 * LateUpdate then reads input, turns the drag into target angles and smooths the camera toward
 * them. Setting IsFrozen stops both input and rotation, and unfreezing drops the tracked finger.
 */
using UnityEngine;

public class TH_ThunderView : MonoBehaviour {
    public float Height = 2;
    public float YMin = 15; // Minimum vertical angle
    public float YMax = 135; // Maximum vertical angle
    // Tweaks to control finger drag
    public float HTweak = 1;
    public float VTweak = 1;
    public float Damping = 0.1f; // Damping
    public UnityEngine.Camera MainCamera;
    public UnityEngine.Camera HelperCamera;
    public GameObject Thunder;

    private Transform m_CamTransform;

    // Temporary varibles for updates
    private Vector2 m_RightFingerCurrentPoint;
    private Vector2 m_RightFingerLastPoint;

    // Current rotation
    private float m_RotX, m_RotY;

    // Velocity vector used in SmoothDampAngle
    private float m_XVel, m_YVel;

    /// <summary>
    /// -1 means no finger is tracked; only the first finger to touch down is followed until it
    /// lifts.
    /// </summary>
    private int m_RightFingerId = -1;

    private bool m_IsFrozen;

    public float YRotation {
        get {
            return m_CamTransform.rotation.eulerAngles.y;
        }
    }

    public bool IsFrozen {
        get { return m_IsFrozen; }
        set {
            // A finger held across the freeze is dropped, so a new touch must start the next drag.
            if (!value) {
                // Clearing right finger id on unfreezing
                m_RightFingerId = -1;
            }
            m_IsFrozen = value;
        }      
    }

    private void Awake() {
        m_IsFrozen = false;
        m_CamTransform = MainCamera.transform;
    }

    private void OnEnable() {
        MainCamera.transform.position = Thunder.transform.position + new Vector3(0, Height, 0);
        MainCamera.transform.rotation = Quaternion.Euler(0, Thunder.transform.rotation.eulerAngles.y, 0);

        // Horizontal target starts at Thunder's yaw and vertical at 0, matching the rotation just
        // set, so the first frame does not turn.
        m_RotX = Thunder.transform.rotation.eulerAngles.y;
        m_RotY = 0;
    }

    private void OnDisable() {
    }

    private void LateUpdate() {
        if (m_IsFrozen) {
            return;
        }
        // Checking for touch events
        if (Application.isEditor) {
            // Imitating touch for editor
            if (Input.GetMouseButtonDown(0)) {
                OnTouchBegan(0, Input.mousePosition);
            } else if (Input.GetMouseButtonUp(0)) {
                OnTouchEnded(0);
            } else if (m_RightFingerId != -1) {
                OnTouchMoved(0, Input.mousePosition);
            }
        } else {
            // Performing input handling on touch device
            int fingerCount = Input.touchCount;
            for (int i = 0; i < fingerCount; ++i) {
                Touch touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Began) {
                    OnTouchBegan(touch.fingerId, touch.position);
                } else if (touch.phase == TouchPhase.Moved) {
                    OnTouchMoved(touch.fingerId, touch.position);
                } else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                    OnTouchEnded(touch.fingerId);
                } 
            }
        }

        Rotate();
    }

    private void OnTouchBegan(int fingerId, Vector2 pos) {
        // Checking touch event type
        if (m_RightFingerId == -1) {
            // First touch by right finger
            m_RightFingerCurrentPoint = m_RightFingerLastPoint = pos;
            m_RightFingerId = fingerId;
        } 
    }

    private void OnTouchEnded(int fingerId) {
        if (fingerId == m_RightFingerId) {
            // Right finger stopped touch
            m_RightFingerId = -1;
        }
    }

    private void OnTouchMoved(int fingerId, Vector2 pos) {
        if (fingerId == m_RightFingerId) {
            // Right finger moved
            m_RightFingerCurrentPoint = pos;
        }
    }

    private void Rotate() {
        try {
            // Get delta vector
            float deltaX = (float)(m_RightFingerLastPoint.x - m_RightFingerCurrentPoint.x);
            float deltaY = (float)(m_RightFingerLastPoint.y - m_RightFingerCurrentPoint.y);

            // Drag is measured as a share of the screen, so equal swipes turn the same at any
            // resolution: 100 pixels on a 1000-pixel-wide screen with HTweak 1 adds 0.1 to m_RotX.
            // With no finger down, current and last points are equal, so the targets stay and only
            // smoothing continues.
            m_RotX += deltaX * HTweak / Screen.width;
            m_RotY -= deltaY * VTweak / Screen.height;

            // The vertical target is passed to MathHelper.ClampAngleAroundOrigin with YMin and
            // YMax.
            m_RotY = MathHelper.ClampAngleAroundOrigin(m_RotY, YMin, YMax);

            // Resulting angle after SmoothDamping
            float resultAngleX = Mathf.SmoothDampAngle(m_CamTransform.rotation.eulerAngles.y, m_RotX, ref m_XVel, Damping);
            float resultAngleY = Mathf.SmoothDampAngle(m_CamTransform.rotation.eulerAngles.x, m_RotY, ref m_YVel, Damping);

            // Rotation
            m_CamTransform.rotation = Quaternion.Euler(resultAngleY, resultAngleX, 0);

            // If there is finger on the screen, remember last finger position
            // to calculate delta vector at next frame.
            m_RightFingerLastPoint = m_RightFingerCurrentPoint;
        } catch (System.Exception e) {
            Debug.LogWarning(e.Message.ToString());
        }
    }
}
