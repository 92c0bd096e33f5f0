/*
 * Holds one level's scoring rules and the run statistics shared through static fields. LevelSetup
 * stores the level's duration and the previous highscore and resets every counter, so it must run
 * before play starts. The Register methods keep running maxima and ask the chef controller to
 * check achievements. LevelFinished then compares the final score with the stored highscore.
 */
using System;
using Norlera.Controller;
public static class CH_SessionDataLevel{
	
	public const int   FlySquashScore          = 1;
	public const int   RottenSquashScore       = 2;
	public const int   CutterInClosetScore     = 1;
	public const int   RicochetScore           = 2;
	public const int   NumFliesForRotten       = 2;
	public const int   IngredientBaseScore     = 5;
	public const int   IngredientGoldBonus     = 5;
	public const int   DishCompleteScore       = 5;
	/// <summary>
	/// The TimeLostOn constants are negative, unlike the score constants above.
	/// </summary>
	public const int   TimeLostOnRottenInDish       = -2;
	public const int   TimeLostOnRottenInFridge     = -2;
	public const int   TimeLostOnOutOfScreen = -1;
	public const int   TimeLostOnWrongInDish = -2;
	public const int   TimeLostOnFlyInEmptyDish = -3;
	public const float GoldFingerChance        = 0.05f;
	
	public static float Duration;
	public static float TimeLeft;
	public static float Playtime {get;set;}
	public static int   LastHighscore;
	public static int   TotalScore;
	public static int   GearsCollected;
	public static int   DishesCompleted;
	public static bool  IsNewHighscore;
	public static int   FliesKilled;
	public static int   RottenSquashed;
	public static int   MaxBounces;
	public static bool  ComboAliveFromStart;
	public static int   BonusUsed;
	public static int   MaxFliesAlive;
	public static int	NumComboGold;
	public static int	NumRicochets;
	
	public static void LevelSetup ( float totalTime , int highScore ){
		Duration = totalTime;
		TimeLeft = totalTime;
		LastHighscore = highScore;
		TotalScore = 0;
		GearsCollected = 0;
		DishesCompleted = 0;
		IsNewHighscore = false;

		FliesKilled = 0;
		RottenSquashed = 0;
		Playtime = 0f;
		MaxBounces = 0;
		ComboAliveFromStart = true;
		BonusUsed = 0;
		MaxFliesAlive = 0;
		NumComboGold = 0;
		NumRicochets = 0;
	}
	
	public static void RegisterBounceCount ( int bounceCount ) {
		// Keeps the largest bounce count since LevelSetup; for example, calls with 3 and then 2
		// leave MaxBounces at 3. The achievement check runs on every call.
		MaxBounces = Math.Max( bounceCount , MaxBounces );
		DataController.Instance.GameData.ChefController.CheckRealtimeAchievement(AchievementId.CH_Bouncer);
	}
	
	public static void RegisterFliesAlive ( int flyCount ) {
		MaxFliesAlive = Math.Max( flyCount , MaxFliesAlive );	
		// The maximum is updated for any count, but the FlyKeeper check runs only when at least
		// two flies are alive.
		if ( flyCount > 1 ) {
			DataController.Instance.GameData.ChefController.CheckRealtimeAchievement(AchievementId.CH_FlyKeeper);
		}
	}
	
	public static void LevelFinished (){
		// The comparison is strict, so a score equal to the old highscore is not a new one.
		IsNewHighscore = TotalScore > LastHighscore;
	}
}
