/*
 * Moves this object to the world point under each new finger press. The depth passed in is the
 * object's z distance from the main camera, so the object keeps that distance from the camera
 * while following the finger.
 */
using UnityEngine;

public class MoveToFinger : MonoBehaviour
{
    void OnEnable()
    {
        FingerGestures.OnFingerDown += OnFingerDown;
    }

    void OnDisable()
    {
        FingerGestures.OnFingerDown -= OnFingerDown;
    }

    void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        transform.position = GetWorldPos(fingerPos);
    }

    Vector3 GetWorldPos(Vector2 screenPos)
    {
        Camera cam = Camera.main;
        return cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Mathf.Abs(transform.position.z - cam.transform.position.z)));
    }
}
