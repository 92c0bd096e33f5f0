/*
 * Describes one room of the hub: a list of rewards, each tied to an achievement, and a list of
 * missions, with their progress in SaveDataController.Instance keyed by room id and list position.
 * The constructor fills both lists from per-room tables chosen by the id, so a controller's list
 * position is the index it uses in the save data. Create builds a blank Room record with the same
 * list lengths. Mission methods move missions from Unlocked to Active and summarize the room's
 * progress, while reward methods pick rewards whose achievement is unlocked but not yet
 * discovered. The room's side character is discovered through a condition delegate given at
 * construction.
 */
using UnityEngine;
using Norlera.Model;
using System;
using System.Collections.Generic;
using Norlera.Controller;

public class RoomController {
	public List<RewardController> Rewards;
	public List<MissionController> Missions;
	
	private RoomId m_Id;

	/// <summary>
	/// Evaluated only by TryDiscoverSideChar, and only when discovery is not forced.
	/// </summary>
	private Func<bool> m_SideCharUnlockCond;
	private MissionProgress m_MissionProgress;

	/// <summary>
	/// Lists are created before the switch so an id with no table still gets two empty lists.
	/// </summary>
	public RoomController ( RoomId id, Func<bool> sideCharUnlockCond ) {
		m_Id = id;
		m_SideCharUnlockCond = sideCharUnlockCond;
		Rewards = new List<RewardController>();
		Missions = new List<MissionController>();
		switch ( id ) {
			// The hall gets rewards but no missions.
			case RoomId.Hall:
				CreateHallRewards();
				break;
			case RoomId.Garden:
				CreateGardenRewards();
				CreateGardenMissions();
				break;
			case RoomId.Living:
				CreateLivingRewards();
				CreateLivingMissions();
				break;
			case RoomId.Kitchen:
				CreateKitchenRewards();
				CreateKitchenMissions();
				break;
			case RoomId.Basement:
				CreateBasementRewards();
				CreateBasementMissions();
				break;
			default: break;
		}
	}

	public RoomId Id {
		get {
			return m_Id;
		}
		private set {
			m_Id = value;
		}
	}

    /// <summary>
    /// Lengths must match the lists built in the constructor, since rewards and missions address
    /// their save slots by list position.
    /// </summary>
    public Room Create() {
        Room room = new Room();
        for ( int i = 0; i < Rewards.Count; ++i ) {
            room.Rewards.Add( false );
        }
        for ( int i = 0; i < Missions.Count; ++i ) {
            // Every mission starts with stored status zero.
            room.Missions.Add( (ushort)0 );
        }
        return room;
    }

	/// <summary>
	/// Any Active mission wins at once and ends the scan.
	/// </summary>
	public MissionProgress GetMissionProgress() {
		int finishedCount = 0;
		int unlockedCount = 0;
		foreach ( MissionController mc in Missions ) {
			switch ( mc.MissionStatus ) {
				case MissionStatus.Unlocked:
					++unlockedCount;
				break;
				case MissionStatus.Finished:
					++finishedCount;
				break;
				case MissionStatus.Active:
					return MissionProgress.MissionActive;
				default: break;
			}
		}
		// A room with no missions also lands here, since 0 equals 0.
		if ( finishedCount == Missions.Count ) {
			return MissionProgress.AllComplete;
		}
		else if ( unlockedCount > 0 ) {
			// With 12 missions, 3 finished and 1 unlocked the result is NewMission; with none
			// finished it is FirstMission.
			return finishedCount == 0 ? MissionProgress.FirstMission : MissionProgress.NewMission;
		}
		// Reached when nothing is active, none is unlocked and not all are finished.
		return MissionProgress.NoMissions;
	}

	/// <summary>
	/// Checks if achievement required mission is unlocked.
	/// </summary>
	public void TryUnlockMissions() {
		// Every mission is tried; each one's result is discarded and only its stored status
		// changes.
		foreach ( MissionController mission in Missions ) {
			mission.TryUnlock();
		}
	}

