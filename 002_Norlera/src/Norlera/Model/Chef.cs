using System;
using System.Collections.Generic;

namespace Norlera.Model
{
	/// <summary>
	/// Chef progress and running stats of one account.
	/// </summary>
	public class Chef
	{
		/// <summary>
		/// Ingredient kinds named by recipes, spawners and the UI.
		/// </summary>
		public enum Ingredient
		{
			None = 0,
			Invalid,
			Rat,
			Bacon,
			DoughBall,
			FISH,
			TOAST,
			GOOD1_YOLK,
			GOOD1_SAUSAGE,
			GOOD4_BULB
		}

		/// <summary>
		/// Resources path of the level definitions (ChefController XML).
		/// </summary>
		public static readonly string FileName = "ChefController";

		public bool     Unlocked;
		public TimeSpan Playtime;
		public List<Upgrade>   Upgrades;
		public List<ChefLevel> Levels;
		public int TotalBonusUsed;
		public int TotalFliesKilled;

		public Chef()
		{
			Upgrades = new List<Upgrade>();
			Levels   = new List<ChefLevel>();
		}
	}
}
