/*
 * Completes a tutorial mission once the engine breaks and is then repaired. The per-frame handler
 * is swapped as a small state machine: it idles until the start button is pressed, then waits for
 * BrokenEngine, then watches for the state to change.
 */
using UnityEngine;

public class BE_TutorialSuccesOnRepair : MonoBehaviour
{
    public UIButtonEvent BtnStart;

    System.Action m_UpdateHandler = () => {};

	void Awake()
	{
        BtnStart.OnClickEvent += () => { m_UpdateHandler = CheckState; };
	}

    void CheckState()
    {
        if(BE_Twiggy.Instance.CurrentState == BE_Twiggy.TwiggyState.BrokenEngine)
        {
            m_UpdateHandler = () => 
            {
                if(BE_Twiggy.Instance.CurrentState == BE_Twiggy.TwiggyState.Sleep)
                {
                    // Falling asleep while broken stops the watching without completing the
                    // mission.
                    m_UpdateHandler = () => {};
                }
                else if(BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.BrokenEngine)
                {
                    // Any other state than BrokenEngine counts as repaired; the handler is emptied
                    // first so completion fires only once.
                    m_UpdateHandler = () => {};
                    BE_TutorialManager.Instance.HandleMissionComplete();
                }
            };
        }
    }

	void Update()
	{
        m_UpdateHandler();
	}
}
