/*
 * Turns a click on the attached toggle button into the action picked in the Action field. On an
 * enabled button, navigation actions first play a return or select sound, and then each action
 * resumes, reloads a scene, starts the next level or moves between menu screens.
 */
using System;
using UnityEngine;
public enum BE_UIBtnType {Continue, Restart, Menu, NextLevel, Back, Prev, 
	Next, TopSelect, Upgrades, Achievements, MainMenu}
[RequireComponent (typeof(UIToggleButton))]
[AddComponentMenu ("Custom/BE/UI/MenuAction")]
public class BE_UIMenuAction : MonoBehaviour {
	public BE_UIBtnType Action;
	private UIToggleButton m_Btn;

	// Use this for initialization
	void Awake () {
		m_Btn	= GetComponent<UIToggleButton> ();
	}
	
	void OnClick() {
		if (m_Btn.enabled) {
			// Continue, Restart, Menu and NextLevel play no sound here.
			switch (Action) {
			case BE_UIBtnType.Back:
					MenuAudioManager.Instance.Return.AS.Play();
					break;
			case BE_UIBtnType.Next:
			case BE_UIBtnType.Prev:
			case BE_UIBtnType.TopSelect:
			case BE_UIBtnType.Upgrades:
			case BE_UIBtnType.Achievements:
				MenuAudioManager.Instance.Select.AS.Play();
				break;
			}

			switch (Action) {
			case BE_UIBtnType.Continue:
				BE_UIManager.Instance.OnContinueBtn();
				break;
			case BE_UIBtnType.Restart:
				// Restore normal speed before loading, so the new scene does not start at whatever
				// scale was in effect.
				Time.timeScale	= 1f;
				GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(Application.loadedLevelName));
				break;
			case BE_UIBtnType.Menu:
				Time.timeScale	= 1f;
				GL_Loading.Instance.LoadScene(Scenes_Ench.BE_Menu);
				break;
			case BE_UIBtnType.NextLevel:
				var nextLevel	= DataController.Instance.GameData.BrokenEngineController.NextLevel();
				// When NextLevel returns null, the click does nothing.
				if (nextLevel != null) {
					DataController.Instance.GameData.BrokenEngineController.StartLevel((int)nextLevel.WorldNumber,(int)nextLevel.Number);
				}
				break;
			case BE_UIBtnType.Back:
				BE_MenuManager.Instance.Back();
				break;
			case BE_UIBtnType.Prev:
				BE_MenuManager.Instance.PrevTopMenu();
				break;
			case BE_UIBtnType.Next:
				BE_MenuManager.Instance.NextTopMenu();
				break;
			case BE_UIBtnType.TopSelect:
				// Passes false, as do both detail-screen calls below.
				BE_MenuManager.Instance.TopSelect(false);
				break;
			case BE_UIBtnType.Upgrades:
				BE_MenuManager.Instance.OpenDetailScreen(BE_MenuDetailScreens.Upgrades, false);
				break;
			case BE_UIBtnType.Achievements:
				BE_MenuManager.Instance.OpenDetailScreen(BE_MenuDetailScreens.Achievements, false);
				break;
			}
		}
	}
}
