/*
 * Describes one level of the Edison game: its world, its number and three score thresholds, all
 * filled in by XML deserialization. Properties marked XmlIgnore are not part of that XML. Those
 * properties read and write the level's record in SaveDataController.Instance, keyed by world and
 * number. Scores are graded against the thresholds from gold down to chocolate. BestOfTheRest
 * compares this level's highscore across the other taken accounts.
 */
using Norlera.Model;
using System.Xml.Serialization;

namespace Norlera.Controller {
	/// <summary>
	/// The public get/set properties for world, number and thresholds are what XmlSerializer fills;
	/// the fields behind them are private.
	/// </summary>
	[System.Serializable]
    public class EdisonLevelController {

        private ushort m_World;
		private ushort m_Number;
        private ushort m_ScoreChocolate;
        private ushort m_ScoreSilver;
        private ushort m_ScoreGold;

        /// <summary>
        /// Chains to the parameterless constructor, which does nothing, before storing the values.
        /// </summary>
        public EdisonLevelController ( ushort world, ushort number, ushort scoreChocolate, ushort scoreSilver, ushort scoreGold ) : this() {
			m_World = world;
			m_Number = number;
            m_ScoreChocolate = scoreChocolate;
            m_ScoreSilver = scoreSilver;
            m_ScoreGold = scoreGold;
        }
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to build instances.
        /// </summary>
        public EdisonLevelController () {
			// Calls XmlSerializer!
        }

        /********************************************
         * PROPERTIES
         ********************************************/
        public ushort World {
            get {
                return m_World;
            }
            set {
                m_World = value;
            }
        }
        public ushort Number {
            get {
                return m_Number;
            }
            set {
                m_Number = value;
            }
        }
        public ushort ScoreChocolate {
            get {
				return m_ScoreChocolate;
            }
            set {
                m_ScoreChocolate = value;
            }
        }
        public ushort ScoreGold {
            get {
                return m_ScoreGold;
            }
            set {
                m_ScoreGold = value;
            }
        }
        public ushort ScoreSilver {
            get {
                return m_ScoreSilver;
            }
            set {
                m_ScoreSilver = value;
            }
        }

        /********************************************
         * FUNCTIONS
         ********************************************/

        public EdisonLevel Create() {
            // Returns a default EdisonLevel, used as the fresh per-account record for this level.
            EdisonLevel lvl = new EdisonLevel();
            return lvl;
        }
        
		public string LevelName {
			get {
                // World and number are zero-based, so world 0, number 4 gives "ED_W1_05".
                return "ED_W"+(World+1)+"_"+(Number+1).ToString("00");
			}
		}

		/// <summary>
		/// Reads the given account's record and prints world and number zero-based, unlike
		/// LevelName.
		/// </summary>
		public string ToString(int accId) {
            EdisonLevel lvl = SaveDataController.Instance.EdisonLevel(accId, World, Number);
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append( "Level " + World + "-" + Number + " [" + (lvl.Unlocked ? "UNLOCKED" : "LOCKED") + "]" + "\n" );
            str.Append( " > Highscore: " + lvl.Highscore + "\n" );
			return str.ToString();
		}

		/////////////////////////////////////////////////////
		// DATA
		/////////////////////////////////////////////////////
		[XmlIgnore]
        public bool Unlocked {
			// Uses the overload without an account index, unlike GetHighscore and ToString.
			get {
				return SaveDataController.Instance.EdisonLevel(m_World, m_Number).Unlocked;
			}
            set {
				SaveDataController.Instance.EdisonLevel(m_World, m_Number).Unlocked = value;
            }
        }
		[XmlIgnore]
        public bool SecretItemFound {
			get {
                return SaveDataController.Instance.EdisonLevel(m_World, m_Number).SecretItemFound;
            }
			set {
                SaveDataController.Instance.EdisonLevel(m_World, m_Number).SecretItemFound = value;
            }
        }
		[XmlIgnore]
		public bool HasGold {
			get {
                return Highscore >= ScoreGold;
			}
		}
		/// <summary>
		/// Reads the highscore of a chosen account rather than through the overload without one.
		/// </summary>
		public ushort GetHighscore(int accId) {
			return SaveDataController.Instance.EdisonLevel(accId, m_World, m_Number).Highscore;
		}
		[XmlIgnore]
        public ushort Highscore {
            get {
				return SaveDataController.Instance.EdisonLevel(m_World, m_Number).Highscore;
            }
			set {
                SaveDataController.Instance.EdisonLevel(m_World, m_Number).Highscore = value;
            }
        }

        /// <summary>
        /// Grades the stored highscore with the same thresholds as Star.
        /// </summary>
        [XmlIgnore]
        public StarType BestStar {
            get {
                return Star(Highscore);
            }
        }

        /// <summary>
        /// Checks run gold first, so with thresholds 100, 200 and 300 a score of 250 is Silver and
        /// 50 is None.
        /// </summary>
        public StarType Star(int score) {
            if ( score >= m_ScoreGold ) {
                return StarType.Gold;
            } else
                if ( score >= m_ScoreSilver ) {
                    return StarType.Silver;
                } else
                    if ( score >= m_ScoreChocolate ) {
                        return StarType.Chocolate;
                    } else {
                        return StarType.None;
                    }
        }

        public void CheckScores () {
            if ( m_ScoreGold >= m_ScoreSilver &&
                m_ScoreSilver < m_ScoreChocolate ) {

            }
        }

        /// <summary>
        /// Finds the other taken account with the highest score on this level.
        /// </summary>
        /// <returns>The account index, -1 if none.</returns>
        public int BestOfTheRest( int accId ) {
            // Starting at 0 with a strict comparison means an account needs a score above zero to
            // be picked.
            int bestScore = 0;
            int bestPickId = -1;
            // Skips the caller's own account and any slot the account controller does not report
            // as taken.
            for ( int i = 0; i < SaveDataController.MaxAccounts; ++i ) {
                if ( i != accId &&
                    DataController.Instance.GameData.AccountGlobalController.IsTaken( i ) ) {
					int score = GetHighscore( i );
                    // Strictly greater, so on a tie the lower account index is kept: other
                    // accounts 1 and 2 both at 150 give 1.
                    if ( score > bestScore ) {
                        bestScore = score;
                        bestPickId = i;
                    }
                }
            }
            return bestPickId;
        }
    }
}
