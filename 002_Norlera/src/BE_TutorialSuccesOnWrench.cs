/*
 * Reports completion once, when the energy won in the level reaches the pickup manager's
 * WrenchEnergy.
 */
using UnityEngine;

public class BE_TutorialSuccesOnWrench : MonoBehaviour 
{
    bool m_Triggered;

    void Update()
    {
        if(BE_SessionDataLevel.EnergyWon >= BE_PickupManager.Instance.WrenchEnergy && !m_Triggered)
        {
            m_Triggered = true;
            BE_TutorialManager.Instance.HandleMissionComplete();
        }
    }
}
