/*
 * Holds per-level statistics in static fields that any code can read. LevelSetup zeroes them and
 * stores the previous high score, and LevelFinished compares TotalScore against it.
 */
using UnityEngine;

public class ED_SessionDataLevel : MonoBehaviour {
	static public int LastHighscore=0;
	static public bool IsNewHighscore=false;
	static public float Playtime {get;set;}

    static public int GearsCollected = 0;
    static public int LedsLit = 0;
    static public int Score = 0;
    static public int TimeBonus = 0;
    static public int TotalScore = 0;
    static public int MaxCombo = 0;

	static public void LevelSetup (int highScore) {
		LastHighscore = highScore;
		IsNewHighscore = false;
		Playtime = 0;
        GearsCollected = 0;
        LedsLit = 0;
        Score = 0;
        TimeBonus = 0;
        TotalScore = 0;
        MaxCombo = 0;
	}

    static public void LevelFinished() {
        // The test is strictly greater, so a tie is not a new high score.
        IsNewHighscore = TotalScore > LastHighscore;
    }
}
