/*
 * Wraps one mission of a room, with its status stored in SaveDataController.Instance under the
 * room id and mission index. A mission can move out of Waiting to Unlocked only when it needs no
 * achievement, or when its required achievement is unlocked on the shared account controller.
 */
using UnityEngine;
using Norlera.Controller;

public class MissionController {
	private RoomId m_RoomId;
	// From 0 to number of missions on the room.
	private int m_Index;
	public bool IsAchievementRequired;
	public AchievementId RequiredAchievement;

	public MissionController( RoomId roomId, int index,
        bool isAchievementRequired = false, AchievementId requiredAchievement = AchievementId.GL_TEST ) {
        m_RoomId = roomId;
        m_Index = index;
        IsAchievementRequired = isAchievementRequired;
        RequiredAchievement = requiredAchievement;
	}
    /// <summary>
    /// The stored value is an int, cast to and from MissionStatus on every access.
    /// </summary>
    public MissionStatus MissionStatus {
        get {
            return (MissionStatus)SaveDataController.Instance.MissionStatus( m_RoomId, m_Index );
        }
        set {
            SaveDataController.Instance.SetMissionStatus( m_RoomId, m_Index, (int)value );
        }
    }
    public string StrTexName {
		get {
			// Garden missions use the Twiggoo clue textures; every other room uses the Clara clue
			// textures.
			string charStr = m_RoomId == RoomId.Garden ? "TwiggooClue" : "ClaraClue";
			// The index is shown one-based with two digits, so Garden index 2 yields
			// "TH_TwiggooClue_03".
			return "TH_" + charStr + "_" + ( m_Index + 1 ).ToString( "00" );
		}
	}
	public int Index {
		get {
			return m_Index;
		}
	}
	/// <summary>
	/// Returns false if already unlocked or failed to unlock.
	/// </summary>
	public bool TryUnlock() {
        // Only a Waiting mission can be unlocked; any other status returns false without a change.
        if ( MissionStatus != MissionStatus.Waiting ) {
            // Already unlocked, active or finished.
            return false;
        }
        else {
            // RequiredAchievement is read only when IsAchievementRequired is true.
            if ( !IsAchievementRequired ||
                DataController.Instance.GameData.AccountGlobalController.AchievementListController.Achievement(RequiredAchievement).AchievementUnlocked() ) {
                MissionStatus = MissionStatus.Unlocked;
                return true;
            }
            else {
                return false;
            }
        }
    }
}
