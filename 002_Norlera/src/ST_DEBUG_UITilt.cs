/*
 * Shows each tilt value from the assigned tilt manager on two labels, to two decimals.
 */
using UnityEngine;

public class ST_DEBUG_UITilt : MonoBehaviour
{
  public UILabel LblX;
  public UILabel LblY;
  
  public ST_TiltManager TiltManager;

  void Awake ()
  {
    TiltManager.TiltChangedEvent += (Vector2 vec2) =>
      {
        LblX.text = "x: " + vec2.x.ToString("0.00");
        LblY.text = "y: " + vec2.y.ToString("0.00");
      };   
  }
}
