using System.Collections.Generic;

namespace Norlera.Model
{
	/// <summary>
	/// Profile data shared by all games: name, gears, tree-house progress, achievements and puzzle.
	/// </summary>
	public class AccountGlobal
	{
		public List<Achievement> Achievements;
		public bool   IsTaken;
		public string Name;
		public ushort Gears;
		public ushort CurrentRoom;
		public ushort PrevRoom;
		public ushort TutorialStep;
		public List<Room>   Rooms;
		public List<bool>   InventoryItems;
		/// <summary>
		/// One PuzzlePieceState per piece, by flat piece index.
		/// </summary>
		public List<ushort> PuzzlePieces;
		/// <summary>
		/// Puzzle index placed in each puzzle slot, -1 for an empty slot.
		/// </summary>
		public List<short>  PuzzleOrder;
		public ushort PuzzlePiecesBought;
		/// <summary>
		/// Flat indices of the pieces that are out of the pool and not placed.
		/// </summary>
		public List<ushort> PuzzlePiecesAvailable;

		public AccountGlobal()
		{
			Achievements          = new List<Achievement>();
			Rooms                 = new List<Room>();
			InventoryItems        = new List<bool>();
			PuzzlePieces          = new List<ushort>();
			PuzzleOrder           = new List<short>();
			PuzzlePiecesAvailable = new List<ushort>();
		}
	}
}
