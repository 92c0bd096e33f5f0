/*
 * Runs Twiggo's mission dialogue each time this object is enabled. According to the current room's
 * mission progress, it chains info messages, activates a mission partway through and shows the
 * riddle clue with that mission's texture. It then hides the clue and ends the conversation. Other
 * progress values show nothing.
 */
using Norlera.Controller;
using UnityEngine;

public class TH_MissionTwiggo : MonoBehaviour {

	public Material ClueMat;

	private GameDataController m_Data;
	private GameObject m_GoClue;
	
	void Awake () {
		m_Data = DataController.Instance.GameData;

		m_GoClue = transform.FindChild("GrpClue").FindChild("ST_TwiggooCluesRiddles").gameObject;
		m_GoClue.SetActive(false);
	}
	
	void OnEnable() {
		switch(m_Data.AccountGlobalController.RoomListController.CurrentRoom.GetMissionProgress()) {
		case MissionProgress.FirstMission:
			TH_GameInfo.Instance.Display("TH_MissionTwiggoFirst1", TH_GameInfo.ButtonType.Next, () => {
				// The first mission is activated by the fixed index 1; the new-mission path takes
				// the next mission in order.
				ShowClue(m_Data.AccountGlobalController.RoomListController.CurrentRoom.ActivateMission(1));
				TH_GameInfo.Instance.Display("TH_MissionTwiggo", TH_GameInfo.ButtonType.Next,() => {
					TH_GameInfo.Instance.Display("TH_MissionTwiggoFirst2", TH_GameInfo.ButtonType.Next, () => {
						TH_GameInfo.Instance.Display("TH_MissionTwiggoFirst3", TH_GameInfo.ButtonType.Close, () => {
							Close();
						});
					});
				});
			});
			break;
		case MissionProgress.NewMission:
			TH_GameInfo.Instance.Display("TH_MissionTwiggoIntro", TH_GameInfo.ButtonType.Next, () => {
				ShowClue(m_Data.AccountGlobalController.RoomListController.CurrentRoom.ActivateNextMission());
				TH_GameInfo.Instance.Display("TH_MissionTwiggo", TH_GameInfo.ButtonType.Close, () => {
					Close();
				});
			});
			break;
		}
	}
	
	private void ShowClue(MissionController mission) {
		m_GoClue.SetActive(true);
		// ClueMat receives the texture named by the activated mission, so the same material serves
		// each riddle.
		ManageTextures.Instance.LoadTexture(ClueMat, mission.StrTexName);
		TH_Controller.Instance.UpdateInventory(true);
		TH_Controller.Instance.ActivatePuzzlePiece(m_Data.AccountGlobalController.RoomListController.CurrentRoom.Id, mission.Index);
	}
	
	/// <summary>
	/// Hides the clue before ending the conversation and refreshing the side character's animation.
	/// </summary>
	private void Close() {
		m_GoClue.SetActive(false);
		
		TH_Controller.Instance.StopConversation();
		TH_Controller.Instance.UpdateSidecharAnimation();
	}
}
