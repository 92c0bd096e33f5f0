using System;
using System.Collections.Generic;

namespace Norlera.Model
{
	/// <summary>
	/// Edison progress and running stats of one account.
	/// </summary>
	public class Edison
	{
		/// <summary>
		/// Resources path of the level definitions (EdisonController XML).
		/// </summary>
		public static readonly string FileName = "EdisonController";

		public bool     Unlocked;
		public TimeSpan Playtime;
		public List<Upgrade>     Upgrades;
		public List<EdisonLevel> Levels;
		public uint TotalLedsLit;
		public uint TotalHeadCrashes;

		public Edison()
		{
			Upgrades = new List<Upgrade>();
			Levels   = new List<EdisonLevel>();
		}
	}
}
