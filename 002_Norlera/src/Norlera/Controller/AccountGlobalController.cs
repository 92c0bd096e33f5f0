/*
 * Builds the default save model for a new account and reads or writes account-level values through
 * the SaveDataController singleton. The sub-controllers made in the constructor supply the default
 * achievement, room and puzzle data that Create puts together. Names, gears and the tutorial step
 * are read from the save by account index, or from the active account when no index is given.
 * Account slots run from 0 to SaveDataController.MaxAccounts minus one, and a slot counts as taken
 * when the save holds data for it.
 */
using System;
using System.Collections.Generic;

namespace Norlera.Controller
{
	public class AccountGlobalController
	{
		public AchievementListController     AchievementListController;
		public RoomListController            RoomListController;
		public List<InventoryItemController> InventoryItems;
		public PuzzleController              PuzzleController;
		public Scenes_Ench LastScene;

		public AccountGlobalController()
		{
			AchievementListController = new AchievementListController();
			RoomListController        = new RoomListController();
			InventoryItems            = new List<InventoryItemController>();
			PuzzleController          = new PuzzleController();
			LastScene = Scenes_Ench.garden_menu;
		}

		public Norlera.Model.AccountGlobal Create()
		{
			Norlera.Model.AccountGlobal data = new Norlera.Model.AccountGlobal();
			data.Achievements = AchievementListController.Create();
			// A fresh account starts in room 1, with previous room 0 and tutorial step 0.
			data.CurrentRoom  = 1;
			data.PrevRoom     = 0;
			data.TutorialStep = 0;
			data.Rooms        = RoomListController.Create();
			data.PuzzlePieces = PuzzleController.Create();
			data.PuzzleOrder  = new List<short>();
			// PuzzleOrder gets one -1 per puzzle, so a NumPuzzles of 4 gives [-1, -1, -1, -1].
			for (int i = 0; i < PuzzleController.NumPuzzles; ++i)
			{
				data.PuzzleOrder.Add(-1);
			}

			List<bool> inventoryItems = new List<bool>();
			// Adds one false flag per InventoryItemId value, so each list position lines up with
			// an item's position in the enum's value list.
			for (int i = 0; i < Enum.GetValues(typeof(InventoryItemId)).Length; ++i)
			{
				inventoryItems.Add(false);
			}
			data.InventoryItems = inventoryItems;
			
			return data;
		}

		public string[] AccountNames
		{
			get
			{
				// A slot stays null unless that account index is taken, so callers can tell empty
				// slots from named ones by position.
				string[] names = new string[5] { null, null, null, null, null };
				
				for (int i = 0; i < SaveDataController.MaxAccounts; ++i)
				{
					if (IsTaken(i))
					{
						names[i] = GetAccountName(i);
					}
				}
				
				return names;
			}
		}

		/// <summary>
		/// GetAccountName, SetAccountName and the gear methods dereference this same account data,
		/// so they need a slot for which this returns true.
		/// </summary>
		public bool IsTaken(int accId)
			{ return (SaveDataController.Instance.AccountGlobal(accId) != null); }

		public string GetAccountName(int accId)
			{ return SaveDataController.Instance.AccountGlobal(accId).Name; }

		public void SetAccountName(int accId, string name)
			{ SaveDataController.Instance.AccountGlobal(accId).Name = name; }

		public string AccountName
		{
			get { return GetAccountName(SaveDataController.Instance.ActiveAccountIndex); }
			set { SetAccountName(SaveDataController.Instance.ActiveAccountIndex, value); }
		}

		public int Gears(int accId)
			{ return SaveDataController.Instance.AccountGlobal(accId).Gears; }
		public int Gears()
			{ return Gears(SaveDataController.Instance.ActiveAccountIndex); }

		/// <summary>
		/// The amount is cast to ushort before it is added to or taken from the active account's
		/// gear count.
		/// </summary>
		public void SumGears(int amount)
			{ SaveDataController.Instance.ActiveAccountGlobal.Gears += (ushort)amount; }
		public void RemoveGears(int amount)
			{ SaveDataController.Instance.ActiveAccountGlobal.Gears -= (ushort)amount; }

		public void SumGears(int accId, int amount)
			{ SaveDataController.Instance.AccountGlobal(accId).Gears += (ushort)amount; }
		
		/// <summary>
		/// Reads and writes the save's tutorial step, which SaveDataController holds for the active
		/// account.
		/// </summary>
		public ushort TutorialStep
		{
			get { return SaveDataController.Instance.TutorialStep; }
			set { SaveDataController.Instance.TutorialStep = value; }
		}
	}
}