	/// <summary>
	/// Sets to Active one of the Unlocked missions.
	/// </summary>
	/// <returns>The next mission.</returns>
	public MissionController ActivateNextMission() {
		// Gathers the Unlocked missions, from which one is drawn at random below.
		List<MissionController> unlockedMissions =
			new List<MissionController>();
		foreach ( MissionController mission in Missions ) {
			if ( mission.MissionStatus == MissionStatus.Unlocked ) {
				unlockedMissions.Add( mission );
			}
		}
		// The int overload of Random.Range excludes the upper bound, so any unlocked mission can
		// be chosen.
		MissionController nextUp = unlockedMissions[UnityEngine.Random.Range( 0, unlockedMissions.Count )];
		nextUp.MissionStatus = MissionStatus.Active;
		return nextUp;
	}

	/// <summary>
	/// Sets the mission at that list position to Active without checking its current status.
	/// </summary>
	public MissionController ActivateMission( int index ) {
		MissionController mission = Missions[index];
		mission.MissionStatus = MissionStatus.Active;
		return mission;
	}

	/// <summary>
	/// Returns the first Active mission in list order, or null when none is active.
	/// </summary>
	public MissionController ActiveMission {
		get {
			foreach ( MissionController mission in Missions ) {
				if ( mission.MissionStatus == MissionStatus.Active ) {
					return mission;
				}
			}
			return null;
		}
	}

