/*
 * Describes one Broken Engine level by its world and level numbers, its score thresholds and its
 * gear settings. Its progress (unlock flag, highscore and finished-run totals) is read and written
 * in the save through SaveDataController, looked up by world and level number. The progress
 * properties carry XmlIgnore, so XML serialization of the controller stores only the layout
 * fields. Progress properties without an account index use the active account, while GetHighscore
 * and ToString take one explicitly. Star turns a score into a medal, and BestOfTheRest finds the
 * strongest other account for score comparisons.
 */
using System;
using System.Text;
using UnityEngine;

namespace Norlera.Controller
{
	[Serializable]
	public class BrokenEngineLevelController
	{
		/// <summary>
		/// Layout settings kept on the controller itself, not in the save.
		/// </summary>
		private ushort m_WorldNumber;
		private ushort m_Number;
		private ushort m_ScoreChocolate;
		private ushort m_ScoreSilver;
		private ushort m_ScoreGold;
		private ushort m_GearMax;
		private ushort m_GearChance;

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor; it leaves every setting at 0.
		/// </summary>
		public BrokenEngineLevelController() { }

		public BrokenEngineLevelController(ushort worldNumber, ushort number, ushort scoreChocolate,
		                                   ushort scoreSilver, ushort scoreGold, ushort gearMax, ushort gearChance) : this()
		{
			m_WorldNumber  = worldNumber;
			m_Number	   = number;
			m_ScoreChocolate = scoreChocolate;
			m_ScoreSilver  = scoreSilver;
			m_ScoreGold    = scoreGold;
			m_GearMax      = gearMax;
			m_GearChance   = gearChance;
		}

		public ushort WorldNumber
		{
			get { return m_WorldNumber; }
			set { m_WorldNumber = value; }
		}
		public ushort Number
		{
			get { return m_Number; }
			set { m_Number = value; }
		}

		public ushort ScoreChocolate
		{
			get { return m_ScoreChocolate; }
			set { m_ScoreChocolate = value; }
		}
		public ushort ScoreGold
		{
			get { return m_ScoreGold; }
			set { m_ScoreGold = value; }
		}
		public ushort ScoreSilver
		{
			get { return m_ScoreSilver; }
			set { m_ScoreSilver = value; }
		}

		public ushort GearChance
		{
			get { return m_GearChance; }
			set { m_GearChance = value; }
		}
		public ushort GearMax
		{
			get { return m_GearMax; }
			set { m_GearMax = value; }
		}

		public Norlera.Model.BrokenEngineLevel Create()
		{
			// Returns a fresh save record, without copying the thresholds into it.
			Norlera.Model.BrokenEngineLevel data = new Norlera.Model.BrokenEngineLevel();
			return data;
		}
		
		public string ToString(int accId)
		{
			// Reads accId's save record, not the active account's.
			Norlera.Model.BrokenEngineLevel save = SaveDataController.Instance.BrokenEngineLevel(accId, WorldNumber, Number);
			StringBuilder sb = new StringBuilder();
			sb.Append("Level " + WorldNumber.ToString() + "-" + Number.ToString() + " [" + (save.Unlocked? "UNLOCKED" : "LOCKED") + "]\n");
			sb.Append(" > Highscore: " + save.Highscore + "\n");
			return sb.ToString();
		}

		[System.Xml.Serialization.XmlIgnore]
		public bool Unlocked
		{
			// The world and level numbers pick the active account's save record, so both must
			// match an existing entry.
			get { return SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).Unlocked; }
			set { SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).Unlocked = value; }
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public bool HasGold
		{
			// Gold is reached at or above ScoreGold, which is 150 with the world controller's
			// settings.
			get { return SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).Highscore >= ScoreGold; }
		}

		public ushort GetHighscore(int accId)
			{ return SaveDataController.Instance.BrokenEngineLevel(accId, WorldNumber, Number).Highscore; }

		[System.Xml.Serialization.XmlIgnore]
		public ushort Highscore
		{
			get { return SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).Highscore; }
			set { SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).Highscore = value; }
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public TimeSpan TotalPlaytimeFinishedGames
		{
			get { return SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).TotalPlaytimeFinishedGames; }
			set { SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).TotalPlaytimeFinishedGames = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public ushort TotalScoreFinishedGames
		{
			get { return SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).TotalScoreFinishedGames; }
			set { SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).TotalScoreFinishedGames = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public ushort FinishedGames
		{
			get { return SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).FinishedGames; }
			set { SaveDataController.Instance.BrokenEngineLevel(WorldNumber, Number).FinishedGames = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public StarType BestStar
			{ get { return Star(Highscore); } }

		/// <summary>
		/// Checks thresholds from the highest down, so with 50/100/150 a score of 120 gives Silver,
		/// 150 gives Gold and 49 gives None.
		/// </summary>
		public StarType Star(int score)
		{
			if (score >= ScoreGold)   return StarType.Gold;
			if (score >= ScoreSilver) return StarType.Silver;
			if (score >= ScoreChocolate) return StarType.Chocolate;

			return StarType.None;
		}

		/// <summary>
		/// Skips accId and untaken slots and keeps the highest score by strict comparison, so a tie
		/// stays with the lower index; returns -1 when no other account scores above 0.
		/// </summary>
		public int BestOfTheRest(int accId)
		{
			int bestScore = 0;
			int bestAcc   = -1;
			for (int i = 0; i < SaveDataController.MaxAccounts; ++i)
			{
				if (i != accId && DataController.Instance.GameData.AccountGlobalController.IsTaken(i))
				{
					int iScore = GetHighscore(i);
					if (iScore > bestScore)
					{
						bestScore = iScore;
						bestAcc = i;
					}
				}
			}

			return bestAcc;
		}
	}
}
