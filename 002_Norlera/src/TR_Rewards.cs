/*
 * Rebuilds the child reward list for whichever room the child TR_RoomTabs selects. Awake activates
 * the list.
 */
using UnityEngine;

using Norlera.Controller;

public class TR_Rewards : MonoBehaviour {
	private UIRewardList m_RewardList;

	private void Awake() {
		m_RewardList = GetComponentInChildren<UIRewardList>();
		m_RewardList.gameObject.SetActive(true);

		GetComponentInChildren<TR_RoomTabs>().RoomTabSelectedEvent += TabSelectedHandler;
	}

	private void TabSelectedHandler(RoomId roomId) {
		m_RewardList.Create(roomId);
	}
}
