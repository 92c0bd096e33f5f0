/*
 * Tracks the running combo: base score, multiplier, and a combo bar that drains as zones pass.
 * Pickups and lights raise the bar and set a shield that absorbs the next ZonePassed. When the bar
 * drains to 0 or BreakCombo is called, ComboFinished adds base score times multiplier to the
 * session score and resets the combo. Each setter raises its change event.
 */
using System;
using UnityEngine;

public class ED_ScoreManager : MonoBehaviour {
	public int MaxComboBar = 3;

	public int SecretItemBaseScore = 10;
	public int SecretItemUpgradedScore = 20;
	
	/// <summary>
	/// Starting each event with an empty handler keeps Invoke from failing when nobody subscribes.
	/// </summary>
	public event Action<int> ComboBarChangedEvent=(int amount)=>{}; 
	public event Action<int> MultiplierChangedEvent=(int amount)=>{}; 
    public event Action<int> BaseScoreChangedEvent=(int amount)=>{}; 
    public event Action<int> ScoreChangedEvent=(int amount)=>{}; 
	
	int m_ComboBar=0;
	int m_BaseScore=0;
	int m_Multiplier=0;
	int m_ComboStep=1;
	int m_ComboCount=0;
	bool m_ScoreShield=false;
	bool m_SlidingOnBar = false;
		
	public int BaseScore{
		get{
			return m_BaseScore;
		}
	}
	
	public int ComboBar{
		get{
			return m_ComboBar;
		}
	}
	
	public int Multiplier{
		get{
			return m_Multiplier;
		}
	}
	
	void Awake(){
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
	}

	void Reset () {
		// The bar is cleared before the base score, so ComboBarChangedEvent listeners still see
		// the finished combo's score and multiplier.
		SetComboBar(0);
		SetBaseScore(0);	
		SetMultiplier(1);
		m_ComboStep = 1;
		// With step 1 and count -2, LightOn raises the multiplier on the third light and then
		// after every step's worth of further lights: x2 at 3, x3 at 5, x4 at 8.
		m_ComboCount = -2;
		m_ScoreShield = false;
		m_SlidingOnBar = false;
	}
		
	public void ComboFinished () {
        ED_SessionDataLevel.MaxCombo = Mathf.Max(ED_SessionDataLevel.MaxCombo,m_Multiplier);
        var controller = DataController.Instance.GameData.EdisonController;
        controller.CheckRealtimeAchievement(Norlera.Controller.AchievementId.ED_ComboLedA);
        controller.CheckRealtimeAchievement(Norlera.Controller.AchievementId.ED_ComboLedB);
        // For example, base 5 at x3 adds 15.
        int combo = m_BaseScore * m_Multiplier;
        ED_SessionDataLevel.Score += combo;
        ScoreChangedEvent.Invoke(ED_SessionDataLevel.Score);
		Reset();
	}
	
	void SetComboBar (int amount) {
		amount = Mathf.Clamp(amount,0,MaxComboBar);
		m_ComboBar = amount;
		ComboBarChangedEvent.Invoke(m_ComboBar);
	}
	
	void SetBaseScore (int amount) {
		m_BaseScore = amount;
		BaseScoreChangedEvent.Invoke(m_BaseScore);
	}
	
	void SetMultiplier (int amount) {
		m_Multiplier = amount;
		MultiplierChangedEvent.Invoke(m_Multiplier);
	}
	
	public void StartSlideBar () {
		m_SlidingOnBar = true;
	}

	public void SlideBarOn() {
		SetMultiplier(m_Multiplier + 1);
		SetBaseScore(m_BaseScore + 1);
		SetComboBar (MaxComboBar);
	}
	
	public void StopSlideBar () {
		m_SlidingOnBar = false;
		// The shield keeps the first zone passed after the slide from draining the bar.
		m_ScoreShield = true;
	}
	
	public void FillCombo () {
		SetComboBar(MaxComboBar);
	}
	
	public void AddMultiplier () {
		if (m_BaseScore != 0) {
			SetMultiplier(m_Multiplier + 1);
		}
	}
	
	public void LightOn () {
		m_ScoreShield = true;
		m_ComboCount++;
		SetBaseScore(m_BaseScore + 1);
		SetComboBar(m_ComboBar + 1);
		
		if (m_ComboCount >= m_ComboStep) {
			m_ComboCount = 0;
			m_ComboStep++;
			SetMultiplier(m_Multiplier + 1);		
		}
	}
	
	public void SecretItemPickup () {
		m_ScoreShield = true;       
		SetComboBar(m_ComboBar + 1);
		SetBaseScore(m_BaseScore + (ED_Controller.Instance.UpgradeSecretObjectBonus ? SecretItemUpgradedScore: SecretItemBaseScore));
	}
	
	public void ZonePassed () {
		if (m_ScoreShield) {
			m_ScoreShield = false;
		} else if (!m_SlidingOnBar && m_ComboBar > 0) {
			// The bar is decremented directly because reaching 0 goes through ComboFinished, whose
			// reset raises the bar event once.
			m_ComboBar--;
			if (m_ComboBar == 0) {
				ComboFinished();
			} else {
				SetComboBar(m_ComboBar);
			}
		}
	}
	
	public void BreakCombo() {
		if (m_ComboBar > 0) {
			ComboFinished();
		}
	}
	
	void ResetLevelHandler () {
		Reset();
        ED_SessionDataLevel.Score = 0;
        ScoreChangedEvent.Invoke(ED_SessionDataLevel.Score);
	}
}
