/*
 * Enables the freeze trigger on this object while its child ball is crushed and aims it at the
 * floor the ball is on; uncrush, reset, dying start and death all turn it off.
 */
using UnityEngine;

public class ST_CrushedFreeze : MonoBehaviour {

  private ST_FreezeTrigger  m_FreezeTrigger;
  private ST_BallController m_BallController;
  
  //----------------------------------------------------------------------------
  private void Awake() {
    m_FreezeTrigger = GetComponent<ST_FreezeTrigger>();
    m_BallController = GetComponentInChildren<ST_BallController>();

    m_BallController.CrushEvent += EnableFreeze;
    m_BallController.UnCrushEvent += DisableFreeze;
    m_BallController.ResetEvent += DisableFreeze;
    m_BallController.BallDyingStartEvent += DisableFreeze;
    m_BallController.BallDeadEvent += DisableFreeze;
  }

  private void EnableFreeze() {
    // The target is set again on every crush, so it follows whichever floor the ball was crushed
    // on.
    m_FreezeTrigger.FreezeTarget = m_BallController.CurrentFloor;
    m_FreezeTrigger.enabled = true;
  }

  private void DisableFreeze() {
    m_FreezeTrigger.enabled = false;
  }
}
