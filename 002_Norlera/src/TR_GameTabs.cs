/*
 * Runs the game tab strip. Awake builds a map from each child tab's game id to its first child's
 * sprite, and dims every tab. Pressing a tab scales its parent to 0.67, and releasing it makes
 * that tab active. Becoming active fades the previous tab back to 0.5 alpha and re-enables its
 * collider, while the new tab goes to 0.7 scale and full alpha and loses its collider.
 * GameTabSelectedEvent is raised for the new tab. Start selects ST.
 */
using UnityEngine;
using System.Collections.Generic;
using Norlera.Controller;

public class TR_GameTabs : MonoBehaviour
{
	public event System.Action<EnchGameId> GameTabSelectedEvent = (EnchGameId gameId) => {};

	public const float TabDisabledAlpha = 0.5f;
	public const float TabBaseScale = 0.7f;
	public const float TabGrowScale = 0.67f;
	private Dictionary<EnchGameId, UISprite> m_Tabs;
	private EnchGameId m_ActiveTab;

	private void Awake()
	{
		m_Tabs = new Dictionary<EnchGameId, UISprite>();
		foreach (Transform tab in transform)
		{
			Transform child = tab.GetChild(0);
			// The game id is the last two characters of the tab's name, so a tab named "TabST"
			// gives ST. A suffix that isn't an enum name makes Enum.Parse throw, and a repeated
			// suffix makes Add throw.
			EnchGameId gameId = (EnchGameId)System.Enum.Parse(typeof(EnchGameId), tab.name.Substring(tab.name.Length - 2));
			m_Tabs.Add(gameId, child.GetComponent<UISprite>());
			// gameId is declared inside the loop, so each press handler captures its own tab's id.
			child.GetComponent<UIButtonEvent>().OnPressEvent += (bool isPressed) => {
				if (isPressed)
				{
					TabPressed(gameId);
				}
				else
				{
					TabReleased(gameId);
				}
			};
			m_Tabs[gameId].alpha = TabDisabledAlpha;
		}
	}

	private void Start()
	{
		TabReleased(EnchGameId.ST);
	}

	private void OnEnable()
	{
		// Re-enabling re-raises the event for the active tab. Clearing m_ActiveTab first skips the
		// fade-out branch, so that tab isn't dimmed before it is shown again.
		if (m_ActiveTab != EnchGameId.NONE)
		{
			EnchGameId active = m_ActiveTab;
			m_ActiveTab = EnchGameId.NONE;
			TabReleased(active);
		}
	}

	// Private functions
	private void TabPressed(EnchGameId gameId)
	{
		GoKitTweenExtensions.scaleTo(m_Tabs[gameId].transform.parent, 0.1f, TabGrowScale);
	}

	private void TabReleased(EnchGameId gameId)
	{
		// Hide last tab
		if (m_ActiveTab != EnchGameId.NONE)
		{
			Go.to(m_Tabs[m_ActiveTab], 0.15f, new GoTweenConfig().floatProp("alpha", TabDisabledAlpha));
			m_Tabs[m_ActiveTab].collider.enabled = true;
		}

		// Show new tab
		m_ActiveTab = gameId;
		GoKitTweenExtensions.scaleTo(m_Tabs[m_ActiveTab].transform.parent, 0.1f, TabBaseScale);
		Go.to(m_Tabs[m_ActiveTab], 0.15f, new GoTweenConfig().floatProp("alpha", 1f));
		// Disabling the active tab's collider stops it from being pressed again until another tab
		// takes over.
		m_Tabs[m_ActiveTab].collider.enabled = false;

		// Tell the rest to update
		GameTabSelectedEvent(m_ActiveTab);
	}
}
