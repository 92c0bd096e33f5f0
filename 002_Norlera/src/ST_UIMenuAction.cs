/*
 * Turns a click on a menu toggle button into a menu action: it plays the return or select sound,
 * then asks the menu manager to go back, change world, or open the upgrades or achievements
 * screen.
 */
using UnityEngine;


[RequireComponent(typeof(UIToggleButton))]
public class ST_UIMenuAction : MonoBehaviour {
	
	public ST_UIBtnType Action;
	
	private UIToggleButton m_Btn;
	
	void Awake () {
		// RequireComponent guarantees this lookup finds a button.
		m_Btn = GetComponent<UIToggleButton>();
	}
	
	void OnClick () {
		// A disabled button ignores the click: no sound and no action.
		if(m_Btn.enabled){
			switch(Action){
			case ST_UIBtnType.Back:
				MenuAudioManager.Instance.Return.AS.Play();
				break;
				
			case ST_UIBtnType.Prev:
			case ST_UIBtnType.Next:
			case ST_UIBtnType.Upgrades:
			case ST_UIBtnType.Achievements:
				MenuAudioManager.Instance.Select.AS.Play();
				break;
		}
			
			// The sound plays before the action runs; an Action value with no case here does
			// nothing.
			switch(Action){

			case ST_UIBtnType.Back:
				ST_MenuManager.Instance.Back();
				break;
			case ST_UIBtnType.Prev:
				ST_MenuManager.Instance.PrevWorld();
				break;
			case ST_UIBtnType.Next:
				ST_MenuManager.Instance.NextWorld();
				break;
			case ST_UIBtnType.Upgrades:
				ST_MenuManager.Instance.OpenDetailScreen( BE_MenuDetailScreens.Upgrades, false );
				break;
			case ST_UIBtnType.Achievements:
				ST_MenuManager.Instance.OpenDetailScreen( BE_MenuDetailScreens.Achievements, false );
				break;
			}
		}
	}
}
