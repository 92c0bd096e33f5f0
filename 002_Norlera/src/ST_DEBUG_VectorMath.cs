using UnityEngine;

public class ST_DEBUG_VectorMath : MonoBehaviour
{
  public float     ForceAngle = 0f;
  public Vector3   SurfaceNormal = new Vector3(1f, 1f, 1f);
  public float     MaxUphill = 0.1f;
  
  void Update ()
  {
    //  Horizontal surface normal.
    Vector3 horizontal = new Vector3(SurfaceNormal.x, 0f, SurfaceNormal.z).normalized;
    
    //  Tangent to surface horizontal.
    Vector3 tangentToHorizontal = (Quaternion.Euler(0f, 90f, 0f) * horizontal).normalized;
    
    //  Force of input, based on current tilt.
    Vector3 currentForce = (Quaternion.Euler(0f, ForceAngle, 0f) * Vector3.forward).normalized;
    // Vector3.Angle returns 0 to 180, so this is true when the force points against the horizontal
    // normal.
    float delta = Vector3.Angle(horizontal, currentForce);
    
    //  Check if the force is trying to push in the direction of the surface normal.
    if (Mathf.Abs(delta) > 90f)
    {
      //  Generate base force to push the player along the surface's tangent (downhill is positive along the tangent).
      Vector3 forceDownhill = Vector3.Project(currentForce, tangentToHorizontal);
      
      //  Generate smaller force to push the player along the normal (uphill is positive along the horizontal normal).
      Vector3 forceSmallUphill = Vector3.Project(currentForce, horizontal);
      // MaxUphill 0.1 keeps only a tenth of the push into the surface.
      forceSmallUphill *= MaxUphill;
      
      //  Force is a combination of downhill and small uphill; this lets the player push towards the surface normal slightly while still following it downhill.
      currentForce = forceDownhill + forceSmallUphill;
    }
    
    //  Rays to show directional components.
    Debug.DrawRay(transform.position, SurfaceNormal * 5f, Color.green);
    Debug.DrawRay(transform.position, horizontal * 5f, Color.magenta);
    Debug.DrawRay(transform.position, tangentToHorizontal * 5f, Color.yellow);
    Debug.DrawRay(transform.position, currentForce * 5f, Color.red);
  }
}
