/*
 * Builds the room controllers in a fixed order, pairing each room with a callback that reads
 * unlock state from the game data, and resolves rooms by position. Room, CurrentRoom and PrevRoom
 * all index that list with an integer, so list order must match the numeric RoomId values that
 * SwitchRoom stores through the save data controller.
 */
using System;
using Norlera.Model;
using System.Collections.Generic;
using UnityEngine;

namespace Norlera.Controller
{
	public class RoomListController
	{
		public const int ShowTwiggoStep = 1;

		protected List<RoomController> m_Rooms = null;

		public RoomListController ()
		{
			m_Rooms = new List<RoomController>();
			// Insertion order is the lookup key: moving a line changes which RoomId each index
			// returns. The hall's callback always reports false.
			m_Rooms.Add(new RoomController(RoomId.Hall, () => 
				{
					return false;
				}));
			m_Rooms.Add(new RoomController(RoomId.Garden, CheckSideCharGarden));
			m_Rooms.Add(new RoomController(RoomId.Living, CheckSideCharLiving));
			m_Rooms.Add(new RoomController(RoomId.Kitchen, CheckSideCharKitchen));
			m_Rooms.Add(new RoomController(RoomId.Basement, CheckSideCharBasement));
		}
		
		public List<RoomController> Rooms
		{
			get { return m_Rooms; }
			private set { m_Rooms = value; }
		}

		bool CheckSideCharGarden()
		{
			// Either condition is enough: tutorial step exactly 1, or world 2 level 1 unlocked.
			bool tutorial = DataController.Instance.GameData.AccountGlobalController.TutorialStep == ShowTwiggoStep;
			bool twiggo = DataController.Instance.GameData.BrokenEngineController.World(2).Level(1).Unlocked;

			return tutorial || twiggo;
		}

		bool CheckSideCharLiving()
		{			
			return DataController.Instance.GameData.StompController.Level(1, 0).Unlocked;
		}

		bool CheckSideCharBasement()
		{
			return DataController.Instance.GameData.EdisonController.Level(1, 0).Unlocked;
		}

		bool CheckSideCharKitchen()
		{
			return DataController.Instance.GameData.ChefController.Level(1, 0).Unlocked;
		}

		public List<Norlera.Model.Room> Create()
		{
			List<Norlera.Model.Room> result = new List<Norlera.Model.Room>();
			foreach (RoomController roomController in m_Rooms)
			{
				result.Add(roomController.Create());
			}
			return result;
		}
		
		public void SwitchRoom(RoomId newRoomId)
		{
			SaveDataController.Instance.SwitchRoom((int)newRoomId);
		}

		public RoomController CurrentRoom
		{
			get
			{
				// Indexes by the saved integer, so any value outside 0 to 4 throws
				// ArgumentOutOfRangeException.
				return m_Rooms[SaveDataController.Instance.CurrentRoom];
			}
		}

		public RoomController PrevRoom
		{
			get
			{
				return m_Rooms[SaveDataController.Instance.PrevRoom];
			}
		}
		
		public RoomController Room(RoomId id)
		{
			return m_Rooms[Convert.ToInt16(id)];
		}
	}
}
