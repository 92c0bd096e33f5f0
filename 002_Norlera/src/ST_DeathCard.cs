/*
 * Flashes the card to its alternate color for 0.2 seconds each time an object tagged ST_Ball
 * enters the linked upward trigger, and enables the trigger's collider only while this component
 * is enabled.
 */
using UnityEngine;
using System.Collections;

public class ST_DeathCard : MonoBehaviour {

  public TriggerUpwards Trigger;
  
  private ST_ColorToggle m_ColorToggle;
  
  //----------------------------------------------------------------------------
  private void Awake() {
    m_ColorToggle = GetComponent<ST_ColorToggle>();

    Trigger.OnTriggerEnterEvent += HandleTriggerEnter;
  }

  private void OnEnable() {
    Trigger.collider.enabled = true;
  }

  private void OnDisable() {
    Trigger.collider.enabled = false;
  }

  private void HandleTriggerEnter(object sender, Collider other) {
    if (other.tag == "ST_Ball") {
      m_ColorToggle.SetColorToAlt(true);
      // Each entry starts its own coroutine, so overlapping hits each switch the color back 0.2
      // seconds after they happen.
      StartCoroutine(WaitAndStopVisualCR());
    }
  }

  private IEnumerator WaitAndStopVisualCR() {
    yield return new WaitForSeconds(0.2f);
    m_ColorToggle.SetColorToAlt(false);
  }
}
