/*
 * Links one room reward to an achievement, with its discovered flag kept in
 * SaveDataController.Instance under room id and index. A reward is ready to unlock once its
 * achievement is unlocked but it has not yet been discovered.
 */
using UnityEngine;
using Norlera.Controller;

public class RewardController {
	private RoomId m_RoomId;
	private int m_Index;
	public AchievementId LinkedAchievement;

	public RewardController(AchievementId linkedAchievement, RoomId roomId, int index ) {
		LinkedAchievement = linkedAchievement;
		m_RoomId = roomId;
		m_Index = index;
	}
	
	public bool Discovered {
		get {
			return SaveDataController.Instance.RewardDiscovered( m_RoomId, m_Index );
		}
		// Only true is written; assigning false leaves the stored flag as it is.
		set {
			if ( value ) {
                SaveDataController.Instance.SetRewardDiscovered( m_RoomId, m_Index );
			}
		}
	}
	public bool Unlocked {
		get {
			return DataController.Instance.GameData.GetAchievements().Achievement( LinkedAchievement ).AchievementUnlocked();
		}
	}
	public string LclId {
		get {
			// Built from room and achievement names, so Hall with BE_Finished gives
			// "RWRD_Hall_BE_Finished".
			return "RWRD_" + m_RoomId.ToString() + "_" + LinkedAchievement.ToString();
		}
	}
	public bool ReadyToUnlock {
		get {
			return !Discovered && Unlocked;
		}
	}
}
