/*
 * Builds one tab per child, keyed by the RoomId parsed from the child's name after its "Btn_"
 * prefix, and highlights a single active tab. Pressing a tab scales it. Releasing it dims the old
 * active tab, then brightens and rescales the new one and turns its collider off. Finally it
 * raises RoomTabSelectedEvent.
 */
using UnityEngine;
using System.Collections.Generic;

using Norlera.Controller;

public class TR_RoomTabs : MonoBehaviour {
	public const float TabDisabledAlpha = 0.5f;
	public const float TabBaseScale     = 0.55f;
	public const float TabGrowScale     = 0.52f;

	public event System.Action<RoomId> RoomTabSelectedEvent = (RoomId roomId) => {};

	private Dictionary<RoomId, UISprite> m_Tabs;
	/// <summary>
	/// Starts as default(RoomId), the enum's zero value, so that room is selected first.
	/// </summary>
	private RoomId                       m_ActiveTab;
	/// <summary>
	/// While true, the next release skips dimming the old tab. OnEnable sets it again each time.
	/// </summary>
	private bool                         m_IsFirstMove;

	private void Awake() {
		m_Tabs = new Dictionary<RoomId, UISprite>();

		foreach (Transform child in transform) {
			Transform   tabTrans = child.GetChild(0);
			// If a child's name after the prefix matches no RoomId, Enum.Parse throws. Two
			// children with the same room make Add throw.
			RoomId      roomId   = (RoomId)System.Enum.Parse(typeof(RoomId), child.name.Substring("Btn_".Length));
			m_Tabs.Add(roomId, tabTrans.GetComponent<UISprite>());
			// roomId is declared inside the loop body, so each handler captures the room of its
			// own tab.
			tabTrans.GetComponent<UIButtonEvent>().OnPressEvent += (bool isPressed) => {
				if (isPressed) {
					TabPressed(roomId);
				}
				else {
					TabReleased(roomId);
				}
			};
			m_Tabs[roomId].alpha = TabDisabledAlpha;
		}
	}

	/// <summary>
	/// OnEnable has already run by now and selected the tab. On first activation, this call dims
	/// and re-highlights that same tab and raises the event a second time.
	/// </summary>
	private void Start() {
		// A small hack to cause the sprite to appear without forcing users to tap on it
		TabReleased(m_ActiveTab);
	}

	private void OnEnable() {
		m_IsFirstMove = true;
		TabReleased(m_ActiveTab);
	}

	private void TabPressed(RoomId roomId) {
		m_Tabs[roomId].transform.parent.scaleTo(0.1f, TabGrowScale);
	}

	private void TabReleased(RoomId roomId) {
		if (!m_IsFirstMove) {
			// Disable highlight of active tab...
			Go.to(m_Tabs[m_ActiveTab], 0.15f, new GoTweenConfig().floatProp("alpha", TabDisabledAlpha));
			m_Tabs[m_ActiveTab].collider.enabled = true;
		}
		else {
			m_IsFirstMove = false;
		}

		// ... And highlight new tab
		m_ActiveTab = roomId;
		m_Tabs[m_ActiveTab].transform.parent.scaleTo(0.1f, TabBaseScale);
		Go.to(m_Tabs[m_ActiveTab], 0.15f, new GoTweenConfig().floatProp("alpha", 1));
		// The active tab's collider is off, so only the other tabs take presses. It is turned back
		// on when another tab becomes active.
		m_Tabs[m_ActiveTab].collider.enabled = false;

		// Game logic
		RoomTabSelectedEvent(m_ActiveTab);
	}
}
