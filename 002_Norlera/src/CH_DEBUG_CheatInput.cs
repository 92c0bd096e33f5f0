/*
 * Applies debug cheats once at Awake. It unlocks every level of each day whose DEBUG_UnlockDays
 * flag is set, adds FreeGears gears to the account, and disables chef upgrades when RemoveUpgrades
 * is true.
 */
using UnityEngine;

public class CH_DEBUG_CheatInput : MonoBehaviour
{	
	// player data unlock
	public bool DEBUG_UnlockTutorial;
	public bool[] DEBUG_UnlockDays;
	
	private Norlera.Controller.ChefController m_CC;
	
	// gear unlock
	public int FreeGears = 100;
	public bool RemoveUpgrades = true;
	
	void Awake()
	{
		m_CC = DataController.Instance.GameData.ChefController;
		
		// The array index is used as the day number, so slot 0 unlocks the levels that LevelsOfDay
		// returns for day 0.
		for(int i=0; i<DEBUG_UnlockDays.Length; i++)
		{
			if(DEBUG_UnlockDays[i] == true)
			{
				foreach(var lvl in m_CC.LevelsOfDay(i))
				{
					lvl.Unlocked = true;
				}
			}
		}
		
		DataController.Instance.GameData.AccountGlobalController.SumGears(FreeGears);
		if (RemoveUpgrades)
		{
			DataController.Instance.GameData.ChefController.DisableUpgrades();
		}
	}
}
