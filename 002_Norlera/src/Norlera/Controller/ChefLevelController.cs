/*
 * Describes one chef level. Its day, number, star thresholds, duration, name and ingredient lists
 * live in fields. Its progress (Unlocked, Highscore, HasGold, BestStar) is read and written
 * through SaveDataController for the active profile and is kept out of XML by XmlIgnore.
 * GetHighscore and ToString take an explicit account index instead, which lets callers compare
 * accounts without switching. Star maps any score to a tier using the three thresholds, and
 * BestOfTheRest finds the best other account on this level.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Norlera.Controller
{
    [Serializable]
    public class ChefLevelController
    {
        //serializable values
        private ushort m_Day;
        private ushort m_Number;
        private ushort m_ScoreChocolate;
        private ushort m_ScoreSilver;
        private ushort m_ScoreGold;
        private ushort m_Duration;
        private string m_Name;

        /// <summary>
        /// Public lists set up by the constructors. The parameterless constructor leaves both
        /// empty.
        /// </summary>
        public List<Model.Chef.Ingredient> Recipe;
        public List<Model.Chef.Ingredient> ExtraIngredients;

        #region Constructors
        public ChefLevelController()
        {
            Recipe = new List<Model.Chef.Ingredient>();
            ExtraIngredients = new List<Model.Chef.Ingredient>();
        }

        /// <summary>
        /// Every level built here gets a one-item Recipe (Rat), a one-item ExtraIngredients list
        /// (Bacon) and the name "name".
        /// </summary>
        public ChefLevelController(ushort day, ushort number, ushort scoreChocolate, ushort scoreSilver, ushort scoreGold, ushort duration)
          : this()
        {
            m_Day = day;
            m_Number = number;
            m_ScoreChocolate = scoreChocolate;
            m_ScoreSilver = scoreSilver;
            m_ScoreGold = scoreGold;
            Recipe.Add(Model.Chef.Ingredient.Rat);
            ExtraIngredients.Add(Model.Chef.Ingredient.Bacon);
            m_Duration = duration;
            m_Name = "name";
        }

        #endregion

        #region Properties
        public ushort Day
        {
            get
            {
                return m_Day;
            }

            set
            {
                m_Day = value;
            }
        }

        public ushort Number
        {
            get
            {
                return m_Number;
            }

            set
            {
                m_Number = value;
            }
        }

        public ushort ScoreChocolate
        {
            get
            {
                return m_ScoreChocolate;
            }

            set
            {
                m_ScoreChocolate = value;
            }
        }

        public ushort ScoreGold
        {
            get
            {
                return m_ScoreGold;
            }

            set
            {
                m_ScoreGold = value;
            }
        }

        public ushort ScoreSilver
        {
            get
            {
                return m_ScoreSilver;
            }

            set
            {
                m_ScoreSilver = value;
            }
        }

        public ushort Duration
        {
            get
            {
                return m_Duration;
            }

            set
            {
                m_Duration = value;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }

            set
            {
                m_Name = value;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returns a new Model.ChefLevel without copying any value from this controller.
        /// </summary>
        public Model.ChefLevel Create()
        {
            Model.ChefLevel m = new Model.ChefLevel();
            return m;
        }

        public string ToString(int accId)
        {
            // Reads the save of the given account, not the active one.
            Model.ChefLevel model = SaveDataController.Instance.ChefLevel(accId, Day, Number);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("Level " + Day.ToString() + "-" + Number.ToString() + " [" + (model.Unlocked ? "UNLOCKED" : "LOCKED") + "]" + "\n");
            sb.Append(" > Highscore: " + model.Highscore + "\n");

            return sb.ToString();
        }

        [XmlIgnore]
        public bool Unlocked
        {
            get
            {
                // The two-argument lookup goes to the active profile, so the result changes when
                // the account is switched.
                return SaveDataController.Instance.ChefLevel(Day, Number).Unlocked;
            }
            set
            {
                SaveDataController.Instance.ChefLevel(Day, Number).Unlocked = value;
            }
        }

        [XmlIgnore]
        public bool HasGold
        {
            get
            {
                // With a gold threshold of 300, a saved highscore of 300 gives true and 299 gives
                // false.
                return SaveDataController.Instance.ChefLevel(Day, Number).Highscore >= ScoreGold;
            }
        }

        public ushort GetHighscore(int accId)
        {
            return SaveDataController.Instance.ChefLevel(accId, Day, Number).Highscore;
        }

        [XmlIgnore]
        public ushort Highscore
        {
            get
            {
                return SaveDataController.Instance.ChefLevel(Day, Number).Highscore;
            }
            set
            {
                SaveDataController.Instance.ChefLevel(Day, Number).Highscore = value;
            }
        }

        /// <summary>
        /// Return the best star the player who started is currently owner of
        /// </summary>
        [XmlIgnore]
        public StarType BestStar
        {
            get
            {
                return Star(Highscore);
            }
        }

        public StarType Star(int score)
        {
            // Thresholds are tested from the highest down. With 100/200/300, a score of 250 is
            // Silver, 300 is Gold and 99 is None. This ordering relies on ScoreGold >= ScoreSilver
            // >= ScoreChocolate.
            if (score >= ScoreGold)
                return StarType.Gold;
            else if (score >= ScoreSilver)
                return StarType.Silver;
            else if (score >= ScoreChocolate)
                return StarType.Chocolate;
            else
                return StarType.None;
        }

        public void CheckScores()
        {
            // Logs when the thresholds are not ascending, for example silver 150 below chocolate
            // 200. The values are left unchanged.
            if (m_ScoreGold < m_ScoreSilver || m_ScoreSilver < m_ScoreChocolate)
            {
                UnityEngine.Debug.Log("Wrong scores: Day " + m_Day + " Level " + m_Number);
            }
        }

        /// <summary>
        /// Return the index of the other account with the best highscore, -1 if none.
        /// </summary>
        /// <param name="accId"></param>
        /// <returns></returns>
        public int BestOfTheRest(int accId)
        {
            // maxScore starts at 0 and the comparison is strict, so accounts scoring 0 are skipped
            // and ties go to the lower index. The taken-account test goes through the global game
            // data's AccountGlobalController.
            int maxScore = 0;
            int maxAccId = -1;

            for (int i = 0; i < SaveDataController.MaxAccounts; i++)
            {
                if (i != accId && DataController.Instance.GameData.AccountGlobalController.IsTaken(i))
                {
                    int score = GetHighscore(i);
                    if (score > maxScore)
                    {
                        maxScore = score;
                        maxAccId = i;
                    }
                }
            }

            return maxAccId;
        }
        #endregion
    }
}
