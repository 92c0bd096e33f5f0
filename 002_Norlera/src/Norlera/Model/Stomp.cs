using System;
using System.Collections.Generic;

namespace Norlera.Model
{
	/// <summary>
	/// Stomp progress, running stats and tilt calibration of one account.
	/// </summary>
	public class Stomp
	{
		/// <summary>
		/// Resources path of the level definitions (StompController XML).
		/// </summary>
		public static readonly string FileName = "StompController";

		public bool     Unlocked;
		public TimeSpan Playtime;
		public List<Upgrade>    Upgrades;
		public List<StompLevel> Levels;
		public uint  TotalCandyCollected;
		public float CalibratedTiltOffset;

		public Stomp()
		{
			Upgrades = new List<Upgrade>();
			Levels   = new List<StompLevel>();
		}
	}
}
