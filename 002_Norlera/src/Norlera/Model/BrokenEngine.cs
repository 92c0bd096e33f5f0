using System;
using System.Collections.Generic;

namespace Norlera.Model
{
	/// <summary>
	/// Broken Engine progress and running stats of one account.
	/// </summary>
	public class BrokenEngine
	{
		/// <summary>
		/// Resources path of the level definitions (BrokenEngineController XML).
		/// </summary>
		public static readonly string FileName = "BrokenEngineController";

		public bool Unlocked;
		public bool PassedFirstSpiderweb;
		public List<Upgrade> Upgrades;
		public List<BrokenEngineWorld> Worlds;
		public TimeSpan Playtime;
		public TimeSpan TimeBoosting;
		public TimeSpan TimeBrokenEngine;
		public TimeSpan TimeSpiderweb;
		public TimeSpan TimeShockGate;
		public ushort Deaths;
		public uint   NumApples;
		public uint   NumOranges;
		public uint   NumCherries;
		public ushort NumBeeHits;
		public ushort NumBolsterHits;
		public ushort NumBalloonPops;
		public ushort NumTireCuts;
		public uint   EnergyLost;
		public uint   EnergyWon;
		public uint   NumCombo3;
		public uint   NumCombo4;

		public BrokenEngine()
		{
			Upgrades = new List<Upgrade>();
			Worlds   = new List<BrokenEngineWorld>();
		}
	}
}
