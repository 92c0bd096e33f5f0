/*
 * Swaps one color property of the target renderer's material between AltColor and the color that
 * property had at Awake, so the original can always be put back.
 */
using UnityEngine;

public class ST_ColorToggle : MonoBehaviour {

  public Renderer      Target;
  public string        PropertyName = "_TintColor";
  public Color         AltColor     = Color.gray;

  private Color        m_OriginalColor;


  private void Awake() {
    m_OriginalColor = Target.material.GetColor(PropertyName);
  }

  public void SetColorToAlt(bool toAlt) {
    if (toAlt) {
      Target.material.SetColor(PropertyName, AltColor);
    } else {
      Target.material.SetColor(PropertyName, m_OriginalColor);      
    }
  }
}
