using Norlera.Controller;
using UnityEngine;

/// <summary>
/// Edison Debug Menu
/// </summary>
public class ED_DEBUG_Menu : MonoBehaviour 
{
    // Class fields
    EdisonController m_EdisonController;

    // Public fields
    public bool[] DEBUG_UnlockLevels = new bool[20];

    /// <summary>
    /// Gears are topped up to this amount; a balance already above it is left alone.
    /// </summary>
    public int FillGearsTo = 100;

    public bool RemoveUpgrades = true;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () 
	{
        // Init class fields
        m_EdisonController = DataController.Instance.GameData.EdisonController;

        // Unlock levels
	    for (int i = 0; i < DEBUG_UnlockLevels.Length; i++)
	    {
	        if (DEBUG_UnlockLevels[i])
	        {
                // Index i has to be inside Levels.
                m_EdisonController.Levels[i].Unlocked = true;
	        }
	    }

        // Increment gears
	    int gears = DataController.Instance.GameData.AccountGlobalController.Gears();
        // With 30 gears and FillGearsTo 100 this adds 70; the clamp means nothing is ever removed.
        DataController.Instance.GameData.AccountGlobalController.SumGears(Mathf.Clamp(FillGearsTo - gears, 0, FillGearsTo));

        // Remove perks
        if (RemoveUpgrades)
        {
            DataController.Instance.GameData.EdisonController.DisableUpgrades();
        }
	}
}
