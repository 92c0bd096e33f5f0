/*
 * Runs Ding's mission dialogue when enabled. For a first or new mission it chains three messages
 * and shows a button during the second one that plays the ding sound. It then activates a mission,
 * refreshes the inventory and side character, and ends the conversation. Other progress values
 * show nothing.
 */
using Norlera.Controller;
using UnityEngine;

public class TH_MissionDing : MonoBehaviour {

	private GameDataController m_Data;
	private System.Action m_ButtonHandler;
	private GameObject m_Btn;
	
	void Awake () {
		m_Data = DataController.Instance.GameData;

		m_Btn = transform.FindChild("GrpBtn").gameObject;
		m_Btn.transform.FindChild("Btn").GetComponent<UIButtonEvent>().OnClickEvent += BtnClickHandler;

		m_Btn.SetActive(false);
	}

	void OnEnable() {
		switch(m_Data.AccountGlobalController.RoomListController.CurrentRoom.GetMissionProgress()) {
		case MissionProgress.FirstMission:
			TH_GameInfo.Instance.Display("TH_MissionDing1", TH_GameInfo.ButtonType.Next, () => {
				m_Btn.SetActive(true);
				TH_GameInfo.Instance.Display("TH_MissionDing2", TH_GameInfo.ButtonType.Next, () => {
					m_Btn.SetActive(false);
					TH_GameInfo.Instance.Display("TH_MissionDingIntro1", TH_GameInfo.ButtonType.Close, () => {
						// The first mission activates index 0; the new-mission path passes no
						// index, so the default of -1 selects the next mission.
						ActivateMissionAndClose(0);
					});
				});
			});
			break;
		case MissionProgress.NewMission:
			TH_GameInfo.Instance.Display("TH_MissionDing1", TH_GameInfo.ButtonType.Next, () => {
				m_Btn.SetActive(true);
				TH_GameInfo.Instance.Display("TH_MissionDing2", TH_GameInfo.ButtonType.Next, () => {
					m_Btn.SetActive(false);
					TH_GameInfo.Instance.Display("TH_MissionDing3", TH_GameInfo.ButtonType.Close, () => {
						ActivateMissionAndClose();
					});
				});
			});
			break;
		}
	}

	/// <summary>
	/// A negative index means the next mission in order; any other value activates that exact
	/// index.
	/// </summary>
	private void ActivateMissionAndClose(int index = -1) {
		MissionController mission;
		if(index < 0) {
			mission = m_Data.AccountGlobalController.RoomListController.CurrentRoom.ActivateNextMission();
		}
		else {
			mission = m_Data.AccountGlobalController.RoomListController.CurrentRoom.ActivateMission(index);
		}
		// Unlike the other mission scripts, this one marks the puzzle piece through the
		// Ding-specific call, which takes only the mission index.
		TH_Controller.Instance.ActivatePuzzlePieceDing(mission.Index);
		TH_Controller.Instance.UpdateInventory(true);
		TH_Controller.Instance.UpdateSidecharAnimation();
		Close();
	}

	private void BtnClickHandler() {
		TH_AudioManager.Instance.PlayDingSound();
	}

	private void Close() {
		TH_Controller.Instance.StopConversation();
	}
}
