/*
 * Holds one level's score comparison between the player and another named player, and formats
 * values for display: scores get a per-game suffix and stars map to sprite names.
 */
using Norlera.Model;

namespace Norlera.Controller
{
	public class ScoreEntryController {
		public const string ScoreSuffixST = "%";
		public const string ScoreSuffixCH = " pts.";
		public const string ScoreSuffixBE = " pts.";
		public const string ScoreSuffixED = " pts.";

		public EnchGameId GameId;
		public int NumLevel;
		
		public bool PlayerPlayed;
		public StarType PlayerStar;
		public int PlayerScore;

		public bool OtherPlayed;
		public string OtherName;
		public StarType OtherStar;
		public int OtherScore;
		
		public string FormatScore(int score) {
			// Example: 85 with GameId ST gives "85%"; with CH, BE or ED it gives "85 pts."; any
			// other game adds no suffix.
			return score.ToString () + GetSuffix ();
		}

		private string GetSuffix() {
			switch (GameId) {
			case EnchGameId.BE:
				return ScoreSuffixBE;
			case EnchGameId.CH:
				return ScoreSuffixCH;
			case EnchGameId.ST:
				return ScoreSuffixST;
			case EnchGameId.ED:
				return ScoreSuffixED;
			default:
				break;
			}
			return string.Empty;
		}

		public string StarSpriteName(StarType star) {
			string starName = string.Empty;
			switch (star) {
			case StarType.Chocolate:
				starName = "CHOCO";
				break;
			case StarType.Silver:
				starName = "SILVER";
				break;
			case StarType.Gold:
				starName = "GOLD";
				break;
			default:
				break;
			}
			// Example: Gold in ST gives "HUD_ST_STAR_GOLD"; an unmatched star leaves the name
			// ending in "_STAR_".
			string result = "HUD_" + GameId.ToString () + "_STAR_" + starName;
			return result;
		}
	}
}
