/*
 * Moves and aims the adventure camera by blending a third-person target with the targets of
 * trigger zones the player is inside, each weighted by closeness. Child triggers found in Awake
 * join or leave the active list on enter and exit. After each enable, the first frame with an
 * active trigger, or with StartOutOfTriggerRange set, snaps position and rotation and raises
 * ReadyEvent; later frames smooth both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TH_AdventureCamera : MonoBehaviour {
    public float SmoothTime = 0.3f;
    public float LookatSmoothTime = 10;
    public float MinDistanceFromChar = 14;

    public UnityEngine.Camera MainCamera;
    public Transform Player;
    public Transform ThirdPersonTarget;
    public Transform SmoothTarget;
    public bool StartOutOfTriggerRange = false;

    private float m_ThirdPersonWeight = 1;
    private Vector3 m_StubVel = Vector3.zero;
    private List<TH_CameraTrigger> m_ActiveTriggers;
    private bool m_WaitForTriggersToMove;

    public event System.Action ReadyEvent = () => { };

    private void Awake() {
        m_ActiveTriggers = new List<TH_CameraTrigger>();
        TH_CameraTrigger[] triggers = GetComponentsInChildren<TH_CameraTrigger>();
        foreach (TH_CameraTrigger trigger in triggers) {
            trigger.TriggerEnterEvent += TriggerEnterHandler;
            trigger.TriggerExitEvent += TriggerExitHandler;
        }
    }
    private void TriggerEnterHandler(TH_CameraTrigger trigger) {
        m_ActiveTriggers.Add(trigger);
    }
    private void TriggerExitHandler(TH_CameraTrigger trigger) {
        m_ActiveTriggers.Remove(trigger);
    }

    private void LateUpdate() {
        UpdatePosition();
    }

    private void UpdatePosition() {
        int triggersCount = m_ActiveTriggers.Count;

        // First position update since camera level load
        bool updateImmediately = false;
        // OnEnable sets the waiting flag, so this snap happens once per enable.
        if (m_WaitForTriggersToMove && (triggersCount > 0 || StartOutOfTriggerRange)) {
            updateImmediately = true;
            m_WaitForTriggersToMove = false;
        }

        // Calculating final position
        float weightSum = 0;
        float maxTriggerWeight = 0;
        Vector3 averagePosition = ThirdPersonTarget.position / (triggersCount + 1);
        Vector2 offset = Vector2.zero;
        foreach (TH_CameraTrigger camTrigger in m_ActiveTriggers) {
            camTrigger.UpdateWeight(Player.position);
            weightSum += camTrigger.LastWeight;
            maxTriggerWeight = Mathf.Max(maxTriggerWeight, camTrigger.LastWeight);
            averagePosition += camTrigger.CamTarget.position;
        }
        averagePosition /= triggersCount + 1;
        // The third-person weight is what the strongest trigger leaves, so a trigger at weight 1
        // drops the third-person target. Since coef adds weightSum to it, coef is at least 1 and
        // never zero.
        m_ThirdPersonWeight = 1.0f - maxTriggerWeight;
        float coef = weightSum + m_ThirdPersonWeight;
        // With the weights divided by coef adding up to 1, the average cancels and the result is
        // (third-person times its weight plus each target times its weight) divided by coef.
        // Example: one trigger at 0.75 gives 0.25 of the third-person target plus 0.75 of the
        // trigger target; no triggers give the third-person target.
        Vector3 triggerOffset = (ThirdPersonTarget.position - averagePosition) * (m_ThirdPersonWeight / coef);
        foreach (TH_CameraTrigger camTrigger in m_ActiveTriggers) {
            Vector3 targetPosition = camTrigger.CamTarget.position;
            triggerOffset += (targetPosition - averagePosition) * (camTrigger.LastWeight / coef);
            if (weightSum > 0) {
                // Scales each Offset by its share of the total weight: two triggers at 0.5 with
                // offsets (10,0) and (0,20) give (5,10).
                offset += Vector2.Lerp(Vector3.zero, camTrigger.Offset, camTrigger.LastWeight / weightSum);
            }
        }
        triggerOffset += averagePosition;

        // Moving camera and setting rotation target
        if (updateImmediately) {
            // Camera was just instantiated, so we need first update to happen to avoid camera smooth jump
            MainCamera.transform.position = triggerOffset;
            m_StubVel = Vector3.zero;
            ReadyEvent();
        } else {
            // Updating camera position
            Vector3 smoothPos = Vector3.SmoothDamp(MainCamera.transform.position, triggerOffset, ref m_StubVel, SmoothTime);
            // Camera will try to avoid some objects
            Vector3 playerPosOnY = new Vector3(Player.position.x, smoothPos.y, Player.position.z);
            // Measured in the horizontal plane at the camera's height; a camera 10 units away with
            // MinDistanceFromChar 14 is pushed out to 14 in the same direction.
            Vector3 camToPlayerVec = smoothPos - playerPosOnY;
            // If camera is too close to the character, increasing distance
            if (camToPlayerVec.sqrMagnitude < MinDistanceFromChar * MinDistanceFromChar) {
                smoothPos = playerPosOnY + camToPlayerVec.normalized * MinDistanceFromChar;
            }

            MainCamera.transform.position = smoothPos;
        }

        // Updating rotation
        // Setting rotation target
        SmoothTarget.position = MainCamera.transform.position;
        SmoothTarget.LookAt(Player);
        // Offset.y pitches around the target's own X axis and offset.x turns around world Y, in
        // degrees; after the first frame the camera turns at most LookatSmoothTime degrees per
        // second toward this target.
        SmoothTarget.Rotate(new Vector3(offset.y, 0, 0), Space.Self);
        SmoothTarget.Rotate(new Vector3(0, offset.x, 0), Space.World);

        // Setting rotation
        if (updateImmediately) {
            // Setting rotation immediatly on first update
            MainCamera.transform.rotation = SmoothTarget.rotation;
        } else {
            // Perfoming smooth rotation towards rotation target
            MainCamera.transform.rotation = Quaternion.RotateTowards(MainCamera.transform.rotation, SmoothTarget.rotation, LookatSmoothTime * Time.deltaTime);
        }
    }

    private void OnEnable() {
        m_WaitForTriggersToMove = true;
    }

    private void OnDisable() {
    }
}
