/*
 * Keeps the Edison game's 15 level controllers (three worlds of five levels) and its upgrade
 * controllers, and runs a level session from selection to save. The static SelectedWorld and
 * SelectedLevel, set by SetCurrentSelection, drive Level(), NextLevel, DeviceHighscore and the
 * achievement tests. AssignAccountGlobalController and StartLevel must both run before
 * CheckRealtimeAchievement or FinishedLevel, since those use the account controller and the lazily
 * built achievement tables. Progress and totals are read and written through SaveDataController
 * for the active profile. QuitLevel, Died and FinishedLevel end in CommonSave, which here only
 * writes the game data.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Norlera.Controller
{
    [Serializable]
    public class EdisonController
    {
        /// <summary>
        /// The values 0 to 2 double as indexes into Upgrades, because the setup constructor adds
        /// one upgrade per value in value order.
        /// </summary>
        public enum UpgradeId :int { DoubleTimeBonus, TenSecondsBonus, SecretObjectBonus}

        /// <summary>
        /// The flat index of a level is world * NumLevelsPerWorld + level, 15 entries in all.
        /// </summary>
        public const int NumWorlds = 3;
        public const int NumLevelsPerWorld = 5;

        /// <summary>
        /// Maps each achievement id to its test. It is null until StartLevel runs.
        /// </summary>
        private Dictionary<AchievementId, Func<bool>> m_AchievementsDict;
        /// <summary>
        /// Tested in this order by FinishedLevel after a won level.
        /// </summary>
        private List<AchievementId> m_AchCheckOnVictory;

        private List<EdisonLevelController> m_Levels;

        private List<UpgradeController> m_Upgrades;

        /// <summary>
        /// Assigned by AssignAccountGlobalController and null until then.
        /// </summary>
        private AccountGlobalController m_AccountGlobalController;

        #region Constructors
        /// <summary>
        /// Resets the shared static selection to -1 on every construction. This constructor leaves
        /// the lists empty.
        /// </summary>
        public EdisonController()
        {
            m_Levels = new List<EdisonLevelController>();
            m_Upgrades = new List<UpgradeController>();
            SelectedWorld = -1;
            SelectedLevel = -1;
        }

        /// <summary>
        /// Fills Levels world-major, so world 2 level 1 sits at 2 * 5 + 1 = 11. Every level gets
        /// thresholds 111/222/333. The flag's value is not read.
        /// </summary>
        public EdisonController(bool setup) : this()
        {
            for (ushort iW = 0; iW < NumWorlds; iW++)
            {
                for (ushort iL = 0; iL < NumLevelsPerWorld; iL++)
                {
                    m_Levels.Add(
                        new EdisonLevelController(
                            world: iW,
                            number: iL,
                            scoreChocolate: 111,
                            scoreSilver: 222,
                            scoreGold: 333
                            )
                    );
                }
            }

            // Enum.GetValues returns the values sorted, so upgrade iU is built with index iU and
            // that value's name.
            for (int iU = 0; iU < System.Enum.GetValues(typeof(UpgradeId)).Length; iU++)
            {
                m_Upgrades.Add(
                    new UpgradeController(
                        iU,
                        System.Enum.GetValues(typeof(UpgradeId)).GetValue(iU).ToString(),
                        EnchGameId.ED)
                );
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static and shared by all instances. -1 means nothing is selected.
        /// </summary>
        public static int SelectedWorld { get; set; }

        public static int SelectedLevel { get; set; }

        public List<EdisonLevelController> Levels
        {
            get
            {
                return m_Levels;
            }
            private set
            {
                m_Levels = value;
            }
        }

        public List<UpgradeController> Upgrades
        {
            get
            {
                return m_Upgrades;
            }
            private set
            {
                m_Upgrades = value;
            }
        } 

        #endregion

        #region Methods
        /// <summary>
        /// Builds a fresh Model.Edison with one level model and one upgrade model per controller,
        /// in list order.
        /// </summary>
        public Model.Edison Create()
        {
            Model.Edison m = new Model.Edison();

            foreach (EdisonLevelController l in Levels)
            {
                m.Levels.Add(l.Create());
            }

            foreach (UpgradeController l in Upgrades)
            {
                m.Upgrades.Add(l.Create());
            }

            return m;
        }

        #region Upgrades

        /// <summary>
        /// Assigns the accountGlobalController to use when registering shopping and updating global account variables. Do not use before selecting an account in GameDataController
        /// </summary>
        /// <param name="accountGlobalController"></param>
        public void AssignAccountGlobalController(AccountGlobalController accountGlobalController)
        {
            m_AccountGlobalController = accountGlobalController;
        }

        /// <summary>
        /// Returns true if the specified upgrade has been purchased. Assigned values are not taken into account
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsUpgradeActive(EdisonController.UpgradeId id)
        {
            return Upgrades[(int)id].IsPurchased();
        }

        /// <summary>
        /// Disables this instance's upgrades by index, with the loop count taken from the Edison
        /// controller held in the global game data.
        /// </summary>
        public void DisableUpgrades()
        {
            for (int i = 0; i < DataController.Instance.GameData.EdisonController.Upgrades.Count; i++)
            {
                Upgrades[i].DisableUpgrade();
            }
        }

        #endregion

        //active world/level, DO NOT USE ON LOOKUP
        public EdisonLevelController Level(int world, int level)
        {
            // For example, world 1 level 3 gives 1 * 5 + 3 = 8. Indexes outside 0 to 14 make the
            // list throw.
            int pos = world * NumLevelsPerWorld + level;
            return Levels[pos];
        }

        /// <summary>
        /// With the default -1/-1 selection the index is -6 and the list throws, so a selection
        /// must be set first.
        /// </summary>
        public EdisonLevelController Level()
        {
            return Level(SelectedWorld, SelectedLevel);
        }

        /// <summary>
        /// Quitting saves the data but records no highscore, unlock or achievement.
        /// </summary>
        public void QuitLevel()
        {
            CommonSave();
        }

        public void Died()
        {
            CommonSave();
        }

        /// <summary>
        /// Checks, unlocks and shows realtime achievements
        /// </summary>
        /// <param name="id"></param>
        public void CheckRealtimeAchievement(AchievementId id)
        {

            // Throws when StartLevel has not run or the id is missing from the table. On a true
            // result the achievement is shown and the data is saved immediately.
            if (m_AccountGlobalController.AchievementListController.TryUnlock(id, m_AchievementsDict[id]))
            {
                AchievementController tmpAch = m_AccountGlobalController.AchievementListController.Achievement(id);
                UISessionAchievements.Instance.ShowAchieved(tmpAch);
                DataController.Instance.GameData.SaveData();
            }
        }

        /// <summary>
        /// Preload all achievement vars
        /// </summary>
        public void StartLevel()
        {
            // Built once. ED_CollectLeds and ED_CrashHead read the active profile's save when they
            // run.
            if (m_AchievementsDict == null)
            {
                #region Prepare info
                #region End of level achievements

                // ED_FirstBonus is in this list, so it is tested against the level just finished.
                m_AchCheckOnVictory = new List<AchievementId>() {
                AchievementId.ED_GoldStars,
                AchievementId.ED_5Gold,
                AchievementId.ED_Finished,
                AchievementId.ED_FirstBonus,
            };
                #endregion

                // The lambdas run only when invoked, reading values at that moment. ED_AllBonus is
                // true only when every level has SecretItemFound set. ED_SlideEnemy and
                // ED_KillEnemy return true whenever tested. ED_Finished needs a product of 15 with
                // the level factor at most 5 and the world factor at most 3, so only world index
                // 2, level index 4 passes.
                m_AchievementsDict = new Dictionary<AchievementId, Func<bool>>()
                {
                    {AchievementId.ED_FirstBonus,       ()=>{return Level().SecretItemFound;} },
                    {AchievementId.ED_AllBonus,     () => {
                        foreach (EdisonLevelController item in m_Levels)
                        {
                            if (!item.SecretItemFound)
                                return false;
                        }
                        return true;
                    }},
                    {AchievementId.ED_ComboLedA,       ()=>{return ED_SessionDataLevel.MaxCombo >= 5;} },
                    {AchievementId.ED_ComboLedB,       ()=>{return ED_SessionDataLevel.MaxCombo >= 10;} },
                    {AchievementId.ED_CollectLeds,  ()=>{return SaveDataController.Instance.Edison().TotalLedsLit >= 1000;   } },
                    {AchievementId.ED_CrashHead,    ()=>{return SaveDataController.Instance.Edison().TotalHeadCrashes >= 10;     } },

                    {AchievementId.ED_SlideEnemy,    ()=>{return true;     } },
                    {AchievementId.ED_KillEnemy,    ()=>{return true;    } },

                    {AchievementId.ED_GoldStars,    ()=>{return GoldStars >= 15; } },
                    {AchievementId.ED_5Gold,        ()=>{return GoldStars >= 5; } },

                    {AchievementId.ED_Finished, ()=>{return ((SelectedLevel+1)*(SelectedWorld+1)) == NumWorlds*NumLevelsPerWorld; } },
                }; 
                #endregion
            }
        }

        public void FinishedLevel()
        {
            // Unlike the chef flow, no session counters are added to saved totals here. The steps
            // run as highscore, gears, victory achievements, unlock, save.
            EdisonLevelController lvlController = Level();

            //Highscore
            if (ED_SessionDataLevel.IsNewHighscore)
            {
                // Written before the achievement tests, so ED_GoldStars and ED_5Gold count a gold
                // reached in this session. The cast narrows to the ushort range, 0 to 65535.
                lvlController.Highscore = (ushort)ED_SessionDataLevel.TotalScore;
            }

            //Gears
            m_AccountGlobalController.SumGears(ED_SessionDataLevel.GearsCollected);


            //Achievements
            List<AchievementController> unlockedAchievements = new List<AchievementController>();
            foreach (AchievementId id in m_AchCheckOnVictory)
            {

                if (m_AccountGlobalController.AchievementListController.TryUnlock(id, m_AchievementsDict[id]))
                {
                    unlockedAchievements.Add(m_AccountGlobalController.AchievementListController.Achievement(id));
                }
            }
            // Shows all victory unlocks in one call with 2.0f. The list may be empty.
            UISessionAchievements.Instance.ShowOnVictory(unlockedAchievements, 2.0f);

            //Unlock next if scored enough
            EdisonLevelController nextLvlController = NextLevel();
            // Scoring at least the chocolate threshold (111 from setup) unlocks the next level. On
            // world 2 level 4 NextLevel is null, so nothing changes.
            if (ED_SessionDataLevel.TotalScore >= lvlController.ScoreChocolate && nextLvlController != null && !nextLvlController.Unlocked)
            {
                nextLvlController.Unlocked = true;
            }

            //save
            CommonSave();
        }

        private void CommonSave()
        {
            // Unlike the chef controller, no playtime is added here.
            DataController.Instance.GameData.SaveData();
        }

        public bool WorldUnlocked(int worldIndex)
        {
            // A world counts as unlocked when its first level is unlocked.
            return Level(worldIndex, 0/*first level*/).Unlocked;
        }

        public List<EdisonLevelController> LevelsOfWorld(int worldIndex)
        {
            List<EdisonLevelController> tmp = new List<EdisonLevelController>();
            // World 1 yields indexes 5 to 9.
            int iStart = worldIndex * NumLevelsPerWorld;
            for (int i = iStart; i < iStart+NumLevelsPerWorld; i++)
            {
                tmp.Add(m_Levels[i]);
            }
            return tmp;
        }

        /// <summary>
        /// Returns next level or null if there is no next.
        /// </summary>
        /// <returns></returns>
        public EdisonLevelController NextLevel()
        {
            // Rolls from the last level of a world to level 0 of the next. World 0 level 4 gives
            // world 1 level 0, and world 2 level 4 gives null.
            int nWorld = SelectedWorld;
            int nLevel = SelectedLevel + 1;

            if (nLevel > NumLevelsPerWorld - 1)
            {
                nWorld++;
                nLevel = 0;

                if (nWorld > NumWorlds - 1)
                {
                    return null;
                }
            }

            return Level(nWorld, nLevel);
        }

        public HighscoreEntry DeviceHighscore()
        {
            EdisonLevelController levelController = Level();

            int topAcc = -1;
            // Zero start with a strict comparison means scores of 0 never win and ties keep the
            // lower account index. Null comes back when no taken account has a positive score.
            int topScore = 0;

            for (int i = 0; i < SaveDataController.MaxAccounts; i++)
            {
                //Take active score into consideration for unsaved
                if (m_AccountGlobalController.IsTaken(i) && levelController.GetHighscore(i) > topScore)
                {
                    topAcc = i;
                    topScore = levelController.GetHighscore(i);
                }
            }

            if (topAcc == -1)
            {
                return null;
            }
            else
            {
                return new HighscoreEntry(topScore, m_AccountGlobalController.GetAccountName(topAcc));
            }
        }

        /// <summary>
        /// False on the very last level and while the next level is locked.
        /// </summary>
        public bool CanGoToNextLevel()
        {
            EdisonLevelController lvlController = NextLevel();
            return lvlController != null && lvlController.Unlocked;
        }

        /// <summary>
        /// Selects current index to view in menu.
        /// </summary>
        /// <param name="world"></param>
        /// <param name="levelNumber"></param>
        public void SetCurrentSelection(int world, int levelNumber)
        {
            SelectedWorld = world;
            SelectedLevel = levelNumber;
        }
        #endregion

        #region Getters

        /// <summary>
        /// Returns the total amount of "gold level stars" achieved for this account.
        /// </summary>
        public int GoldStars
        {
            get
            {
                int n = 0;
                // 15 equals NumWorlds * NumLevelsPerWorld, so every level is counted against its
                // gold threshold using the active profile's highscore.
                for (int i = 0; i < 15; i++)
                {
                    if (Levels[i].HasGold)
                    {
                        n++;
                    }
                }
                return n;
            }
        }


        #endregion

        #region Cached vars
        /// <summary>
        /// Casts between the saved uint and this int view. XmlIgnore keeps it out of the serialized
        /// controller.
        /// </summary>
        [XmlIgnore]
        public int TotalLedsLit
        {
            get
            {
                return (int)SaveDataController.Instance.Edison().TotalLedsLit;
            }
            set
            {
                SaveDataController.Instance.Edison().TotalLedsLit = (uint)value;
            }
        }
        /// <summary>
        /// Exposes the saved TimeSpan as seconds in a float. For example, setting 90.5 stores
        /// 00:01:30.5.
        /// </summary>
        [XmlIgnore]
        public float Playtime
        {
            get
            {
                return (float)SaveDataController.Instance.Edison().Playtime.TotalSeconds;
            }
            set
            {
                SaveDataController.Instance.Edison().Playtime = TimeSpan.FromSeconds(value);
            }
        }

        [XmlIgnore]
        public int TotalHeadCrashes
        {
            get
            {
                return (int)SaveDataController.Instance.Edison().TotalHeadCrashes;
            }
            set
            {
                SaveDataController.Instance.Edison().TotalHeadCrashes = (uint)value;
            }
        }

        #endregion

        #region Menus
        /// <summary>
        /// True once a world is selected.
        /// </summary>
        public bool MenuShowDetail()
        {
            return EdisonController.SelectedWorld >= 0;
        }

        public string ToString(int accId)
        {
            // Reads the active profile's Edison save and lists only its playtime, with no
            // per-level lines.
            Model.Edison save = SaveDataController.Instance.Edison();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("EDISON\n\n");

            sb.Append("Playtime " + save.Playtime + "\n");

            return sb.ToString();
        } 
        #endregion

        #region Debug
        /// <summary>
        /// Runs each level's threshold check, which only logs.
        /// </summary>
        public void CheckScores()
        {
            foreach (var item in Levels)
            {
                item.CheckScores();
            }
        }
        #endregion

        
        #region Highscores
        /// <summary>
        /// nWorld is 1-based, and IsWorldValid accepts 1 to NumWorlds. One entry is built for each
        /// level 1 to 5.
        /// </summary>
        public List<ScoreEntryController> GetScoreEntries(int nWorld)
        {
            List<ScoreEntryController> arrRet = new List<ScoreEntryController>();

            for (int nLevel = 1; nLevel <= NumLevelsPerWorld; nLevel++)
            {
                arrRet.Add(GetScoreEntry(nWorld, nLevel));
            }

            return arrRet;
        }

        public bool IsWorldValid(int nWorld)
        {
            return nWorld > 0 && nWorld <= NumWorlds;
        }

        private ScoreEntryController GetScoreEntry(int nWorld, int nLevel)
        {
            GameDataController gameDataController = DataController.Instance.GameData; 
            ScoreEntryController scoreEntry = new ScoreEntryController();
            // Converts the 1-based world and level to the zero-based indexes used by Level.
            EdisonLevelController world = Level(nWorld - 1, nLevel - 1);

            scoreEntry.GameId       = EnchGameId.ED;
            scoreEntry.NumLevel     = nLevel;
            // Read while the player's own account is active.
            scoreEntry.PlayerScore  = world.Highscore;
            scoreEntry.PlayerStar   = world.BestStar;

            int nPlayer = gameDataController.ActiveAccount;
            // -1 when no other taken account has a positive score here.
            int nOther = world.BestOfTheRest(nPlayer);

            if (nOther >= 0)
            {
                // The same controller is read after switching, so it yields the other account's
                // values. Switching back restores the player's save for later reads.
                gameDataController.SwitchAccount(nOther); //switch to other account index
                
                scoreEntry.OtherScore   = world.Highscore;
                scoreEntry.OtherStar    = world.BestStar;
                scoreEntry.OtherName    = gameDataController.AccountGlobalController.AccountName;

                gameDataController.SwitchAccount(nPlayer); //switch to load back current account
            }
            else //Nobody else has this score, dont search further
            {
                // The other star and name stay unset in this branch.
                scoreEntry.OtherScore = 0;
            }

            return scoreEntry;
        }

        /// <summary>
        /// Unlocks each level in the 1-based range and sets its highscore. Unity's integer
        /// Random.Range excludes the upper bound, so Range(800, 801) always gives 800, above the
        /// 333 gold threshold. The data is saved once at the end.
        /// </summary>
        public void DEBUG_GenerateFakeScores(int maxWorld = NumWorlds, int maxLevel = NumLevelsPerWorld)
        {
            for (int nWorld = 1; nWorld <= maxWorld; nWorld++)
            {
                for (int nLevel = 1; nLevel <= maxLevel; nLevel++)
                {
                    EdisonLevelController world = Level(nWorld - 1, nLevel - 1);
                    world.Unlocked = true;
                    world.Highscore = (ushort)UnityEngine.Random.Range(800, 801);
                }
            }


            DataController.Instance.GameData.SaveData();
        }
        #endregion
    }
}
