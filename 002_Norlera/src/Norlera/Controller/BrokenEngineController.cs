/*
 * Runs the Broken Engine game. It lays out three worlds of levels and the upgrades, tracks which
 * level is selected, and at each level end adds the session figures from BE_SessionDataLevel to
 * the active account's save and writes it. The selected world and level are static, so every
 * instance shares them, and most level lookups go through them. Achievement checks need
 * StartLevel() to have built the check table and AssignAccountGlobalController to have been
 * called. Progress lives in the save; the world and level controllers carry only layout and
 * thresholds.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Norlera.Controller
{
	[Serializable]
	public class BrokenEngineController
	{
		/// <summary>
		/// Maps each Broken Engine achievement to the check that decides it; StartLevel() builds
		/// it.
		/// </summary>
		private Dictionary<AchievementId, Func<bool>> m_AchievementsDict;
		/// <summary>
		/// Ids that FinishedLevel tries after a win, in this order.
		/// </summary>
		private List<AchievementId> m_AchCheckOnVictory;
		
		private List<BrokenEngineWorldController> m_Worlds;
		private List<UpgradeController> m_Upgrades;
		private AccountGlobalController m_AccountGlobalController;

		/// <summary>
		/// Static, so every instance and caller shares one selection; -1 means nothing is selected,
		/// and selected values are 1-based.
		/// </summary>
		public static int   SelectedWorld { get; set; }
		public static int   SelectedLevel { get; set; }


		public BrokenEngineController()
		{
			m_Worlds   = new List<BrokenEngineWorldController>();
			m_Upgrades = new List<UpgradeController>();
			// Building any instance clears the shared selection.
			SelectedWorld = -1;
			SelectedLevel = -1;
		}

		/// <summary>
		/// Only this overload builds the layout; the parameterless constructor leaves both lists
		/// empty.
		/// </summary>
		public BrokenEngineController(bool setup) : this()
		{
			int numWorlds = 3;
			
			for (ushort i = 0; i < numWorlds; ++i)
			{
				// Worlds are numbered 1 to 3 and sit at list positions 0 to 2, which matches the
				// index - 1 in World(index).
				m_Worlds.Add(new BrokenEngineWorldController((ushort)(i + 1)));
			}

			for (int i = 0; i < Enum.GetValues(typeof(UpgradeId)).Length; ++i)
			{
				// Each upgrade gets its enum position and name, so list position i matches the
				// i-th UpgradeId value, and IsUpgradeActive depends on that.
				m_Upgrades.Add(new UpgradeController(i, Enum.GetValues(typeof(UpgradeId)).GetValue(i).ToString(), EnchGameId.BE));
			}
		}

		public List<BrokenEngineWorldController> Worlds
		{
			get { return m_Worlds; }
			private set { m_Worlds = value; }
		}
		
		public List<UpgradeController> Upgrades
		{
			get { return m_Upgrades; }
			private set { m_Upgrades = value; }
		}
		
		public Norlera.Model.BrokenEngine Create()
		{
			Norlera.Model.BrokenEngine data = new Norlera.Model.BrokenEngine();
			
			foreach (BrokenEngineWorldController be_WorldController in Worlds)
			{
				data.Worlds.Add(be_WorldController.Create());
			}

			foreach (UpgradeController upgradeController in Upgrades)
			{
				data.Upgrades.Add(upgradeController.Create());
			}
			
			return data;
		}

		public void AssignAccountGlobalController(AccountGlobalController accountGlobalController)
			{ m_AccountGlobalController = accountGlobalController; }

		[System.Xml.Serialization.XmlIgnore]
		public bool PassedFirstSpiderweb
		{
			// Read and written directly on the active account's save, so the flag follows
			// whichever account is active.
			get { return SaveDataController.Instance.BrokenEngine().PassedFirstSpiderweb; }
			set { SaveDataController.Instance.BrokenEngine().PassedFirstSpiderweb = value; }
		}

		
		//UPGRADES
		public bool IsUpgradeActive(UpgradeId id)
		{
			return Upgrades[(int)id].IsPurchased();
		}
		
		// Scores for the start menu.
		public List<ScoreEntryController> GetScoreEntries(int nWorld)
		{
			List<ScoreEntryController> results = new List<ScoreEntryController>();
			// Always returns ten entries, for levels 1 to 10, matching the ten levels each world
			// is built with.
			for (int i = 1; i <= 10; ++i)
			{
				results.Add(GetScoreEntry(nWorld, i));
			}
			return results;
		}

		public bool IsWorldValid(int nWorld)
		{
			// Only worlds 1, 2 and 3 are valid.
			return (0 < nWorld && nWorld <= 3);
		}
		
		/// <summary>
		/// Unlocks each world and level up to the limits and gives each level a random highscore
		/// from 1 to 1999, since Random.Range with ints excludes the maximum, then saves.
		/// </summary>
		public void DEBUG_GenerateFakeScores(int maxWorld = 3, int maxLevel = 10)
		{
			for (int world = 1; world <= maxWorld; ++world)
			{
				for (int level = 1; level <= maxLevel; ++level)
				{
					World(world).Unlocked = true;
					BrokenEngineLevelController leveCont = World(world).Level(level);
					leveCont.Unlocked = true;
					leveCont.Highscore = (ushort)UnityEngine.Random.Range(1, 2000);
				}
			}

			DataController.Instance.GameData.SaveData();
		}

		// Result for the desired game.
		private ScoreEntryController GetScoreEntry(int nWorld, int nLevel)
		{
			GameDataController dataController = DataController.Instance.GameData;
			ScoreEntryController results = new ScoreEntryController();

			BrokenEngineLevelController levelCont = World(nWorld).Level(nLevel);
			ushort playerHi   = levelCont.Highscore;
			StarType playerSt = levelCont.BestStar;
			results.GameId      = EnchGameId.BE;
			results.NumLevel    = nLevel;
			results.PlayerScore = playerHi;
			results.PlayerStar  = playerSt;
	
			// The level properties read the active account's save, so the code switches to the
			// best other account to read its score, star and name, then switches back; without the
			// switch back that other account would stay active.
			int thisAccount = dataController.ActiveAccount;
			int bestAccount = levelCont.BestOfTheRest(thisAccount);
			if (0 <= bestAccount)
			{
				dataController.SwitchAccount(bestAccount);

				results.OtherScore = levelCont.Highscore;
				results.OtherStar  = levelCont.BestStar;
				results.OtherName  = dataController.AccountGlobalController.AccountName;

				dataController.SwitchAccount(thisAccount);
			}
			else
			{
				// When no other account scores above 0, only OtherScore is set, and the other star
				// and name keep their defaults.
				results.OtherScore = 0;
			}
			
			return results;
		}
		
		/// <summary>
		/// Uses a 1-based index, so World(1) is m_Worlds[0]; World() uses the shared selection and
		/// needs SelectedWorld to be set.
		/// </summary>
		public BrokenEngineWorldController World(int index)
			{ return m_Worlds[index - 1]; }
		public BrokenEngineWorldController World()
			{ return m_Worlds[SelectedWorld - 1]; }

		public BrokenEngineLevelController Level()
			{ return World(SelectedWorld).Level(SelectedLevel); }

		public void QuitLevel()
		{
			CommonSave();
		}

		public void Died()
		{
			// The death is counted in the save before CommonSave, so one write covers both.
			Norlera.Model.BrokenEngine save = SaveDataController.Instance.BrokenEngine();
			save.Deaths++;

			CommonSave();
		}


		///////////////////////// Achievements
		
		// Some can be unlocked in realtime during play.
		// Call this function passing its id from anywhere to check it and show its notification.
		public void CheckRealtimeAchievement(AchievementId id)
		{
			// Needs the table from StartLevel() and an assigned account controller, and throws for
			// an id not in the table. It shows the notification and saves only when this call did
			// the unlock.
			if (m_AccountGlobalController.AchievementListController.TryUnlock(id, m_AchievementsDict[id]))
			{
				AchievementController achCont = (m_AccountGlobalController.AchievementListController.Achievement(id));
				UISessionAchievements.Instance.ShowAchieved(achCont);
				DataController.Instance.GameData.SaveData();
			}
		}

		// Call this to setup the checking functions.
		public void StartLevel()
		{
			// Built once per controller; the closures read the active profile's save when they run.
			if (null == m_AchievementsDict)
			{
				// These ids are checked only by FinishedLevel; the other entries in the table go
				// through CheckRealtimeAchievement.
				m_AchCheckOnVictory = new List<AchievementId>{
					AchievementId.BE_Lucky,
					AchievementId.BE_GoldStars,
					AchievementId.BE_5Gold,
					AchievementId.BE_Finished
				};
				// Most checks read BE_SessionDataLevel, so they see only the current session.
				// BE_Survive divides the saved total EnergyWon by WrenchEnergy as floats, so a
				// WrenchEnergy of 10 needs 2000 energy won. BE_Tired, BE_FruitSalad and
				// BE_Finished also need one particular selected world and level.
				m_AchievementsDict = new Dictionary<AchievementId, Func<bool>>{
					// Realtime
					{ AchievementId.BE_Electric      , () => BE_SessionDataLevel.SmallestShockGateInterval <= .5f },
					{ AchievementId.BE_BeesKiller    , () => BE_SessionDataLevel.NumBeeHits >= 4                  },
					{ AchievementId.BE_Survive       , () => (float)SaveDataController.Instance.BrokenEngine().EnergyWon/BE_PickupManager.Instance.WrenchEnergy >= 200f  },
					{ AchievementId.BE_Arachnaphobia , () => BE_SessionDataLevel.NumSpiderwebsDestroyed >= 13   },
					{ AchievementId.BE_Tired         , () => (SelectedWorld == 1 && SelectedLevel == 6 && BE_SessionDataLevel.NumTireCuts >= 2)  },
					{ AchievementId.BE_FreeFall      , () => BE_SessionDataLevel.TimeBrokenEngine >= 10f },
					{ AchievementId.BE_FruitSalad    , () => (SelectedWorld == 3 && SelectedLevel == 5 && BE_SessionDataLevel.NumApples >= 11 && BE_SessionDataLevel.NumOranges >= 11 && BE_SessionDataLevel.NumCherries >= 13) },
					
					// Check after level victory
					{ AchievementId.BE_Lucky        , () => BE_SessionDataLevel.LifeScore == 1 },
					{ AchievementId.BE_GoldStars    , () => GoldStars >= 30 },
					{ AchievementId.BE_5Gold        , () => GoldStars >= 5 },
					{ AchievementId.BE_Finished     , () => (SelectedWorld == 3 && SelectedLevel == 10) }
				};
			}
		}

		/// <summary>
		/// Raises the finished level event.
		/// </summary>
		public void FinishedLevel()
		{
			// Update CurrentLevel highscore:
			BrokenEngineLevelController levelCont = Level();
				// The highscore is written before the victory checks below, so BE_GoldStars and
				// BE_5Gold already count this level if the new score reaches gold.
				if (BE_SessionDataLevel.IsNewHighscore)
				{
					levelCont.Highscore = BE_SessionDataLevel.TotalScore;
				}

			// These finished-run totals grow only on a win, not on a quit or a death.
			levelCont.FinishedGames += 1;
			levelCont.TotalPlaytimeFinishedGames = levelCont.TotalPlaytimeFinishedGames.Add(TimeSpan.FromSeconds(BE_SessionDataLevel.Playtime));
			levelCont.TotalScoreFinishedGames += BE_SessionDataLevel.TotalScore;

			// Track Achievements:
			m_AccountGlobalController.SumGears(BE_SessionDataLevel.GearsCollected);
			// Log all achievements unlocked this way.
			List<AchievementController> unlocked = new List<AchievementController>();
			// Tries each victory id in list order and collects only those this call unlocked, so
			// they can be shown together.
			foreach (AchievementId achId in m_AchCheckOnVictory)
			{
				if (m_AccountGlobalController.AchievementListController.TryUnlock(achId, m_AchievementsDict[achId]))
				{
					unlocked.Add(m_AccountGlobalController.AchievementListController.Achievement(achId));
				}
			}
			// Show notification on UI.
			UISessionAchievements.Instance.ShowOnVictory(unlocked, 2f);

			// Unlock next level.
			BrokenEngineLevelController nextLevel = NextLevel();
			// The next level opens only if this run reaches the chocolate threshold, which is 50
			// for levels the world controller builds. Finishing world 1 level 10 this way also
			// unlocks world 2 before its level 1.
			if (BE_SessionDataLevel.TotalScore >= levelCont.ScoreChocolate && nextLevel != null)
			{
				if (!nextLevel.Unlocked)
				{
					BrokenEngineWorldController world = World(nextLevel.WorldNumber);
					if(!world.Unlocked)
					{
						world.Unlocked = true;
					}
					
					nextLevel.Unlocked = true;
				}
			}
			
			// Adds the session totals and writes the save once for every change above.
			CommonSave();
		}
		
		private void 
		CheckAchievement(AchievementId id, Func<bool> check)
		{
			if (m_AccountGlobalController.AchievementListController.TryUnlock(id, check))
			{
			}
		}

		/// <summary>
		/// This is the end-of-level step shared by QuitLevel, Died and FinishedLevel. It adds this
		/// session's figures to the active account's running totals, rounding the float energies to
		/// the nearest whole number before the ushort cast, then writes the save.
		/// </summary>
		private void CommonSave()
		{
			Norlera.Model.BrokenEngine save = SaveDataController.Instance.BrokenEngine();
			save.EnergyWon += (ushort)UnityEngine.Mathf.RoundToInt(BE_SessionDataLevel.EnergyWon);
			save.EnergyLost += (ushort)UnityEngine.Mathf.RoundToInt(BE_SessionDataLevel.EnergyLost);
			save.Playtime = save.Playtime.Add(TimeSpan.FromSeconds(BE_SessionDataLevel.Playtime));
			save.TimeBoosting = save.TimeBoosting.Add(TimeSpan.FromSeconds(BE_SessionDataLevel.TimeBoosting));
			save.TimeBrokenEngine = save.TimeBrokenEngine.Add(TimeSpan.FromSeconds(BE_SessionDataLevel.TimeBrokenEngine));
			save.TimeSpiderweb = save.TimeSpiderweb.Add(TimeSpan.FromSeconds(BE_SessionDataLevel.TimeSpiderweb));
			save.TimeShockGate = save.TimeShockGate.Add(TimeSpan.FromSeconds(BE_SessionDataLevel.TimeShockGate));
			save.NumApples += BE_SessionDataLevel.NumApples;
			save.NumOranges += BE_SessionDataLevel.NumOranges;
			save.NumCherries += BE_SessionDataLevel.NumCherries;
			save.NumBeeHits += BE_SessionDataLevel.NumBeeHits;
			save.NumBolsterHits += BE_SessionDataLevel.NumBolsterHits;
			save.NumBalloonPops += BE_SessionDataLevel.NumBalloonPops;
			save.NumTireCuts += BE_SessionDataLevel.NumTireCuts;
			save.NumCombo3 += BE_SessionDataLevel.NumCombo3;
			save.NumCombo4 += BE_SessionDataLevel.NumCombo4;
			
			DataController.Instance.GameData.SaveData();
		}

		/// <summary>
		/// Steps on from the shared selection: world 1 level 10 gives world 2 level 1, and world 3
		/// level 10 gives null because there is no world 4.
		/// </summary>
		public BrokenEngineLevelController NextLevel()
		{
			int nextWorld = SelectedWorld;
			int nextLevel = SelectedLevel + 1;
			if (nextLevel > World().Levels.Count)
			{
				nextLevel = 1;
				++nextWorld;
				if (nextWorld > Worlds.Count)
				{
					// All done!
					return null;
				}
			}

			return World(nextWorld).Level(nextLevel);
		}
		
		/// <summary>
		/// Finds the local 
		/// highscore.
		/// </summary>
		/// <returns>The highscore.</returns>
		public HighscoreEntry DeviceHighscore()
		{
			BrokenEngineLevelController level = Level();
			// Checks every taken account, the active one included; the strict > keeps the lowest
			// index on ties and leaves -1 when no score is above 0, which returns null.
			int hiAccId = -1;
			int hiScore =  0;
			for (int i = 0; i < SaveDataController.MaxAccounts; ++i)
			{
				if(!m_AccountGlobalController.IsTaken(i)) continue;
				if (level.GetHighscore(i) > hiScore)
				{
					hiAccId = i;
					hiScore = level.GetHighscore(i);
				}
			}
			
			if(-1 == hiAccId) return null;

			return new HighscoreEntry(hiScore, m_AccountGlobalController.GetAccountName(hiAccId));
		}

		public bool CanGoToNextLevel()
		{
			// NextLevel is called twice; a null from it means the selection is the last level.
			return (null != NextLevel() && NextLevel().Unlocked);
		}
		
		public void StartLevel(int worldNumber, int levelNumber)
		{
			// Sets the selection before the scene load starts, so the level scene can read it.
			SetCurrentSelection(worldNumber, levelNumber);
			GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(SceneName(worldNumber, levelNumber)));
		}
		
		public void SetCurrentSelection(int worldNumber, int levelNumber)
		{
			SelectedWorld = worldNumber;
			SelectedLevel = levelNumber;
		}

		private string SceneName(int worldNumber, int levelNumber)
		{
			// World 2 level 3 gives BE_T2_03; the level is padded to two digits, the world is not.
			return ("BE_T" + worldNumber + "_" + levelNumber.ToString("00"));
		}
		
		public int GoldStars
		{
			get
			{
				// Sums the worlds' counts of levels whose highscore reaches gold, at most 30 for
				// three worlds of ten levels.
				int gold = 0;
				foreach (BrokenEngineWorldController w in Worlds)
				{
					gold += w.GoldStars;
				}
				return gold;
			}
		}

		public int MenuTopScreenIndex()
		{
			// Falls back to 0 while nothing is selected (-1).
			if(SelectedWorld >= 0)
				return SelectedWorld;
			else
				return 0;
		}

		public bool MenuShowDetail()
		{
			return (SelectedWorld >= 0);
		}

		public string ToString(int accId)
		{
			// Takes the stats block from the active account's save, while each world section is
			// read for accId.
			Norlera.Model.BrokenEngine save = SaveDataController.Instance.BrokenEngine();
			StringBuilder sb = new StringBuilder();
			sb.Append("BROKEN ENGINE\n\n");
			sb.Append("Stats:\n\n");
			sb.Append("Playtime " + save.Playtime + "\n");
			sb.Append("TimeBoosting " + save.TimeBoosting + "\n");
			sb.Append("TimeBrokenEngine " + save.TimeBrokenEngine + "\n");
			sb.Append("TimeSpiderweb " + save.TimeSpiderweb + "\n");
			sb.Append("TimeShockGate " + save.TimeShockGate + "\n");
			sb.Append("Deaths " + save.Deaths + "\n");
			sb.Append("NumApples " + save.NumApples + "\n");
			sb.Append("NumOranges " + save.NumOranges + "\n");
			sb.Append("NumCherries " + save.NumCherries + "\n");
			sb.Append("NumBeeHits " + save.NumBeeHits + "\n");
			sb.Append("NumBolsterHits " + save.NumBolsterHits + "\n");
			sb.Append("NumBalloonPops " + save.NumBalloonPops + "\n");
			sb.Append("NumTireCuts " + save.NumTireCuts + "\n");
			sb.Append("EnergyLost " + save.EnergyLost + "\n");
			sb.Append("EnergyWon " + save.EnergyWon + "\n");
			sb.Append("NumCombo3 " + save.NumCombo3 + "\n");
			sb.Append("NumCombo4 " + save.NumCombo4 + "\n");
			sb.Append("\n");
			
			foreach (BrokenEngineWorldController be_WorldControl in Worlds)
			{
				sb.Append(be_WorldControl.ToString(accId));
				sb.Append("\n");
			}
			return sb.ToString();
		}
	}
}
