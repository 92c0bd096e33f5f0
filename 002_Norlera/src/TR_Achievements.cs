/*
 * Shows the achievement list for the game tab the player selects. It rebuilds the list and sets
 * the amount label; for example, 3 achieved out of 10 available reads "3/10". The counters start
 * at 0 before the lookup fills them.
 */
using UnityEngine;
using Norlera.Controller;

public class TR_Achievements : MonoBehaviour
{
	private UIAchievementList m_AchievementList;
	private UILabel m_LblAmount;

	private void Awake()
	{
		m_AchievementList = GetComponentInChildren<UIAchievementList>();
		m_AchievementList.gameObject.SetActive(true);
		m_LblAmount = transform.FindChild("GrpAmount").GetComponentInChildren<UILabel>();
		GetComponentInChildren<TR_GameTabs>().GameTabSelectedEvent += TabSelectedHandler;
	}

	// Private functions
	private void TabSelectedHandler(EnchGameId gameId)
	{
		m_AchievementList.Create(gameId);

		AchievementListController achievements = DataController.Instance.GameData.GetAchievements();
		int achieved = 0;
		int available = 0;
		achievements.FetchAchievementCountForGame(gameId, ref achieved, ref available);

		m_LblAmount.text = achieved.ToString() + "/" + available.ToString();
	}
}
