using System.Collections.Generic;

namespace Norlera.Model
{
	/// <summary>
	/// Saved state of one tree-house room: one flag per reward, one MissionStatus per mission.
	/// </summary>
	public class Room
	{
		public bool Discovered;
		public bool SideCharDiscovered;
		public List<bool>   Rewards;
		public List<ushort> Missions;

		public Room()
		{
			Rewards  = new List<bool>();
			Missions = new List<ushort>();
		}
	}
}
