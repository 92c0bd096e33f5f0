/*
 * Holds level-select, progression, achievement and upgrade logic for the Stomp game.
 * StompController keeps a flat, world-major list of level controllers, 3 worlds of 5 levels each,
 * plus one UpgradeController per UpgradeId. These objects carry only static settings such as score
 * thresholds and costs. Progress for the active profile (unlocked flags, highscores, purchases,
 * candy, playtime) is read and written through SaveDataController on every property access. The
 * selected world and level are static, so Level(), NextLevel() and several achievement checks
 * depend on SetCurrentSelection. StartLevel and AssignAccountGlobalController must run before
 * FinishedLevel or CheckRealtimeAchievement.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using Norlera.Model;
using System;

namespace Norlera.Controller
{
    [System.Serializable]
    public class StompController
    {
        /// <summary>
        /// Each value's position is also its index in Upgrades and its upgrade id, because the
        /// setup constructor adds upgrades in enum order.
        /// </summary>
        public enum UpgradeId
        {
            CandyHelpers,
            CandyRadius,
            JumpBreak,
        }

        /// <summary>
        /// Level index is world * NumLevelsPerWorld + level, so there are 15 slots, 0 through 14.
        /// </summary>
        public const int NumWorlds = 3;
        public const int NumLevelsPerWorld = 5;

        /// <summary>
        /// Maps each achievement to the predicate TryUnlock evaluates. It stays null until
        /// StartLevel builds it.
        /// </summary>
        private Dictionary<AchievementId, System.Func<bool>> m_AchievementsDict;
        /// <summary>
        /// The subset of achievements that FinishedLevel tests after a level is won.
        /// </summary>
        private List<AchievementId> m_AchCheckOnVictory;

        private List<StompLevelController> m_Levels;
        public List<StompLevelController> Levels { get { return m_Levels; } private set { m_Levels = value; } }

        private List<UpgradeController> m_Upgrades;
        public List<UpgradeController> Upgrades { get { return m_Upgrades; } private set { m_Upgrades = value; } }

        /// <summary>
        /// Set through AssignAccountGlobalController. Achievement, gear and device-highscore calls
        /// dereference it.
        /// </summary>
        AccountGlobalController m_AccountGlobalController;

        public StompController()
        {
            m_Levels = new List<StompLevelController>();
            m_Upgrades = new List<UpgradeController>();
            // -1 marks "nothing selected", which MenuShowDetail tests. Every construction resets
            // these static values for all users of the class.
            SelectedWorld = -1;
            SelectedLevel = -1;
        }

        public StompController(bool setup)
            : this()
        {
            // Builds levels world by world with thresholds of chocolate 50, silver 80 and gold 90.
            // For example, world 1, level 2 lands at index 1*5+2 = 7, the same index Level()
            // computes.
            for (ushort world = 0; world < NumWorlds; ++world)
            {
                for (ushort level = 0; level < NumLevelsPerWorld; ++level)
                {
                    m_Levels.Add(new StompLevelController(world, level, 50, 80, 90));
                }
            }

            for (int i = 0; i < Enum.GetValues(typeof(UpgradeId)).Length; ++i)
            {
                // The upgrade id is its enum position and the name is the enum member's text, so
                // costs come out as 20, 30 and 40.
                m_Upgrades.Add(new UpgradeController(i, Enum.GetValues(typeof(UpgradeId)).GetValue(i).ToString(), EnchGameId.ST));
            }
            
        }

        public static int SelectedWorld
        {
            get;
            set;
        }

        public static int SelectedLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Builds a fresh save record with one StompLevel per level and one Upgrade per upgrade, in
        /// the same order. This keeps record indices aligned with this controller's lists. Only the
        /// first level is marked unlocked.
        /// </summary>
        public Stomp Create()
        {
            Stomp stomp = new Stomp();

            foreach (StompLevelController lvl in Levels)
            {
                stomp.Levels.Add(lvl.Create());
            }

            foreach (UpgradeController upgrade in Upgrades)
            {
                stomp.Upgrades.Add(upgrade.Create());
            }

            // Unlock the first level from the start;
            stomp.Levels[0].Unlocked = true;
            return stomp;
        }

        /// <summary>
        /// To be called externally
        /// </summary>
        public void AssignAccountGlobalController(AccountGlobalController accountGlobalController)
        {
            // Called from outside; every method that reaches account data needs it first.
            m_AccountGlobalController = accountGlobalController;
        }

        public bool IsUpgradeActive(UpgradeId id){
        // The enum value is used directly as the list index. True once save data reports the
        // upgrade as bought for this game.
        return Upgrades [(int)id].IsPurchased();
        }

        public void DisableUpgrades() {
            for (int i=0; i<DataController.Instance.GameData.StompController.Upgrades.Count; ++i) {
                // Each upgrade asks SaveDataController to disable its entry for this game id.
                Upgrades[i].DisableUpgrade();
            }
        }

        public StompLevelController Level(int world, int level)
        {
            // Example: world 2, level 3 gives 2*5+3 = 13. A selection still at -1, -1 gives -6,
            // and the List indexer throws.
            int id = world * NumLevelsPerWorld + level;
            return m_Levels[id];
        }

        public StompLevelController Level()
        {
            return Level(SelectedWorld, SelectedLevel);
        }

        public void QuitLevel()
        {
            // Quitting only adds the session's playtime and saves. Scores, unlocks and
            // achievements are left alone.
            CommonSave();
        }

        public void Died()
        {
            // Dying is handled like quitting: playtime is added and data saved.
            CommonSave();
        }

        public void CheckRealtimeAchievement(AchievementId id)
        {
            // Needs StartLevel to have built the dictionary with an entry for id, or the lookup
            // throws. On a successful unlock the popup is shown and all game data saved at once.
            if (m_AccountGlobalController.AchievementListController.TryUnlock(id, m_AchievementsDict[id]))
            {
                AchievementController ach = m_AccountGlobalController.AchievementListController.Achievement(id);
                UISessionAchievements.Instance.ShowAchieved(ach);
                DataController.Instance.GameData.SaveData();
            }
        }

        /// <summary>
        /// Builds the achievement checks once; the lambdas keep this instance and read the active
        /// profile's save record when they run.
        /// </summary>
        public void StartLevel()
        {
            // Built only on the first call, so later levels reuse the same predicates, which read
            // session and save data fresh each time they run.
            if (m_AchievementsDict == null)
            {
                // self is captured so the survivor checks can read the current selection through
                // Level().
                StompController self = this;

                m_AchCheckOnVictory = new List<AchievementId>()
                {
                    AchievementId.ST_CompleteThree,
                    AchievementId.ST_CompleteAll,
                    AchievementId.ST_GardenSurvivor,
                    AchievementId.ST_KitchenSurvivor,
                    AchievementId.ST_LivingSurvivor,
                    AchievementId.ST_GoldStars,
                    AchievementId.ST_NoCandy,
                    AchievementId.ST_5Gold,
                    AchievementId.ST_Finished,
                };

                m_AchievementsDict = new Dictionary<AchievementId, System.Func<bool>>()
                {
                    {
                        AchievementId.ST_BigCandy, () => {
                            return ST_SessionDataLevel.NumBigCandyPickup >= 1;
                        }
                    },
                    {
                        AchievementId.ST_Hidden, () => {
                            return ST_SessionDataLevel.NumHiddenPlacesFound >= 1;
                        }
                    },
                    {
                        AchievementId.ST_SweetTooth, () => {
                            // Adds the running session's candy to the saved total, because
                            // FinishedLevel folds the session amount in only at the end. For
                            // example, 980 saved plus 25 this session reaches 1000.
                            return SaveDataController.Instance.Stomp().TotalCandyCollected + ST_SessionDataLevel.CandyScore >= 1000;
                        }
                    },
                    {
                        AchievementId.ST_CompleteThree, () => {
                            int levelComplete = 0;
                            foreach (var lvl in SaveDataController.Instance.Stomp().Levels)
                            {
                                // Only a highscore of exactly 100 counts as complete; 99 does not.
                                if (lvl.Highscore == 100)
                                    levelComplete++;
                            }
                            return levelComplete >= 3;
                        }
                    },
                    {
                        AchievementId.ST_CompleteAll, () => {
                            Stomp data = SaveDataController.Instance.Stomp();
                            int levelComplete = 0;
                            foreach (var lvl in data.Levels)
                            {
                                if (lvl.Highscore == 100)
                                    levelComplete++;
                            }
                            // Compares against the save record's level count. An empty list would
                            // give 0 == 0 and succeed.
                            return levelComplete == data.Levels.Count;
                        }
                    },
                    {
                        AchievementId.ST_LivingSurvivor, () => {
                            var lvl = self.Level();
                            // Number 4 is the fifth and last level of a world, so each survivor
                            // award needs that final level cleared with no deaths. World 0 is
                            // living, 1 kitchen and 2 garden.
                            return lvl.World == 0 && lvl.Number == 4 && ST_SessionDataLevel.NumDeaths == 0;
                        }
                    },
                    {
                        AchievementId.ST_KitchenSurvivor, () => {
                            var lvl = self.Level();
                            return lvl.World == 1 && lvl.Number == 4 && ST_SessionDataLevel.NumDeaths == 0;
                        }
                    },
                    {
                        AchievementId.ST_GardenSurvivor, () => {
                            var lvl = self.Level();
                            return lvl.World == 2 && lvl.Number == 4 && ST_SessionDataLevel.NumDeaths == 0;
                        }
                    },
                    {
                        AchievementId.ST_NoCandy, () => {
                            // Won with a total session score of zero.
                            return ST_SessionDataLevel.TotalScore == 0;
                        }
                    },
                    {
                        AchievementId.ST_GoldStars, () => {
                            // GoldStars counts over all 15 levels, so 15 means every level has
                            // gold. At victory this already includes the highscore just written by
                            // FinishedLevel.
                            return GoldStars >= 15;
                        }
                    },
                    {
                        AchievementId.ST_5Gold, () => {
                            return GoldStars >= 5;
                        }
                    },
                    {
                        AchievementId.ST_Finished, () => {
                            // The zero-based indices are turned into 1-based ones and multiplied.
                            // Within 1..5 times 1..3, only 5 * 3 reaches 15, so this holds just on
                            // world 2, level 4.
                            return ((StompController.SelectedLevel + 1) * (StompController.SelectedWorld + 1) == NumWorlds * NumLevelsPerWorld);
                        }
                    },
                };
            }
        }

        public void FinishedLevel()
        {
            // The steps run in a fixed order. Candy, highscore and gears are written first so the
            // victory achievements judge the updated data. Then the next level may unlock, and
            // finally playtime is added and everything saved.
            Stomp data = SaveDataController.Instance.Stomp();
            var lvl = Level();

            data.TotalCandyCollected += ST_SessionDataLevel.CandyScore;

            if (ST_SessionDataLevel.IsNewHighscore)
            {
                lvl.Highscore = (ushort)ST_SessionDataLevel.TotalScore;
            }

            // Gears from the session go to the account through AccountGlobalController.
            m_AccountGlobalController.SumGears((int)ST_SessionDataLevel.GearsCollected);

            List<AchievementController> achievements = new List<AchievementController>();
            // Every listed id must have a predicate in m_AchievementsDict, which StartLevel
            // supplies.
            foreach (AchievementId achid in m_AchCheckOnVictory)
            {
                if (m_AccountGlobalController.AchievementListController.TryUnlock(achid, m_AchievementsDict[achid]))
                {
                    achievements.Add(m_AccountGlobalController.AchievementListController.Achievement(achid));
                }
            }

            UISessionAchievements.Instance.ShowOnVictory(achievements, 2);

            StompLevelController nextLvl = NextLevel();
            // The next level opens once the score reaches this level's chocolate threshold. A
            // score of 60 against 50 unlocks it and 40 does not. The last level has no next level,
            // so nothing changes there.
            if (ST_SessionDataLevel.TotalScore >= lvl.ScoreChocolate && nextLvl != null && !nextLvl.Unlocked)
            {
                nextLvl.Unlocked = true;
            }
            CommonSave();
        }

        private void CommonSave()
        {
            Stomp data = SaveDataController.Instance.Stomp();
            // Session playtime is in seconds and is added to the stored TimeSpan.
            data.Playtime = data.Playtime.Add(TimeSpan.FromSeconds(ST_SessionDataLevel.Playtime));
        
            DataController.Instance.GameData.SaveData();
        }

        public bool WorldUnlocked(int worldIndex)
        {
            // A world counts as open once its first level is unlocked.
            return Level(worldIndex, 0).Unlocked;
        }

        public List<StompLevelController> LevelsOfWorld(int worldIndex)
        {
            List<StompLevelController> levels = new List<StompLevelController>();
            // World 1 starts at 5 and yields indices 5 through 9.
            int wId = worldIndex * NumLevelsPerWorld;
            for (int lId = wId; lId < wId + NumLevelsPerWorld; ++lId)
            {
                levels.Add(m_Levels[lId]);
            }

            return levels;
        }

        public StompLevelController NextLevel()
        {
            int nextWorld = SelectedWorld;
            int nextLevelNumber = SelectedLevel + 1;

            // Moving past the last level of a world rolls over to level 0 of the next. World 0,
            // level 4 becomes world 1, level 0; world 2, level 4 has no next level and returns
            // null.
            if (nextLevelNumber > (NumLevelsPerWorld-1))
            {
                nextWorld++;
                nextLevelNumber = 0;
                if (nextWorld > (NumWorlds - 1))
                {
                    return null;
                }
            }

            return Level(nextWorld, nextLevelNumber);
        }

        public HighscoreEntry DeviceHighscore()
        {
            var level = Level();
            int bestId = -1;
            int bestScore = 0;

            // Only taken accounts with a score above the current best win, so ties keep the lower
            // account id. When no account scores above 0, the result is null.
            for (int id = 0; id < SaveDataController.MaxAccounts; ++id)
            {
                if (m_AccountGlobalController.IsTaken(id) &&
                    level.GetHighscore(id) > bestScore)
                {
                    bestId = id;
                    bestScore = level.GetHighscore(id);
                }
            }

            if (bestId == -1)
            {
                return null;
            }
            else
            {
                return new HighscoreEntry(bestScore, m_AccountGlobalController.GetAccountName(bestId));
            }
        }

        /// <summary>
        /// True only when a next level exists and is already unlocked.
        /// </summary>
        public bool CanGoToNextLevel()
        {
            StompLevelController nextLevel = NextLevel();
            return nextLevel != null && nextLevel.Unlocked;
        }

        public void SetCurrentSelection(int world, int levelNumber)
        {
            SelectedWorld = world;
            SelectedLevel = levelNumber;
        }

        /// <summary>
        /// Counts levels whose active-profile highscore reaches the gold threshold of 90.
        /// </summary>
        public int GoldStars
        {
            get
            {
                int gold = 0;
                for (int i = 0; i < NumWorlds*NumLevelsPerWorld; ++i)
                {
                    if (Levels[i].HasGold)
                        ++gold;
                }
                return gold;
            }
        }

        /// <summary>
        /// Stored in the save record rather than here, which is why XML serialization skips it. The
        /// save field is unsigned and this property exposes it as int.
        /// </summary>
        [XmlIgnoreAttribute]
        public int TotalCandyCollected 
        { 
            get
            {
                Stomp data = SaveDataController.Instance.Stomp();
                return (int)data.TotalCandyCollected;
            }
            set
            {
                Stomp data = SaveDataController.Instance.Stomp();
                data.TotalCandyCollected = (uint)value;
            }
        }

        
        /// <summary>
        /// Passes straight through to the active profile's Stomp save record.
        /// </summary>
        [XmlIgnoreAttribute]
        public  float CalibratedTiltOffset { 
            get{
                var data = SaveDataController.Instance.Stomp();
                return data.CalibratedTiltOffset;
            }
            set{
                var data = SaveDataController.Instance.Stomp();
                data.CalibratedTiltOffset = value;
            }
        }

        /// <summary>
        /// True once a world has been chosen, since construction leaves SelectedWorld at -1.
        /// </summary>
        public bool MenuShowDetail()
        {
            return StompController.SelectedWorld >= 0;
        }

        public string ToString(int accId)
        {
            // The playtime line reads the active profile's record, while each level line reads the
            // record of accId.
            Stomp data = SaveDataController.Instance.Stomp();
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            strBuilder.Append("STOMP\n\n");

            strBuilder.Append("Stats:\n\n");
            strBuilder.Append("Playtime " + data.Playtime + "\n");

            strBuilder.Append("\n");
            foreach (StompLevelController lvl in Levels)
            {
                strBuilder.Append(lvl.ToString(accId));
                strBuilder.Append("\n");
            }

            return strBuilder.ToString();
        }

        public void CheckScores()
        {
            foreach (StompLevelController lvl in Levels)
            {
                lvl.CheckScores();
            }
        }

        /// <summary>
        /// nWorld is 1-based, and levels are requested as 1 through 5; GetScoreEntry subtracts 1
        /// from both.
        /// </summary>
        public List<ScoreEntryController> GetScoreEntries(int nWorld)
        {
            List<ScoreEntryController> m_ScoreEntries = new List<ScoreEntryController>();

            for (int nLevel = 1; nLevel <= NumLevelsPerWorld; nLevel++)
            {
                m_ScoreEntries.Add(GetScoreEntry(nWorld, nLevel));
            }

            return m_ScoreEntries;
        }

        public bool IsWorldValid(int nWorld)
        {
            // Also 1-based: 1 through 3 are valid and 0 is not.
            return (nWorld > 0 && nWorld <= NumWorlds);
        }

        public void DEBUG_GenerateFakeScores(int maxWorld = NumWorlds, int maxLevel = NumLevelsPerWorld)
        {
            // Bounds are 1-based and converted for Level(). Unity's integer Random.Range excludes
            // its maximum, so scores fall in 90..99. Each level therefore gets gold but none
            // counts as complete.
            for (int world = 1; world <= maxWorld; ++world)
            {
                for (int levelNumber = 1; levelNumber <= maxLevel; ++levelNumber)
                {
                    StompLevelController level = Level(world - 1, levelNumber - 1);
                    level.Unlocked = true;
                    level.Highscore = (ushort)UnityEngine.Random.Range(90, 100);
                }
            }
            DataController.Instance.GameData.SaveData();
        }

        private ScoreEntryController GetScoreEntry(int nWorld, int nLevel)
        {
            GameDataController dataController = DataController.Instance.GameData;
            ScoreEntryController scoreEntry = new ScoreEntryController();
            StompLevelController level = Level(nWorld - 1, nLevel - 1);
            scoreEntry.GameId = EnchGameId.ST;
            scoreEntry.NumLevel = nLevel;
            scoreEntry.PlayerScore = level.Highscore;
            scoreEntry.PlayerStar = level.BestStar;

            // The level's Highscore and BestStar read whatever profile is active. To fill the
            // other player's values, the active account is switched to the best other account and
            // then switched back. Skipping the switch back would leave later reads and saves on
            // the wrong profile. Without another scorer, only OtherScore is set, to 0.
            int active = dataController.ActiveAccount;
            int other = level.BestOfTheRest(active);
            if (other >= 0)
            {
                dataController.SwitchAccount(other);

                scoreEntry.OtherScore = level.Highscore;
                scoreEntry.OtherStar = level.BestStar;
                scoreEntry.OtherName = dataController.AccountGlobalController.AccountName;

                dataController.SwitchAccount(active);
            }
            else
            {
                scoreEntry.OtherScore = 0;
            }

            return scoreEntry;
        }
    }

    /// <summary>
    /// Holds one level's fixed position and star thresholds. Its progress properties forward to the
    /// save record of the active profile, or of a given account, on every access.
    /// </summary>
    [System.Serializable]
    public class StompLevelController
    {
        private ushort m_World;
        public ushort World { get { return m_World; } set { m_World = value; } }

        private ushort m_Number;
        public ushort Number { get { return m_Number; } set { m_Number = value; } }

        private ushort m_ScoreChocolate;
        public ushort ScoreChocolate { get { return m_ScoreChocolate; } set { m_ScoreChocolate = value; } }

        private ushort m_ScoreGold;
        public ushort ScoreGold { get { return m_ScoreGold; } set { m_ScoreGold = value; } }

        private ushort m_ScoreSilver;
        public ushort ScoreSilver { get { return m_ScoreSilver; } set { m_ScoreSilver = value; } }

        public StompLevelController()
        {
        }

        public StompLevelController(ushort world, ushort number, ushort scoreChocolate, ushort scoreSilver, ushort scoreGold)
            : this()
        {
            m_World = world;
            m_Number = number;
            m_ScoreChocolate = scoreChocolate;
            m_ScoreSilver = scoreSilver;
            m_ScoreGold = scoreGold;
        }

        public StompLevel Create()
        {
            // The record starts empty; thresholds live only on this controller.
            StompLevel level = new StompLevel();
            return level;
        }


        public string LevelName
        {
            // World and number are stored zero-based and shown 1-based, so world 0, number 3 gives
            // ST_W1_04.
            get { return "ST_W" + (World + 1).ToString() + "_" + (Number + 1).ToString("00"); }
        }

        public string ToString(int accId)
        {
            StompLevel data = SaveDataController.Instance.StompLevel(accId, World, Number);
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            // Unlike LevelName, this line prints the zero-based World and Number.
            strBuilder.Append("Level " + World + "-" + Number + " [" + (data.Unlocked ? "UNLOCKED" : "LOCKED") + "]\n");
            strBuilder.Append(" > Highscore: " + data.Highscore + "\n");

            return strBuilder.ToString();
        }

        [XmlIgnoreAttribute]
        public bool Unlocked
        {
            get
            {
                // The active profile's record is looked up on every get or set, with no cached
                // copy.
                StompLevel data = SaveDataController.Instance.StompLevel(m_World, m_Number);
                return data.Unlocked;
            }
            set
            {
                StompLevel data = SaveDataController.Instance.StompLevel(m_World, m_Number);
                data.Unlocked = value;
            }
        }

        [XmlIgnoreAttribute]
        public bool HasGold
        {
            get
            {
                return SaveDataController.Instance.StompLevel(m_World, m_Number).Highscore >= ScoreGold;
            }
        }

        public ushort GetHighscore(int accId)
        {
            // Reads a specific account's record instead of the active profile's.
            StompLevel data = SaveDataController.Instance.StompLevel(accId, m_World, m_Number);
            return data.Highscore;
        }

        [XmlIgnoreAttribute]
        public ushort Highscore
        {
            get
            {
                StompLevel data = SaveDataController.Instance.StompLevel(m_World, m_Number);
                return data.Highscore;
            }
            set
            {
                StompLevel data = SaveDataController.Instance.StompLevel(m_World, m_Number);
                data.Highscore = value;
            }
        }

        [XmlIgnoreAttribute]
        public StarType BestStar { get { return Star(Highscore); } }

        public StarType Star(int score)
        {
            // Checks the highest threshold first. With 50, 80 and 90, a score of 85 gives Silver,
            // 90 gives Gold and 49 gives None.
            if (score >= m_ScoreGold)
                return StarType.Gold;
            else if (score >= m_ScoreSilver)
                return StarType.Silver;
            else if (score >= m_ScoreChocolate)
                return StarType.Chocolate;
            else
                return StarType.None;
        }

        public void CheckScores()
        {
        }

        public int BestOfTheRest(int accId)
        {
            int bestScore = 0;
            int bestAcc = -1;
            // Skips accId and untaken slots and needs a score strictly above the best so far.
            // Accounts that scored only 0 are never chosen, ties keep the lower id, and -1 means
            // no other account qualifies.
            for (int i = 0; i < SaveDataController.MaxAccounts; ++i)
            {
                if (i != accId && DataController.Instance.GameData.AccountGlobalController.IsTaken(i))
                {
                    int other = this.GetHighscore(i);
                    if (other > bestScore)
                    {
                        bestScore = other;
                        bestAcc = i;
                    }
                }
            }
            return bestAcc;
        }
    }

    /// <summary>
    /// Holds one upgrade's fixed id, game and cost. Whether it is bought comes from
    /// SaveDataController.
    /// </summary>
    [System.Serializable]
    public class UpgradeController
    {
        private int m_Id;
        public int Id { get { return m_Id; } set { m_Id = value; } }

        private EnchGameId m_GameId;
        public EnchGameId GameId { get { return m_GameId; } set { m_GameId = value; } }

        private string m_Name;
        public string Name { get { return m_Name; } set { m_Name = value; } }

        private int m_Cost;
        public int Cost { get { return m_Cost; } set { m_Cost = value; } }

        public UpgradeController()
        {
        }

        public UpgradeController(int id, string name, EnchGameId gameId)
            : this()
        {
            m_Id = id;
            m_GameId = gameId;
            m_Name = name;
            // Cost grows by 10 per id: id 0 costs 20 and id 2 costs 40.
            m_Cost = 20 + 10 * id;
        }

        public Upgrade Create()
        {
            Upgrade upgrade = new Upgrade();
            return upgrade;
        }

        public UpgradeState State
        {
            get
            {
                // Bought wins over affordability. Otherwise gears are compared to cost, so 30
                // gears against a cost of 30 gives ReadyToBuy.
                if (SaveDataController.Instance.IsUpgradeBought(m_GameId, m_Id))
                    return UpgradeState.Bought;
                else
                {
                    GameDataController gameData = DataController.Instance.GameData;
                    int gears = gameData.AccountGlobalController.Gears();
                    if (gears >= Cost)
                        return UpgradeState.ReadyToBuy;
                    else
                        return UpgradeState.TooExpensive;
                }
            }
        }

        public void BuyUpgrade()
        {
            // Deducts the cost, marks the upgrade bought and saves, in that order. Affordability
            // is what State reports.
            GameDataController gameData = DataController.Instance.GameData;
            gameData.AccountGlobalController.RemoveGears(m_Cost);
            SaveDataController.Instance.MarkUpgradeBought(m_GameId, m_Id);
            gameData.SaveData();
        }

        public void DisableUpgrade() {
            SaveDataController.Instance.DisableUpgrade (m_GameId, m_Id);
        }

        public bool IsPurchased() {
           return SaveDataController.Instance.IsUpgradeBought (m_GameId, m_Id);
        }
    }
}
