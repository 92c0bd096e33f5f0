using System;
using System.Collections.Generic;
using UnityEngine;

namespace Norlera.Controller
{
	/// <summary>
	/// Owns the save data: five account slots and the active index. Every data controller reads
	/// and writes the player's progress through it. Each slot is stored with DataHelper.SaveData
	/// (EnchSerializer, base64) under its own PlayerPrefs key. Accessors without an account id use
	/// the active account; BE worlds and levels are 1-based, CH/ED/ST levels are Levels[a*5+b].
	/// </summary>
	public class SaveDataController
	{
		public const int MaxAccounts = 5;
		public const string PPID_Account       = "PPID_ACCOUNT_";
		public const string PPID_ActiveAccount = "PPID_ACTIVE_ACCOUNT";
		/// <summary>
		/// Levels per CH day and per ED/ST world (ChefController.NumLevels, NumLevelsPerWorld).
		/// </summary>
		private const int LevelsPerWorld = 5;

		private static SaveDataController m_Instance;
		private SaveData m_Data = new SaveData(MaxAccounts);

		public static SaveDataController Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new SaveDataController();
				}
				return m_Instance;
			}
		}

		#region Slots

		/// <summary>
		/// Reads the five slots and the active index from PlayerPrefs. A slot that is missing or
		/// fails to load stays free; an active index that names a free slot becomes -1. Returns
		/// true when some slot holds an account.
		/// </summary>
		public bool Load()
		{
			m_Data = new SaveData(MaxAccounts);
			bool found = false;
			for (int i = 0; i < MaxAccounts; ++i)
			{
				Model.Account account = DataHelper.LoadData<Model.Account>(PPID_Account + i);
				if (account != null)
				{
					m_Data.Accounts[i] = account;
				}
				found |= (AccountGlobal(i) != null);
			}

			int index;
			if (int.TryParse(PlayerPrefs.GetString(PPID_ActiveAccount), out index) &&
			    0 <= index && index < MaxAccounts && AccountGlobal(index) != null)
			{
				m_Data.ActiveAccountIndex = index;
			}
			return found;
		}

		/// <summary>
		/// Writes every slot (a free one as empty data) and the active index.
		/// </summary>
		public void Save()
		{
			for (int i = 0; i < MaxAccounts; ++i)
			{
				DataHelper.SaveData(m_Data.Accounts[i], PPID_Account + i);
			}
			PlayerPrefs.SetString(PPID_ActiveAccount, m_Data.ActiveAccountIndex.ToString());
		}

		/// <summary>
		/// Forgets everything in memory: five free slots, no active account.
		/// </summary>
		public void Reset()
		{
			m_Data = new SaveData(MaxAccounts);
		}

		/// <summary>
		/// Frees the slot and saves; clearing the active slot leaves no active account.
		/// </summary>
		public void ClearAccount(int accId)
		{
			m_Data.Accounts[accId] = new Model.Account();
			if (m_Data.ActiveAccountIndex == accId)
			{
				m_Data.ActiveAccountIndex = -1;
			}
			Save();
		}

		/// <summary>
		/// Puts a new profile, built by the data controllers, into the slot. The caller makes it
		/// active and saves.
		/// </summary>
		public void CreateAccount(int slot, string name, Model.AccountGlobal accountGlobal, Model.BrokenEngine brokenEngine,
		                          Model.Chef chef, Model.Stomp stomp, Model.Edison edison)
		{
			accountGlobal.Name    = name;
			accountGlobal.IsTaken = true;

			Model.Account account      = new Model.Account();
			account.AccountGlobalData  = accountGlobal;
			account.BrokenEngineData   = brokenEngine;
			account.ChefData           = chef;
			account.StompData          = stomp;
			account.EdisonData         = edison;
			m_Data.Accounts[slot] = account;
		}

		public int ActiveAccountIndex
		{
			get { return m_Data.ActiveAccountIndex; }
			set { m_Data.ActiveAccountIndex = value; }
		}

		/// <summary>
		/// Null for a free slot.
		/// </summary>
		public Model.AccountGlobal AccountGlobal(int accId)
			{ return m_Data.Accounts[accId].AccountGlobalData; }

		public Model.AccountGlobal ActiveAccountGlobal
			{ get { return AccountGlobal(m_Data.ActiveAccountIndex); } }

		#endregion

		#region Global

		public ushort TutorialStep
		{
			get { return ActiveAccountGlobal.TutorialStep; }
			set { ActiveAccountGlobal.TutorialStep = value; }
		}

		public ushort CurrentRoom { get { return ActiveAccountGlobal.CurrentRoom; } }
		public ushort PrevRoom    { get { return ActiveAccountGlobal.PrevRoom; } }

		public void SwitchRoom(int roomId)
		{
			ActiveAccountGlobal.PrevRoom    = ActiveAccountGlobal.CurrentRoom;
			ActiveAccountGlobal.CurrentRoom = (ushort)roomId;
		}

		public bool AchievementUnlocked(AchievementId id)
			{ return ActiveAccountGlobal.Achievements[(int)id].Achieved; }
		public void UnlockAchievement(AchievementId id)
			{ ActiveAccountGlobal.Achievements[(int)id].Achieved = true; }

		private Model.Room Room(RoomId id)
			{ return ActiveAccountGlobal.Rooms[(int)id]; }

		public bool RoomDiscovered(RoomId id)          { return Room(id).Discovered; }
		public void SetRoomDiscovered(RoomId id)       { Room(id).Discovered = true; }
		public bool SideCharDiscovered(RoomId id)      { return Room(id).SideCharDiscovered; }
		public void SetSideCharDiscovered(RoomId id)   { Room(id).SideCharDiscovered = true; }
		public void SetSideCharUndiscovered(RoomId id) { Room(id).SideCharDiscovered = false; }

		public bool RewardDiscovered(RoomId id, int index)    { return Room(id).Rewards[index]; }
		public void SetRewardDiscovered(RoomId id, int index) { Room(id).Rewards[index] = true; }

		/// <summary>
		/// The stored MissionStatus value of the room's mission.
		/// </summary>
		public int MissionStatus(RoomId id, int index)                { return Room(id).Missions[index]; }
		public void SetMissionStatus(RoomId id, int index, int status) { Room(id).Missions[index] = (ushort)status; }

		public bool InventoryDiscovered(int id)    { return ActiveAccountGlobal.InventoryItems[id]; }
		public void SetInventoryDiscovered(int id) { ActiveAccountGlobal.InventoryItems[id] = true; }

		#endregion

		#region Puzzle

		/// <summary>
		/// The stored PuzzlePieceState of the piece with this flat index.
		/// </summary>
		public ushort PuzzlePieceState(int index)
			{ return ActiveAccountGlobal.PuzzlePieces[index]; }

		/// <summary>
		/// Also keeps PuzzlePiecesAvailable current: it lists the pieces that are AvailableNew or
		/// AvailableStandard, in the order they became available.
		/// </summary>
		public void SetPuzzlePieceState(int index, ushort state)
		{
			Model.AccountGlobal data = ActiveAccountGlobal;
			data.PuzzlePieces[index] = state;

			global::Norlera.Controller.PuzzlePieceState pieceState = (global::Norlera.Controller.PuzzlePieceState)state;
			bool available = pieceState == global::Norlera.Controller.PuzzlePieceState.AvailableNew ||
			                 pieceState == global::Norlera.Controller.PuzzlePieceState.AvailableStandard;
			if (available && !data.PuzzlePiecesAvailable.Contains((ushort)index))
			{
				data.PuzzlePiecesAvailable.Add((ushort)index);
			}
			else if (!available)
			{
				data.PuzzlePiecesAvailable.Remove((ushort)index);
			}
		}

		public List<ushort> PuzzlePiecesAvailable()
			{ return ActiveAccountGlobal.PuzzlePiecesAvailable; }

		public ushort PuzzlePiecesBought
		{
			get { return ActiveAccountGlobal.PuzzlePiecesBought; }
			set { ActiveAccountGlobal.PuzzlePiecesBought = value; }
		}

		/// <summary>
		/// The puzzle shown in the slot, -1 if the slot is empty.
		/// </summary>
		public int GetPuzzleIndexFromSlot(int puzzleSlot)
			{ return ActiveAccountGlobal.PuzzleOrder[puzzleSlot]; }

		/// <summary>
		/// The slot showing the puzzle, -1 if none.
		/// </summary>
		public int GetSlotFromPuzzleIndex(int puzzleIndex)
			{ return ActiveAccountGlobal.PuzzleOrder.IndexOf((short)puzzleIndex); }

		public void LinkPuzzleIndexWithSlot(int puzzleIndex, int puzzleSlot)
			{ ActiveAccountGlobal.PuzzleOrder[puzzleSlot] = (short)puzzleIndex; }

		#endregion

		#region Games

		public Model.BrokenEngine BrokenEngine()          { return BrokenEngine(m_Data.ActiveAccountIndex); }
		public Model.BrokenEngine BrokenEngine(int accId) { return m_Data.Accounts[accId].BrokenEngineData; }

		public Model.BrokenEngineWorld BrokenEngineWorld(int world)
			{ return BrokenEngineWorld(m_Data.ActiveAccountIndex, world); }
		public Model.BrokenEngineWorld BrokenEngineWorld(int accId, int world)
			{ return BrokenEngine(accId).Worlds[world - 1]; }

		public Model.BrokenEngineLevel BrokenEngineLevel(int world, int level)
			{ return BrokenEngineLevel(m_Data.ActiveAccountIndex, world, level); }
		public Model.BrokenEngineLevel BrokenEngineLevel(int accId, int world, int level)
			{ return BrokenEngineWorld(accId, world).Levels[level - 1]; }

		public Model.Chef Chef()          { return Chef(m_Data.ActiveAccountIndex); }
		public Model.Chef Chef(int accId) { return m_Data.Accounts[accId].ChefData; }

		public Model.ChefLevel ChefLevel(int day, int level)
			{ return ChefLevel(m_Data.ActiveAccountIndex, day, level); }
		public Model.ChefLevel ChefLevel(int accId, int day, int level)
			{ return Chef(accId).Levels[day * LevelsPerWorld + level]; }

		public Model.Edison Edison()          { return Edison(m_Data.ActiveAccountIndex); }
		public Model.Edison Edison(int accId) { return m_Data.Accounts[accId].EdisonData; }

		public Model.EdisonLevel EdisonLevel(int world, int level)
			{ return EdisonLevel(m_Data.ActiveAccountIndex, world, level); }
		public Model.EdisonLevel EdisonLevel(int accId, int world, int level)
			{ return Edison(accId).Levels[world * LevelsPerWorld + level]; }

		public Model.Stomp Stomp()          { return Stomp(m_Data.ActiveAccountIndex); }
		public Model.Stomp Stomp(int accId) { return m_Data.Accounts[accId].StompData; }

		public Model.StompLevel StompLevel(int world, int level)
			{ return StompLevel(m_Data.ActiveAccountIndex, world, level); }
		public Model.StompLevel StompLevel(int accId, int world, int level)
			{ return Stomp(accId).Levels[world * LevelsPerWorld + level]; }

		#endregion

		#region Upgrades

		private List<Model.Upgrade> Upgrades(EnchGameId gameId)
		{
			switch (gameId)
			{
				case EnchGameId.BE: return BrokenEngine().Upgrades;
				case EnchGameId.CH: return Chef().Upgrades;
				case EnchGameId.ED: return Edison().Upgrades;
				case EnchGameId.ST: return Stomp().Upgrades;
				default: throw new ArgumentException("No upgrades for " + gameId);
			}
		}

		public bool IsUpgradeBought(EnchGameId gameId, int id)   { return Upgrades(gameId)[id].Purchased; }
		public void MarkUpgradeBought(EnchGameId gameId, int id) { Upgrades(gameId)[id].Purchased = true; }
		public void DisableUpgrade(EnchGameId gameId, int id)    { Upgrades(gameId)[id].Purchased = false; }

		#endregion
	}
}
