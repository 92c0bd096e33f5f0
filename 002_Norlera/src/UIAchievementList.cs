using System.Collections.Generic;
using UnityEngine;
using Norlera.Controller;

/// <summary>
/// Builds the achievement rows of one game from the template child "AchievementEntry".
/// </summary>
public class UIAchievementList : MonoBehaviour
{
	// CONSTANTS ================
	public int OffsetY = -105;


	// MEMBERS AUTOMATIC ==========
	GameObject m_Original;
	UIDraggablePanel m_DragPanel;


	// UNITY ==================
	void Awake()
	{
		m_Original = transform.FindChild("AchievementEntry").gameObject;
		m_DragPanel = transform.parent != null ? transform.parent.GetComponent<UIDraggablePanel>() : null;
	}

	void Start()
	{
		// A game menu's list shows the selected game, as UIScoreList does; the trophy room (NONE) picks by tab.
		if (GameDataController.SelectedGame != EnchGameId.NONE && GameDataController.SelectedGame != EnchGameId.GL)
		{
			Create(GameDataController.SelectedGame);
		}
	}


	// PUBLIC ==================
	public void Create(EnchGameId gameId)
	{
		// Rows start at the template's y and step by OffsetY: 0, -105, -210 and so on.
		int startY = (int)m_Original.transform.localPosition.y;
		List<AchievementController> achievements = DataController.Instance.GameData.GetAchievements().AchievementsForGame(gameId);

		m_Original.SetActive(true);
		foreach (Transform child in transform)
		{
			if (child.gameObject != m_Original)
			{
				Destroy(child.gameObject);
			}
		}

		foreach (AchievementController achieve in achievements)
		{
			GameObject itemGameObject = (GameObject)Instantiate(m_Original);
			itemGameObject.transform.parent = transform;
			itemGameObject.transform.localScale = Vector3.one;
			itemGameObject.transform.localPosition = new Vector3(0, startY, 0);
			itemGameObject.GetComponent<UIAchievement>().Create(achieve);

			startY += OffsetY;
		}

		m_Original.SetActive(false);
		if (m_DragPanel != null)
		{
			m_DragPanel.ResetPosition();
		}
	}
}
