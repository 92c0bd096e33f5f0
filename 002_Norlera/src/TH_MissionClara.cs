/*
 * Runs Clara's mission dialogue each time this object is enabled. Depending on the current room's
 * mission progress, it chains info messages, activates a mission partway through and shows that
 * mission's clue photo, then closes the conversation. Any other progress value shows nothing.
 */
using Norlera.Controller;
using UnityEngine;

public class TH_MissionClara : MonoBehaviour {
	
	public Material ClueMat;

	private GameDataController m_Data;
	private GameObject m_GoClue;
	
	void Awake () {
		m_Data = DataController.Instance.GameData;

		m_GoClue = transform.FindChild("GrpClue").FindChild("ST_ClaraCluesPhoto").gameObject;
		m_GoClue.SetActive(false);
	}

	void OnEnable() {
		switch(m_Data.AccountGlobalController.RoomListController.CurrentRoom.GetMissionProgress()) {
		case MissionProgress.FirstMission:
			TH_GameInfo.Instance.Display("TH_MissionClaraFirst1", TH_GameInfo.ButtonType.Next, () => {
				// On the first mission, the mission is activated by the fixed index 0 rather than
				// taking the next one in order.
				ShowClue(m_Data.AccountGlobalController.RoomListController.CurrentRoom.ActivateMission(0));
				TH_GameInfo.Instance.Display("TH_MissionClara", TH_GameInfo.ButtonType.Next,() => {
					TH_GameInfo.Instance.Display("TH_MissionClaraFirst2", TH_GameInfo.ButtonType.Next, () => {
						TH_GameInfo.Instance.Display("TH_MissionClaraFirst3", TH_GameInfo.ButtonType.Close, () => {
							Close();
						});
					});
				});
			});
			break;
		case MissionProgress.NewMission:
			TH_GameInfo.Instance.Display("TH_MissionClaraIntro", TH_GameInfo.ButtonType.Next, () => {
				ShowClue(m_Data.AccountGlobalController.RoomListController.CurrentRoom.ActivateNextMission());
				TH_GameInfo.Instance.Display("TH_MissionClara", TH_GameInfo.ButtonType.Close, () => {
					Close();
				});
			});
			break;
		}
	}

	private void ShowClue(MissionController mission) {
		m_GoClue.SetActive(true);
		// The clue photo reuses ClueMat, loading the texture named by the mission into it.
		ManageTextures.Instance.LoadTexture(ClueMat, mission.StrTexName);
		TH_Controller.Instance.UpdateInventory(true);
		TH_Controller.Instance.ActivatePuzzlePiece(m_Data.AccountGlobalController.RoomListController.CurrentRoom.Id, mission.Index);
	}

	/// <summary>
	/// Ends the conversation and refreshes the side character's animation after the last message.
	/// </summary>
	private void Close() {
		m_GoClue.SetActive(false);
		TH_Controller.Instance.StopConversation();
		TH_Controller.Instance.UpdateSidecharAnimation();
	}
}
