/*
 * Holds level session statistics in static fields, so every part of the game shares them without
 * needing an instance. LevelSetup clears the counters and stores the level's maximum candy score
 * and previous high score. LevelFinished compares the percentage score with that high score.
 */
using UnityEngine;

public class ST_SessionDataLevel : MonoBehaviour
{
    public static uint CandyScore;
    public static uint MaxCandyScore;
    public static uint LastHighscore;
    public static bool IsNewHighscore;
    public static uint GearsCollected;
    public static uint NumBigCandyPickup;
    public static uint NumHiddenPlacesFound;
    public static int NumDeaths;

    public static float Playtime
    {
        get;
        set;
    }

    /// <summary>
    /// Get total score calculated in percentage.
    /// </summary>
    public static uint TotalScore
    {
        get 
        {
            // The cast truncates the result: 37 of 50 candy gives 74, and 2 of 3 gives 66.666,
            // which becomes 66.
            return (uint)(
                ((float)CandyScore / (float)MaxCandyScore) * 100.0f
                );
        } 
    }

    public static void LevelSetup(uint maxCandyScore, uint highScore)
    {
        LastHighscore = highScore;
            CandyScore = 0;
        MaxCandyScore = maxCandyScore;
        IsNewHighscore = false;
        Playtime = 0;
        GearsCollected = 0;
        NumBigCandyPickup = 0;
        NumHiddenPlacesFound = 0;
        NumDeaths = -1; // first start will have -1 since level is already started runtime
    }

    public static void LevelFinished()
    {
        // The comparison is strict, so matching the old high score exactly is not a new high
        // score.
        IsNewHighscore = TotalScore >  LastHighscore;
    }

}
