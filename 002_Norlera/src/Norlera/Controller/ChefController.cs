/*
 * Keeps the chef game's 35 level controllers (seven days of five levels) and its upgrade
 * controllers, and runs a level session from selection to save. A menu sets the static SelectedDay
 * and SelectedLevel through SetCurrentSelection, and Level(), NextLevel, DeviceHighscore and the
 * achievement tests all read that shared selection. AssignAccountGlobalController and StartLevel
 * must both run before CheckRealtimeAchievement or FinishedLevel, because those use the assigned
 * account controller and the tables StartLevel builds. Highscores, unlock flags and totals are
 * read and written through SaveDataController for the active profile. QuitLevel, Died and
 * FinishedLevel all end in CommonSave, which writes the game data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norlera.Controller
{
    [Serializable]
    public class ChefController
    {
        /// <summary>
        /// The values 0 to 2 double as indexes into Upgrades, because the setup constructor adds
        /// one upgrade per value in value order.
        /// </summary>
        public enum UpgradeId:int { FridgeTime, GoldFinger, ExtraLine }

        /// <summary>
        /// NumDays and NumLevels fix the flat layout of Levels: index = day * NumLevels + level, 35
        /// entries in all.
        /// </summary>
        public const int NumDays = 7;
        public const int NumLevels = 5;

        /// <summary>
        /// Maps each achievement id to the test that decides it. StartLevel builds it lazily, and
        /// it is null until then.
        /// </summary>
        private Dictionary<AchievementId, Func<bool>> m_AchievementsDict;
        /// <summary>
        /// Achievements that FinishedLevel tests once at the end of a won level, in list order.
        /// </summary>
        private List<AchievementId> m_AchCheckOnVictory;

        private List<ChefLevelController> m_Levels;

        private List<UpgradeController> m_Upgrades;

        /// <summary>
        /// Set by AssignAccountGlobalController and used for achievements, gears and account names.
        /// It stays null until that call.
        /// </summary>
        private AccountGlobalController m_AccountGlobalController;

        #region Constructors

        /// <summary>
        /// Resets the shared static selection to -1 (nothing selected) every time an instance is
        /// built. This constructor leaves both lists empty.
        /// </summary>
        public ChefController()
        {
            m_Levels = new List<ChefLevelController>();
            m_Upgrades = new List<UpgradeController>();
            SelectedDay = -1;
            SelectedLevel = -1;
        }

        /// <summary>
        /// Fills Levels day-major, so day 1 level 2 lands at index 1 * 5 + 2 = 7. Every level gets
        /// thresholds 100/200/300 and a duration of 90. The value of the setup flag is not read.
        /// </summary>
        public ChefController(bool setup) : this()
        {
            for (ushort iD = 0; iD < NumDays; iD++)
            {
                for (ushort iL = 0; iL < NumLevels; iL++)
                {
                    m_Levels.Add(
                        new ChefLevelController(
                            day: iD,
                            number: iL,
                            scoreChocolate: 100,
                            scoreSilver: 200,
                            scoreGold: 300,
                            duration: 90
                            )
                        );
                }
            }

            // Enum.GetValues returns the values sorted, so upgrade iU is built with index iU and
            // that value's enum name.
            for (int iU = 0; iU < System.Enum.GetValues(typeof(UpgradeId)).Length; iU++)
            {
                m_Upgrades.Add(
                    new UpgradeController(
                        iU,
                        System.Enum.GetValues(typeof(UpgradeId)).GetValue(iU).ToString(),
                        EnchGameId.CH)
                );
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static, so one selection is shared by all ChefController instances. -1 means nothing is
        /// selected.
        /// </summary>
        public static int SelectedDay { get; set; }

        public static int SelectedLevel { get; set; }

        public List<ChefLevelController> Levels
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
        /// Builds a fresh Model.Chef holding one level model and one upgrade model per controller,
        /// in list order.
        /// </summary>
        public Model.Chef Create()
        {
            Model.Chef m = new Model.Chef();

            foreach (ChefLevelController l in Levels)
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
        public bool IsUpgradeActive(ChefController.UpgradeId id)
        {
            return Upgrades[(int)id].IsPurchased();
        }

        /// <summary>
        /// Calls DisableUpgrade by index on this instance's upgrades, taking the loop count from
        /// the chef controller held in the global game data.
        /// </summary>
        public void DisableUpgrades()
        {
            for (int i = 0; i < DataController.Instance.GameData.ChefController.Upgrades.Count; i++)
            {
                Upgrades[i].DisableUpgrade();
            }
        }

        #endregion

        //active day/level, DO NOT USE ON LOOKUP
        public ChefLevelController Level(int day, int level)
        {
            // Flat index into the day-major list. For example, day 3 level 4 gives 3 * 5 + 4 = 19.
            // A pair outside the grid makes the list indexer throw.
            int pos = day * NumLevels + level;
            return Levels[pos];
        }

        /// <summary>
        /// Uses the static selection. With the default -1/-1 the index is -6 and the list throws,
        /// so SetCurrentSelection must run first.
        /// </summary>
        public ChefLevelController Level()
        {
            return Level(SelectedDay, SelectedLevel);
        }

        /// <summary>
        /// Leaving a level only adds playtime and saves. No highscore, unlock or achievement is
        /// recorded.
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

            // Throws if StartLevel has not built the table or if the id has no entry in it. When
            // TryUnlock returns true, the achievement is shown at once and the game data is saved.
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
            // Built once per instance. CH_Bonus and CH_FlyKiller read the active profile's save
            // when they run.
            if (m_AchievementsDict == null)
            {
                #region Prepare info
                #region End of level achievements

                // These tests depend on the final score or on the saved highscores of all levels,
                // so they are run only from FinishedLevel.
                m_AchCheckOnVictory = new List<AchievementId>() {
                    AchievementId.CH_ComboMaster,
                    AchievementId.CH_GoldStars,
                    AchievementId.CH_5Gold,
                    AchievementId.CH_Finished,
                };
                #endregion

                // The lambdas run only when invoked, so they read session and save values as they
                // stand at that moment. CH_Bonus adds the session's BonusUsed to the saved total,
                // since FinishedLevel folds it in only at the end: a saved 45 plus a session 5
                // reaches 50. CH_Finished holds only on the last level: the day factor is at most
                // 7 and the level factor at most 5, so a product of 35 needs day index 6 and level
                // index 4.
                m_AchievementsDict = new Dictionary<AchievementId, Func<bool>>()
                {
                    {AchievementId.CH_Bonus,        ()=>{return (SaveDataController.Instance.Chef().TotalBonusUsed + CH_SessionDataLevel.BonusUsed ) >= 50;} },
                    {AchievementId.CH_Bouncer,      ()=>{return CH_SessionDataLevel.MaxBounces >= 5;} },
                    {AchievementId.CH_CrushRotten,  ()=>{return CH_SessionDataLevel.RottenSquashed >= 20;   } },
                    {AchievementId.CH_FlyKeeper,    ()=>{return CH_SessionDataLevel.MaxFliesAlive >= 10;     } },
                    {AchievementId.CH_FlyKiller,    ()=>{return SaveDataController.Instance.Chef().TotalFliesKilled >= 50;     } },
                    {AchievementId.CH_GoldCombo,    ()=>{return CH_SessionDataLevel.NumComboGold >= 2;    } },
                    {AchievementId.CH_Ricochet,     ()=>{return CH_SessionDataLevel.NumRicochets >= 3;   } },

                    {AchievementId.CH_ComboMaster, ()=>{return CH_SessionDataLevel.ComboAliveFromStart && Level().Star(CH_SessionDataLevel.TotalScore) == StarType.Gold; } },
                    {AchievementId.CH_GoldStars,    ()=>{return GoldStars >= 35; } },
                    {AchievementId.CH_5Gold,        ()=>{return GoldStars >= 5; } },

                    { AchievementId.CH_Finished, ()=>{return ((SelectedDay+1)*(SelectedLevel+1)) == NumDays*NumLevels; } },
                };
                #endregion
            }
        }

        public void FinishedLevel()
        {
            // The order is totals, highscore, gears, victory achievements, next-level unlock, then
            // save. The highscore is written before the achievement tests, so GoldStars-based
            // tests already count a gold reached in this session.
            Model.Chef saveData = SaveDataController.Instance.Chef();

            ChefLevelController lvlController = Level();

            // The session counters join the saved totals here, which CH_FlyKiller reads.
            saveData.TotalBonusUsed += CH_SessionDataLevel.BonusUsed;
            saveData.TotalFliesKilled += CH_SessionDataLevel.FliesKilled;

            //Highscore
            if (CH_SessionDataLevel.IsNewHighscore)
            {
                // Written only when the session flags a new highscore. The cast narrows to the
                // ushort range, 0 to 65535, used for stored scores.
                lvlController.Highscore = (ushort)CH_SessionDataLevel.TotalScore;
            }

            //Gears
            m_AccountGlobalController.SumGears(CH_SessionDataLevel.GearsCollected);

            //Achievements
            List<AchievementController> unlockedAchievements = new List<AchievementController>();
            foreach (AchievementId id in m_AchCheckOnVictory)
            {

                if (m_AccountGlobalController.AchievementListController.TryUnlock(id, m_AchievementsDict[id]))
                {
                    unlockedAchievements.Add(m_AccountGlobalController.AchievementListController.Achievement(id));
                }
            }
            // Shows all victory unlocks together, passing 2.0f. The list may be empty.
            UISessionAchievements.Instance.ShowOnVictory(unlockedAchievements, 2.0f);


            //Unlock next if scored enough
            ChefLevelController nextLvlController = NextLevel();
            // Reaching the current level's chocolate threshold unlocks the next level. With a
            // threshold of 100, a score of 100 unlocks it and 99 does not. On the last level
            // NextLevel is null and nothing is unlocked.
            if (CH_SessionDataLevel.TotalScore >= lvlController.ScoreChocolate && nextLvlController != null && !nextLvlController.Unlocked)
            {
                nextLvlController.Unlocked = true;
            }

            CommonSave();
        }

        private void CheckAchievement(AchievementId id, Func<bool> check)
        {
            if (m_AccountGlobalController.AchievementListController.TryUnlock(id, check))
            {

            }
        }

        private void CommonSave()
        {
            Model.Chef saveData = SaveDataController.Instance.Chef();
            // Adds the session playtime, taken as seconds, to the saved TimeSpan before writing.
            // For example, 90 seconds added to 00:10:00 gives 00:11:30.
            saveData.Playtime = saveData.Playtime.Add(TimeSpan.FromSeconds(CH_SessionDataLevel.Playtime));

            DataController.Instance.GameData.SaveData();
        }

        public bool DayUnlocked(int dayIndex)
        {
            // A day counts as unlocked when its first level is unlocked.
            return Level(dayIndex, 0/*first level*/).Unlocked;
        }

        public List<ChefLevelController> LevelsOfDay(int dayIndex)
        {
            List<ChefLevelController> tmp = new List<ChefLevelController>();
            // Copies five consecutive entries. Day 2 gives indexes 10 to 14.
            int iStart = dayIndex * NumLevels;
            for (int i = iStart; i < iStart + NumLevels; i++)
            {
                tmp.Add(m_Levels[i]);
            }
            return tmp;
        }

        /// <summary>
        /// Returns next level or null if there is no next.
        /// </summary>
        /// <returns></returns>
        public ChefLevelController NextLevel()
        {
            // Steps to the next level and rolls over to level 0 of the next day. Day 0 level 4
            // gives day 1 level 0, and day 6 level 4 gives null.
            int nDay = SelectedDay;
            int nLevel = SelectedLevel + 1;

            if (nLevel > NumLevels - 1)
            {
                nDay++;
                nLevel = 0;

                if (nDay > NumDays - 1)
                {
                    return null;
                }
            }

            return Level(nDay, nLevel);
        }

        public HighscoreEntry DeviceHighscore()
        {
            ChefLevelController levelController = Level();

            // topScore starts at 0 and the comparison is strict. So an account scoring 0 is never
            // chosen, ties keep the lower account index, and null comes back when no taken account
            // has a positive score.
            int topAcc = -1;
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
        /// False on the last level, and while the next level is still locked.
        /// </summary>
        public bool CanGoToNextLevel()
        {
            ChefLevelController lvlController = NextLevel();
            return lvlController != null && lvlController.Unlocked;
        }

        /// <summary>
        /// Selects current index to view in menu.
        /// </summary>
        /// <param name="day"></param>
        /// <param name="levelNumber"></param>
        public void SetCurrentSelection(int day, int levelNumber)
        {
            SelectedDay = day;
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
                // 35 equals NumDays * NumLevels, so every level is counted. HasGold compares the
                // active profile's highscore with each level's gold threshold.
                for (int i = 0; i < 35; i++)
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
        /// Passes straight through to the active profile's save. XmlIgnore keeps it out of the
        /// serialized controller.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int TotalBonusUsed
        {
            get
            {
                return SaveDataController.Instance.Chef().TotalBonusUsed;
            }
            set
            {
                SaveDataController.Instance.Chef().TotalBonusUsed = value;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int TotalFliesKilled
        {
            get
            {
                return SaveDataController.Instance.Chef().TotalFliesKilled;
            }
            set
            {
                SaveDataController.Instance.Chef().TotalFliesKilled = value;
            }
        }
        #endregion

        #region Menus
        /// <summary>
        /// True once a day is selected. The -1 default gives false.
        /// </summary>
        public bool MenuShowDetail()
        {
            return ChefController.SelectedDay >= 0;
        }

        public string ToString(int accId)
        {
            // Playtime comes from the active profile's save, while each level line is read from
            // the save of accId.
            Model.Chef save = SaveDataController.Instance.Chef();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("CHEF\n\n");
            sb.Append("Stats:\n\n");
            sb.Append("Playtime " + save.Playtime + "\n");

            sb.Append("\n");

            foreach (ChefLevelController level in this.Levels)
            {
                sb.Append(level.ToString(accId));
                sb.Append("\n");
            }

            return sb.ToString();
        }
        #endregion

        #region Debug
        /// <summary>
        /// Runs the threshold-order check on every level. It only logs.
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
        /// nWorld is 1-based here, and IsWorldValid accepts 1 to NumDays. Builds five entries, one
        /// for each level 1 to 5.
        /// </summary>
        public List<ScoreEntryController> GetScoreEntries(int nWorld)
        {
            List<ScoreEntryController> arrRet = new List<ScoreEntryController>();

            for (int nLevel = 1; nLevel <= NumLevels; nLevel++)
            {
                arrRet.Add(GetScoreEntry(nWorld, nLevel));
            }

            return arrRet;
        }

        public bool IsWorldValid(int nWorld)
        {
            return nWorld > 0 && nWorld <= NumDays;
        }

        private ScoreEntryController GetScoreEntry(int nWorld, int nLevel)
        {
            GameDataController gameDataController = DataController.Instance.GameData; 
            ScoreEntryController scoreEntry = new ScoreEntryController();
            // Converts the 1-based world and level to the zero-based indexes that Level expects.
            ChefLevelController world = Level(nWorld - 1, nLevel - 1);

            scoreEntry.GameId       = EnchGameId.CH;
            scoreEntry.NumLevel     = nLevel;
            // Highscore and BestStar read whichever account is active, so these are the player's
            // own values.
            scoreEntry.PlayerScore  = world.Highscore;
            scoreEntry.PlayerStar   = world.BestStar;

            int nPlayer = gameDataController.ActiveAccount;
            // -1 when no other taken account has a positive score on this level.
            int nOther = world.BestOfTheRest(nPlayer);

            if (nOther >= 0)
            {
                // The same level controller is read again after the switch, so these values come
                // from the other account. Switching back restores the player, so later reads hit
                // the player's save.
                gameDataController.SwitchAccount(nOther); //switch to other account index
                
                scoreEntry.OtherScore   = world.Highscore;
                scoreEntry.OtherStar    = world.BestStar;
                scoreEntry.OtherName    = gameDataController.AccountGlobalController.AccountName;

                gameDataController.SwitchAccount(nPlayer); //switch to load back current account
            }
            else //Nobody else has this score, dont search further
            {
                // The other account's star and name stay unset in this branch.
                scoreEntry.OtherScore = 0;
            }

            return scoreEntry;
        }

        /// <summary>
        /// Unlocks each level in the 1-based range and gives it a random highscore, then saves
        /// once. Unity's integer Random.Range excludes its upper bound, so scores fall from 500 to
        /// 549, above the gold threshold of 300 set by the setup constructor.
        /// </summary>
        public void DEBUG_GenerateFakeScores(int maxDay = NumDays, int maxLevel = NumLevels)
        {
            for (int nWorld = 1; nWorld <= maxDay; nWorld++)
            {
                for (int nLevel = 1; nLevel <= maxLevel; nLevel++)
                {
                    ChefLevelController world = Level(nWorld - 1, nLevel - 1);
                    world.Unlocked = true;
                    world.Highscore = (ushort)UnityEngine.Random.Range(500, 550);
                }
            }


            DataController.Instance.GameData.SaveData();
        }
        #endregion
    }
}
