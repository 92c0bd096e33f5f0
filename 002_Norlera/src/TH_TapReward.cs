/*
 * On click, opens the reward that the current room links to this object's TH_Reward achievement.
 * While enabled, it forces every TH_InteractiveMaterial on the same object to show.
 */
using UnityEngine;
using Norlera.Controller;

[RequireComponent (typeof (TH_Reward))]
public class TH_TapReward : MonoBehaviour {
	private RewardController m_RewardController;
	private TH_InteractiveMaterial[] m_InteractiveMaterialArr;

	void Awake() {
		// Resolved once in Awake, so the room that is current at load time decides which reward
		// opens.
		m_RewardController = DataController.Instance.GameData.AccountGlobalController.RoomListController.CurrentRoom.Reward(GetComponent<TH_Reward>().LinkedAchievement);
		m_InteractiveMaterialArr = GetComponents<TH_InteractiveMaterial>();
	}

	void Start () {}

	private void OnClick () {
		if (!enabled) return;
		TH_Controller.Instance.ShowReward(m_RewardController);
	}

	void OnEnable () {
		if (m_InteractiveMaterialArr != null) {
			foreach (TH_InteractiveMaterial interactiveMaterial in m_InteractiveMaterialArr) {
				interactiveMaterial.SetForceShowEnabled(true);
			}
		}
	}

	void OnDisable () {
		if (m_InteractiveMaterialArr != null) {
			foreach (TH_InteractiveMaterial interactiveMaterial in m_InteractiveMaterialArr) {
				interactiveMaterial.SetForceShowEnabled(false);
			}
		}
	}
}
