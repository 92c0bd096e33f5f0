/*
 * Routes clicks on a tutorial button to the tutorial manager singleton, using the Action set on
 * this component, and plays a tap sound when the button is pressed down. Both handlers use the
 * sibling UIToggleButton cached in Awake and do nothing while it is disabled.
 */
using System;
using UnityEngine;

[AddComponentMenu("Custom/BE/UI/UITutorialButton"), RequireComponent(typeof (UIToggleButton))]
public class BE_UITutorialButton : MonoBehaviour
{
    public BtnType Action;
    /// <summary>
    /// Set in Awake; RequireComponent guarantees a UIToggleButton on this object.
    /// </summary>
    private UIToggleButton m_Btn;

    private void Awake()
    {
        this.m_Btn = base.GetComponent<UIToggleButton>();
    }

    private void OnClick()
    {
        if (this.m_Btn.enabled)
        {
            switch (this.Action)
            {
                case BtnType.Start:
                    BE_TutorialManager.Instance.HideInfo();
                    break;

                case BtnType.Restart:
                    BE_TutorialManager.Instance.RestartMission();
                    break;

                case BtnType.Next:
                    // Starts the next mission first, then hides the continue prompt.
                    BE_TutorialManager.Instance.StartNextMission();
                    BE_TutorialManager.Instance.HideContinue();
                    break;

                case BtnType.Pause:
                    BE_TutorialManager.Instance.Pause();
                    break;

                case BtnType.UnPause:
                    BE_TutorialManager.Instance.UnPause();
                    break;
            }
        }
    }

    private void OnPress(bool pressed)
    {
        // The sound plays only when the button goes down, not on release.
        if (this.m_Btn.enabled && pressed)
        {
            BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Tap);
        }
    }

    public enum BtnType
    {
        Start,
        Restart,
        Next,
        Pause,
        UnPause
    }
}
