/*
 * Static state for the level being played: meters, counters, timers and scores. StartLevel resets
 * all of it. During play, callers report elapsed time through AddTime, height through SetHeight
 * and gate crossings through the ShockGate pair. LevelFinished then turns the remaining energy and
 * the pickups into the final score. Time spent in broken-engine state and new shortest shock-gate
 * intervals trigger realtime achievement checks.
 */
using UnityEngine;
using Norlera.Controller;

/// <summary>
/// Holds the data of the level currently being played
/// </summary>
public static class BE_SessionDataLevel
{
	public const float MaxBoost = 100;
	public const float MaxEnergy = 100;
	
	/// <summary>
	/// Divides raw height and distance into displayed units; for example, a height of 40 reads as
	/// HeightRemaining 5.
	/// </summary>
	private const float HeightModifier = 8;
	
	private static float m_EnergyMeter;
	public static float BoostMeter;
	
	private static float m_Height;
	private static float m_PrevHeight;
	private static float m_DistanceTravelled;
	
	public static ushort PickupScore;
	public static ushort LifeScore;
	public static ushort TotalScore;
	public static int LastHighscore;
	public static bool IsNewHighscore;
	
	public static int GearsCollected;
	
	public static uint NumApples;
	public static uint NumOranges;
	public static uint NumCherries;
	public static ushort NumBalloonPops;
	public static ushort NumBeeHits;
	public static ushort NumTireCuts;
	public static ushort NumBolsterHits;
	public static float EnergyLost;
	public static float EnergyWon;
	public static uint NumCombo3;
	public static uint NumCombo4;
	public static ushort NumSpiderwebsDestroyed;
	
	/// <summary>
	/// With these starting values, the first ShockGateEnter gives an interval of Playtime + 99.
	/// That is never below 99, so the first gate cannot set a record.
	/// </summary>
	private static float m_LastShockGateTime = -99;
	public static float SmallestShockGateInterval = 99;
	
	public static float EnergyMeter
	{
		get { return m_EnergyMeter; }
		set
		{
			// Clamping comes before the difference, so overshoot is not counted. For example,
			// going from 90 to 120 stores 100 and adds only 10 to EnergyWon.
			value = Mathf.Clamp(value, 0, MaxEnergy);
			
			float diff = value - m_EnergyMeter;
			// A drop adds its size to EnergyLost, so both totals only grow.
			if (diff < 0)
				EnergyLost -= diff;
			else
				EnergyWon += diff;
			
			m_EnergyMeter = value;
		}
	}
	
	public static int HeightRemaining
	{
		// The int cast truncates, so 47 / 8 = 5.875 reads as 5.
		get { return (int)(m_Height / HeightModifier); }
	}
	
	public static float DistanceTravelled
	{
		get { return m_DistanceTravelled / HeightModifier; }
	}
	
	public static void AddTime(float dt, BE_Twiggy.TwiggyState state)
	{
		// Time does not advance while dead, asleep or landing, so none of the timers below grow in
		// those states.
		if (state == BE_Twiggy.TwiggyState.Dead
			|| state == BE_Twiggy.TwiggyState.Sleep
			|| state == BE_Twiggy.TwiggyState.Landing)
			return;
		
		Playtime += dt;
		
		if (state == BE_Twiggy.TwiggyState.Boosting)
			TimeBoosting += dt;
		
		if (state == BE_Twiggy.TwiggyState.BrokenEngine)
		{
			TimeBrokenEngine += dt;
			// Runs on every frame spent in broken-engine state.
			DataController.Instance.GameData.BrokenEngineController.CheckRealtimeAchievement(AchievementId.BE_FreeFall);
		}
		
		if (state == BE_Twiggy.TwiggyState.SpiderWeb)
			TimeSpiderweb += dt;
		
		if (state == BE_Twiggy.TwiggyState.ShockGate)
			TimeShockGate += dt;
	}
	
	public static float Playtime { get; private set; }
	public static float TimeBoosting { get; private set; }
	public static float TimeBrokenEngine { get; private set; }
	public static float TimeSpiderweb { get; private set; }
	public static float TimeShockGate { get; private set; }
	
	public static void ShockGateEnter()
	{
		// Measures the time from the last gate exit to this entry. A new minimum is stored and
		// then checked for the achievement.
		float interval = Playtime - m_LastShockGateTime;
		if (interval < SmallestShockGateInterval)
		{
			SmallestShockGateInterval = interval;
			DataController.Instance.GameData.BrokenEngineController.CheckRealtimeAchievement(AchievementId.BE_Electric);
		}
	}
	
	public static void ShockGateExit()
	{
		m_LastShockGateTime = Playtime;
	}
	
	public static void SetHeight(float height)
	{
		m_Height = height;
		// Adds the absolute change, so rising and falling both count toward distance travelled.
		m_DistanceTravelled += Mathf.Abs(m_Height - m_PrevHeight);
		m_PrevHeight = m_Height;
	}
	
	/// <summary>
	/// Writes the energy field directly, so the reset to MaxEnergy is not added to EnergyWon.
	/// LifeScore, TotalScore and IsNewHighscore are not reset here; LevelFinished sets them.
	/// </summary>
	public static void StartLevel(float height, int lastHighscore)
	{
		m_Height = height;
		m_PrevHeight = height;
		m_DistanceTravelled = 0;
		LastHighscore = lastHighscore;
		
		m_EnergyMeter = MaxEnergy;
		BoostMeter = MaxBoost;
		PickupScore = 0;
		GearsCollected = 0;
		
		Playtime = 0;
		TimeBoosting = 0;
		TimeBrokenEngine = 0;
		TimeSpiderweb = 0;
		TimeShockGate = 0;
		
		NumApples = 0;
		NumOranges = 0;
		NumCherries = 0;
		NumBalloonPops = 0;
		NumBeeHits = 0;
		NumTireCuts = 0;
		NumBolsterHits = 0;
		EnergyLost = 0;
		EnergyWon = 0;
		NumCombo3 = 0;
		NumCombo4 = 0;
		NumSpiderwebsDestroyed = 0;
		
		m_LastShockGateTime = -99;
		SmallestShockGateInterval = 99;
	}
	
	public static void LevelFinished()
	{
		// Floors the energy and adds one, so 45.7 energy gives 46 and empty energy still gives 1.
		LifeScore = (ushort)(Mathf.FloorToInt(EnergyMeter) + 1);
		TotalScore = (ushort)(PickupScore + LifeScore);
		// The comparison is strict, so equalling the previous highscore does not count as a new
		// one.
		IsNewHighscore = TotalScore > LastHighscore;
	}
}
