/*
 * Reports completion once, on the first frame PickupScore reaches TargetScore, and m_Triggered
 * blocks any repeat.
 */
using UnityEngine;

public class BE_TutorialSuccesOnScore : MonoBehaviour 
{
    public int TargetScore = 10;

    bool m_Triggered = false;

    void Update()
    {
        if(BE_SessionDataLevel.PickupScore >= TargetScore && !m_Triggered)
        {
            m_Triggered = true;
            BE_TutorialManager.Instance.HandleMissionComplete();
        }
    }
}
