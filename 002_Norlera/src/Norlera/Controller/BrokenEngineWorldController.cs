/*
 * Describes one Broken Engine world as its number plus a list of ten level controllers. It reads
 * its unlock flag from the active account's save and counts gold levels for the achievement
 * checks. Levels are stored from position 0 but addressed from 1 by Level.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Norlera.Controller
{
	[Serializable]
	public class BrokenEngineWorldController
	{
		private ushort m_Number;
		private List<BrokenEngineLevelController> m_Levels;
		
		public BrokenEngineWorldController()
		{
			m_Levels = new List<BrokenEngineLevelController>();
		}

		public BrokenEngineWorldController(ushort number)
			: this()
		{
			// Every level gets the same settings: chocolate 50, silver 100, gold 150, gear max 2
			// and gear chance 50, numbered 1 to 10.
			int numLevels = 10;
			m_Number = number;
			for (ushort j = 0; j < numLevels; ++j)
			{
				BrokenEngineLevelController levelController = new BrokenEngineLevelController(m_Number, (ushort)(j + 1),
					                                                                          50, 100, 150, 2, 50);
				m_Levels.Add(levelController);
			}
		}

		public ushort Number
		{
			get { return m_Number; }
			set { m_Number = value; }
		}
		
		public List<BrokenEngineLevelController> Levels
		{
			get { return m_Levels; }
			private set { m_Levels = value; }
		}

		public Norlera.Model.BrokenEngineWorld Create()
		{
			Norlera.Model.BrokenEngineWorld data = new Norlera.Model.BrokenEngineWorld();
			
			// Adds one save record per level, in the same order as Levels.
			foreach(BrokenEngineLevelController be_LevelControl in Levels)
			{
				data.Levels.Add(be_LevelControl.Create());
			}
			
			return data;
		}
		
		public string ToString(int accId)
		{
			// Reads accId's world record, and each level section below is read for accId as well.
			Norlera.Model.BrokenEngineWorld save = Norlera.Controller.SaveDataController.Instance.BrokenEngineWorld(accId, m_Number);
			StringBuilder sb = new StringBuilder();
			sb.Append("WORLD " + m_Number + " [" + (save.Unlocked? "UNLOCKED" : "LOCKED") + "]\n\n");
			for(int i = 0; i < Levels.Count; ++i)
			{
				sb.Append(Levels[i].ToString(accId));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Uses a 1-based index, so Level(1) is m_Levels[0]; 0 or a number above the count throws.
		/// </summary>
		public BrokenEngineLevelController Level(int index) { return m_Levels[index - 1]; }

		[System.Xml.Serialization.XmlIgnore]
		public bool Unlocked
		{
			// Looks up the world's record by Number in the active account's save.
			get { return SaveDataController.Instance.BrokenEngineWorld(Number).Unlocked; }
			set { SaveDataController.Instance.BrokenEngineWorld(Number).Unlocked = value; }
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public int GoldStars
		{
			get
			{
				int stars = 0;
				foreach (BrokenEngineLevelController bel in Levels)
				{
					// HasGold compares the active account's saved highscore against this level's
					// gold threshold.
					if (bel.HasGold) ++stars;
				}
				return stars;
			}
		}
	}
}
