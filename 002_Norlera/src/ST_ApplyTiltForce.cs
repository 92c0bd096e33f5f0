/*
 * Pushes this Rigidbody with each force broadcast by ST_TiltForce, scaled by Multiplier.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class ST_ApplyTiltForce : MonoBehaviour
{
  public  float    Multiplier = 1f;  

  void Awake ()
  {
    ST_TiltForce.Instance.AddForceEvent += ApplyTiltForceHandler;
  }
  
  private void ApplyTiltForceHandler (Vector3 force)
  {
    // The subscription stays while the component is disabled, so this check is what stops forces.
    if (enabled)
    {
      rigidbody.AddForce(force * Multiplier, ForceMode.Force);
    }
  }
  
  void OnEnable ()
  {
  }
  
  void OnDisable ()
  {
  }

  void OnDestroy ()
  {
    // When the scene unloads, the tilt force may be gone first.
    if (ST_TiltForce.Instance)
      ST_TiltForce.Instance.AddForceEvent -= ApplyTiltForceHandler;
  }
}
