/*
 * Sets local rotation every frame from the LocalRotation Euler angles.
 */
using UnityEngine;

public class ROTATION_TEST : MonoBehaviour
{
  public Vector3 LocalRotation = Vector3.zero;

  void Update ()
  {
    transform.localRotation = Quaternion.Euler(LocalRotation);
  }
}
