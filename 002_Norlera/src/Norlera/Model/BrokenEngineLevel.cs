using System;

namespace Norlera.Model
{
	/// <summary>
	/// Saved state and totals of one Broken Engine level.
	/// </summary>
	public class BrokenEngineLevel
	{
		public bool     Unlocked;
		public ushort   Highscore;
		public TimeSpan TotalPlaytimeFinishedGames;
		public ushort   TotalScoreFinishedGames;
		public ushort   FinishedGames;
	}
}
