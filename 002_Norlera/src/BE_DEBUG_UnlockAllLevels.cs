/*
 * When UnlockAll is set, marks every world and each of its levels in the broken-engine data as
 * unlocked as soon as this component wakes.
 */
using UnityEngine;

public class BE_DEBUG_UnlockAllLevels : MonoBehaviour
{
	public bool UnlockAll = true;

	// Use this for initialization
	void Awake ()
	{
		if (UnlockAll)
		{
			var broken = DataController.Instance.GameData.BrokenEngineController;
			foreach (var world in broken.Worlds)
			{
				world.Unlocked = true;
				foreach (var level in world.Levels)
				{
					level.Unlocked = true;
				}
			}
		}
	}
}
