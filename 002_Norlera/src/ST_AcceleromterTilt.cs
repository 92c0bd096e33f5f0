/*
 * Turns the accelerometer into a tilt vector every frame, mapping x and offset-corrected y into
 * -1..1 and raising TiltChangedEvent. The y offset is loaded from saved data in Awake, and
 * recalibrating or resetting it saves at once.
 */
using UnityEngine;
using System;

public class ST_AcceleromterTilt : MonoBehaviour
{
  public event Action<Vector2> TiltChangedEvent = (Vector2 vec2) => { return; };
  
  public  float    MaxTilt = 0.3f;
  public  float    MinTilt = 0f;
  
  public  UILabel  DEBUG_INFO;
  
  private float    m_DeltaTiltLimits = 0f;
  private float    m_YOffset = 0f;

  void Awake ()
  {
    //  Calculate delta tilt limits, for normalization to 01.
    m_DeltaTiltLimits = MaxTilt - MinTilt;
    m_YOffset = DataController.Instance.GameData.StompController.CalibratedTiltOffset;
  }

  void Update ()
  {
    TiltChangedEvent(new Vector2(ValueFromInput(Input.acceleration.x), ValueFromInput(Input.acceleration.y + m_YOffset)));
  }
  
  private float ValueFromInput (float rawValue)
  {
    // Readings below MinTilt give 0 and those past MaxTilt give ±1; with the defaults 0 and 0.3, a
    // reading of -0.15 gives -0.5.
    return Mathf.Sign(rawValue) * Mathf.Clamp01((Mathf.Abs(rawValue) - MinTilt) / m_DeltaTiltLimits);
  }
  
  /// <summary>
  /// Negates the current y reading so the held pose reads as zero, clamped to ±(0.9 - MaxTilt),
  /// which is ±0.6 by default.
  /// </summary>
  public void Calibrate ()
  {
    //  Save calibrated offset locally and to disk.
    m_YOffset = Mathf.Clamp(Input.acceleration.y * -1f, -0.9f + MaxTilt, 0.9f - MaxTilt);
    DataController.Instance.GameData.StompController.CalibratedTiltOffset = m_YOffset;
    DataController.Instance.GameData.SaveData();
  }
  
  public void ResetCalibration ()
  {
    //  Reset offset and save to disk.
    m_YOffset = 0f;
    DataController.Instance.GameData.StompController.CalibratedTiltOffset = m_YOffset;
    DataController.Instance.GameData.SaveData();
  }
}
