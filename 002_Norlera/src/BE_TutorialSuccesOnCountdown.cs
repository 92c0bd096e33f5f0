/*
 * Completes a tutorial mission when the attached countdown finishes. The countdown stays disabled
 * until the start button is pressed, and it is disabled again whenever the tutorial manager
 * reports a failure.
 */
using UnityEngine;

[RequireComponent(typeof(BE_UICountDown))]
public class BE_TutorialSuccesOnCountdown : MonoBehaviour
{
    public UIButtonEvent BtnStart;
    private BE_UICountDown m_CountDown;

    void Awake()
    {
        m_CountDown = GetComponent<BE_UICountDown>();
        m_CountDown.FinishedEvent += () => { BE_TutorialManager.Instance.HandleMissionComplete(); };
        m_CountDown.enabled = false;
        BtnStart.OnClickEvent += () => { m_CountDown.enabled = true; };

        BE_TutorialManager.Instance.MissionFailedEvent += val => { m_CountDown.enabled = false; };
    }
}
