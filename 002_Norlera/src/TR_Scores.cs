/*
 * Shows scores for the game picked in the child TR_GameTabs, one world at a time, starting again
 * at world 1 whenever a tab is picked. The next and previous buttons step the world index. The
 * step is kept only if GameData.IsWorldValid accepts it, and is undone otherwise. When kept, the
 * score list and world label are rebuilt.
 */
using UnityEngine;

using Norlera.Controller;

public class TR_Scores : MonoBehaviour {
	public UIButtonEvent BtnPrevWorld;
	public UIButtonEvent BtnNextWorld;
	public UILabel       LblWorld;
	
	private UIScoreList m_ScoreList;
	private int         m_WorldIndex;
	/// <summary>
	/// Until a tab fires, this holds the enum's zero value.
	/// </summary>
	private EnchGameId  m_CurrGameId;

	private void Awake() {
		m_ScoreList = GetComponentInChildren<UIScoreList>();
		m_ScoreList.gameObject.SetActive(true);

		m_WorldIndex = 1;

		GetComponentInChildren<TR_GameTabs>().GameTabSelectedEvent += TabSelectedHandler;
		
		BtnNextWorld.OnClickEvent += NextWorldHandler;
		BtnPrevWorld.OnClickEvent += PrevWorldHandler;
	}

	private void TabSelectedHandler(EnchGameId gameId) {
		m_CurrGameId = gameId;
		m_WorldIndex = 1;
		WorldUpdateHandler();
	}

	private void NextWorldHandler() {
		m_WorldIndex++;
		if (DataController.Instance.GameData.IsWorldValid(m_CurrGameId, m_WorldIndex)) {
			WorldUpdateHandler();
		}
		else {
			m_WorldIndex--;	
		}
	}

	private void PrevWorldHandler() {
		m_WorldIndex--;
		if (DataController.Instance.GameData.IsWorldValid(m_CurrGameId, m_WorldIndex)) {
			WorldUpdateHandler();
		}
		else {
			m_WorldIndex++;	
		}
	}

	private void WorldUpdateHandler() {
		m_ScoreList.Create(m_CurrGameId, m_WorldIndex);
		// The label key is the game id's name plus "_World", followed by the world number.
		LblWorld.text = Localization.Localize(m_CurrGameId + "_World") + " " + m_WorldIndex;
	}
}