	//////////////////////////////////////////////////////////////
	// MISSION CONTROL METHODS
	//////////////////////////////////////////////////////////////
	private void CreateGardenMissions() {
		// The post-increment numbers missions 0 to 11 in the order added, matching their save
		// slots.
		int i = 0;
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.ST_BigCandy ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.BE_Lucky ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.CH_ComboMaster ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.BE_Arachnaphobia ) );

		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.ST_NoCandy ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.BE_Electric ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.CH_FlyKeeper ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.CH_CrushRotten ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.CH_Bonus ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.ST_Hidden ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
	}

	/// <summary>
	/// Twelve missions; those with false need no achievement to unlock.
	/// </summary>
	private void CreateLivingMissions() {
		int i = 0;
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.ST_GardenSurvivor ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.CH_FlyKiller ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.CH_Bouncer ) );

		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.BE_Tired ) );
	}

	/// <summary>
	/// Twelve missions, numbered in order from zero like the other rooms.
	/// </summary>
	private void CreateKitchenMissions() {
		int i = 0;
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.BE_BeesKiller ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.BE_Tired ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.BE_5Gold ) );
        Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, true, AchievementId.BE_FreeFall ) );
        
        Missions.Add( new MissionController( m_Id, i++, true, AchievementId.CH_Bouncer ) );
        Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
        Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
        Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
    }

	/// <summary>
	/// Twelve missions, none needing an achievement to unlock.
	/// </summary>
	private void CreateBasementMissions() {
		int i = 0;
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );

		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
		Missions.Add( new MissionController( m_Id, i++, false, AchievementId.GL_TEST ) );
	}

	//////////////////////////////////////////////////////////////
	// REWARD CONTROL METHODS
	//////////////////////////////////////////////////////////////
	private void CreateHallRewards() {
		// Fifteen rewards numbered 0 to 14 in the order added; the hall is the only room with more
		// than five.
		int i = 0;
		Rewards.Add( new RewardController( AchievementId.BE_Finished, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.ST_Finished, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.CH_Finished, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.ED_Finished, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.GL_Finished, m_Id, i++ ) );

		Rewards.Add( new RewardController( AchievementId.BE_GoldStars, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.ST_GoldStars, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.CH_GoldStars, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.ED_GoldStars, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.GL_GoldStars, m_Id, i++ ) );

		Rewards.Add( new RewardController( AchievementId.ST_NoCandy, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.CH_Bouncer, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.ST_BigCandy, m_Id, i++ ) );

		Rewards.Add( new RewardController( AchievementId.CH_ComboMaster, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.ED_5Gold, m_Id, i++ ) );
	}

	/// <summary>
	/// Five rewards, indices 0 to 4.
	/// </summary>
	private void CreateGardenRewards() {
		int i = 0;
		Rewards.Add( new RewardController( AchievementId.BE_BeesKiller, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.BE_Arachnaphobia, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.BE_FruitSalad, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.CH_CrushRotten, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.BE_Tired, m_Id, i++ ) );
	}

	/// <summary>
	/// Five rewards, indices 0 to 4.
	/// </summary>
	private void CreateLivingRewards() {
		int i = 0;
		Rewards.Add( new RewardController( AchievementId.ST_Hidden, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.BE_FreeFall, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.CH_5Gold, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.ST_CompleteThree, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.CH_FlyKeeper, m_Id, i++ ) );
	}

	/// <summary>
	/// CH_ComboMaster is also linked to a hall reward, but each room looks only at its own list.
	/// </summary>
	private void CreateKitchenRewards() {
		int i = 0;
		Rewards.Add( new RewardController( AchievementId.CH_Bonus, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.BE_Electric, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.ST_5Gold, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.CH_ComboMaster, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.CH_FlyKiller, m_Id, i++ ) );
	}

	/// <summary>
	/// Five rewards, indices 0 to 4.
	/// </summary>
	private void CreateBasementRewards() {
		int i = 0;
		Rewards.Add( new RewardController( AchievementId.ST_SweetTooth, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.ST_GardenSurvivor, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.BE_5Gold, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.BE_Lucky, m_Id, i++ ) );
		Rewards.Add( new RewardController( AchievementId.BE_Survive, m_Id, i++ ) );
    }

	/// <summary>
	/// Returns the first reward in this room linked to the achievement, or null when none is.
	/// </summary>
	public RewardController Reward( AchievementId achId) {
		foreach ( RewardController rwrd in Rewards ) {
			if ( achId == rwrd.LinkedAchievement ) {
				return rwrd;
			}
		}
		return null;
	}

	/// <summary>
	/// Collects rewards whose achievement is unlocked but which are not yet discovered, in list
	/// order.
	/// </summary>
	public List<RewardController> RewardsToUnlock() {
		List<RewardController> unlocked = new List<RewardController>();
		foreach ( RewardController rwrd in Rewards ) {
			if ( rwrd.ReadyToUnlock ) {
				unlocked.Add( rwrd );
			}
		}
		return unlocked;
	}

	/// <summary>
	/// The enum name of the room id.
	/// </summary>
	public string StringId {
		get {
			return m_Id.ToString();
		}
	}
	public bool IsDiscovered {
        get {
			return SaveDataController.Instance.RoomDiscovered( m_Id );
		}
	}
	/// <summary>
	/// Writes the room's discovered flag in the save data.
	/// </summary>
	public void SetDiscovered() {
        SaveDataController.Instance.SetRoomDiscovered( m_Id );
	}
	public bool IsSideCharDiscovered {
        get {
            return SaveDataController.Instance.SideCharDiscovered( m_Id );
        }
	}
	/// <summary>
	/// Private, so discovery goes through TryDiscoverSideChar, which also saves.
	/// </summary>
	private void SetSideCharDiscovered() {
        SaveDataController.Instance.SetSideCharDiscovered( m_Id );
	}
	public void SetSideCharUndiscovered() {
        SaveDataController.Instance.SetSideCharUndiscovered( m_Id );
	}
	/// <summary>
	/// Returns true only when this call discovers the side character.
	/// </summary>
	public bool TryDiscoverSideChar (bool force = false)
    {
		// An already discovered character returns false with no save.
		if ( IsSideCharDiscovered ) {
			return false;
		}
		// A forced call skips the condition delegate entirely.
		bool unl = force || m_SideCharUnlockCond();
		if ( unl ) {
			SetSideCharDiscovered();
		}
		// Saves whenever the character was not yet discovered, even if the condition failed.
		DataController.Instance.GameData.SaveData();
		return unl;
	}
}
