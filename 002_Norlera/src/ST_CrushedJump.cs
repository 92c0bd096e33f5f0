/*
 * Enables the jump trigger on this object only while its child ball is crushed; uncrush, reset,
 * dying start and death each turn it off again.
 */
using UnityEngine;

public class ST_CrushedJump : MonoBehaviour {

  private ST_JumpTrigger    m_JumpTrigger;
  private ST_BallController m_BallController;
  
  //----------------------------------------------------------------------------
  private void Awake() {
    m_JumpTrigger = GetComponent<ST_JumpTrigger>();
    m_BallController = GetComponentInChildren<ST_BallController>();

    m_BallController.CrushEvent += EnableJump;
    m_BallController.UnCrushEvent += DisableJump;
    m_BallController.ResetEvent += DisableJump;
    m_BallController.BallDyingStartEvent += DisableJump;
    m_BallController.BallDeadEvent += DisableJump;
  }

  private void EnableJump() {
    m_JumpTrigger.enabled = true;
  }

  private void DisableJump() {
    m_JumpTrigger.enabled = false;
  }
}
