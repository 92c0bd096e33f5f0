/*
 * Runs Grammy's mission dialogue when enabled. It chains info messages according to mission
 * progress, activates a mission partway through and reveals a button, then hides the button and
 * ends the conversation. The button plays a Grammy sound chosen from the kitchen room's active
 * mission. Other progress values show nothing.
 */
using Norlera.Controller;
using UnityEngine;

public class TH_MissionGrammy : MonoBehaviour {
	
	private GameDataController m_Data;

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
			TH_GameInfo.Instance.Display("TH_MissionGrammyFirst1", TH_GameInfo.ButtonType.Next, () => {
				// The first mission is activated by the fixed index 11 rather than taking the next
				// one in order.
				ShowClue(m_Data.AccountGlobalController.RoomListController.CurrentRoom.ActivateMission(11));
				TH_GameInfo.Instance.Display("TH_MissionGrammy", TH_GameInfo.ButtonType.Next,() => {
					TH_GameInfo.Instance.Display("TH_MissionGrammyFirst2", TH_GameInfo.ButtonType.Next, () => {
						TH_GameInfo.Instance.Display("TH_MissionGrammyFirst3", TH_GameInfo.ButtonType.Close, () => {
							Close();
						});
					});
				});
			});
			break;
		case MissionProgress.NewMission:
			TH_GameInfo.Instance.Display("TH_MissionGrammyIntro", TH_GameInfo.ButtonType.Next, () => {
				ShowClue(m_Data.AccountGlobalController.RoomListController.CurrentRoom.ActivateNextMission());
				TH_GameInfo.Instance.Display("TH_MissionGrammy", TH_GameInfo.ButtonType.Close, () => {
					Close();
				});
			});
			break;
		}
	}

	private void ShowClue(MissionController mission) {
		// Here the clue is the sound button rather than a photo, and it stays visible until Close.
		m_Btn.SetActive(true);
		TH_Controller.Instance.UpdateInventory(true);
		TH_Controller.Instance.ActivatePuzzlePiece(m_Data.AccountGlobalController.RoomListController.CurrentRoom.Id, mission.Index);
	}
	
	private void Close() {
		m_Btn.SetActive(false);

		TH_Controller.Instance.StopConversation();
		TH_Controller.Instance.UpdateSidecharAnimation();
	}

	private void BtnClickHandler() {
		// The sound index always comes from the kitchen room's active mission, whichever room is
		// current.
		TH_AudioManager.Instance.PlayGrammySound(m_Data.AccountGlobalController.RoomListController.Room(RoomId.Kitchen).ActiveMission.Index);
	}
}
