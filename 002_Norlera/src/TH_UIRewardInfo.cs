/*
 * Fills the reward detail panel. Awake finds the name localizer, background adjuster, game-name
 * label and lock through fixed child paths. Setup looks up the linked achievement and shows the
 * reward name only when that achievement is unlocked; otherwise it shows "??????" and the lock.
 * Setup ends by resetting the panel's tweens.
 */
using UnityEngine;
using System.Collections.Generic;
using Norlera.Controller;

public class TH_UIRewardInfo : MonoBehaviour 
{
	public List<UITweener> TweenList;
	private UILocalize m_LclName;
	private UILocalize m_LclGameName;
	private UIAchievement m_UIAchievement;
	private UIAdjustToWidget m_BgAdjust;
	private GameObject m_Lock;

	// Init
	private void Awake()
	{
		m_UIAchievement = GetComponentInChildren<UIAchievement>();
		m_LclName = transform.FindChild("AnchRewardName").FindChild("TwnRewardName").FindChild("LblParent").GetComponentInChildren<UILocalize>();
		m_BgAdjust = transform.FindChild("AnchRewardName").FindChild("TwnRewardName").GetComponentInChildren<UIAdjustToWidget>();

		m_LclGameName = transform.FindChild("TwnAch").FindChild("LblGame").GetComponent<UILocalize>();
		m_Lock = transform.FindChild("TwnAch").FindChild("LockParent").gameObject;
	}

	// Public functions
	public void Setup(RewardController reward)
	{
		AchievementController achievement = DataController.Instance.GameData.GetAchievements().Achievement(reward.LinkedAchievement);

		bool unlocked = achievement.AchievementUnlocked();

		m_UIAchievement.Create(achievement);
		m_LclName.key = unlocked ? reward.LclId : "??????";
		m_Lock.SetActive(!unlocked);

		m_LclName.Localize();

		// Runs after Localize, so the background is fitted to the new text.
		m_BgAdjust.UpdateScale();
		
		// Despite its name, this is true only for a locked achievement of CH, ED, BE or ST. For
		// example, a locked ED achievement shows the key "ED_Name".
		bool unlockedToDisplayGameName = (achievement.GameId == EnchGameId.CH ||
		                                achievement.GameId == EnchGameId.ED ||
		                                achievement.GameId == EnchGameId.BE ||
		                                achievement.GameId == EnchGameId.ST) && !unlocked;

		if (unlockedToDisplayGameName)
		{
			m_LclGameName.key = achievement.GameId.ToString() + "_Name";
			m_LclGameName.Localize();
		}
		m_LclGameName.gameObject.SetActive(unlockedToDisplayGameName);

		Reset();
	}

	public void Show()
	{
		foreach(UITweener tween in TweenList)
		{
			tween.Play();
		}
	}

	public void Reset()
	{
		foreach(UITweener tween in TweenList)
		{
			tween.ResetVisual(false);
		}
	}
}
