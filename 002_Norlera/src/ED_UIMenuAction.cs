/*
 * Turns a click on this button into one call on the shared menu manager, picked by the Action
 * value set on the component.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggleButton))]
public class ED_UIMenuAction : MonoBehaviour 
{
	public ED_UIBtnType Action;
	
	UIToggleButton m_Btn;
	
	void Awake()
	{
		// RequireComponent ensures the toggle button exists, so this lookup in Awake is not null.
		m_Btn = GetComponent<UIToggleButton>();
	}
	
	void OnClick()
	{
		// Clicks are ignored while the toggle button component is disabled.
		if (m_Btn.enabled)
		{
			// Any Action value without a case here does nothing.
			switch (Action)
			{
			case ED_UIBtnType.Back:
				ED_MenuManager.Instance.Back();
				break;
				
			case ED_UIBtnType.World1:
				ED_MenuManager.Instance.ToWorld(1, false);
				break;
				
			case ED_UIBtnType.World2:
				ED_MenuManager.Instance.ToWorld(2, false);
				break;
				
			case ED_UIBtnType.World3:
				ED_MenuManager.Instance.ToWorld(3, false);
				break;
				
			case ED_UIBtnType.Upgrades:
				ED_MenuManager.Instance.OpenDetailScreen(BE_MenuDetailScreens.Upgrades, false);
				break;
				
			case ED_UIBtnType.Achievements:
				ED_MenuManager.Instance.OpenDetailScreen(BE_MenuDetailScreens.Achievements, false);
				break;
				
			case ED_UIBtnType.Tutorial:
				ED_MenuManager.Instance.StartTutorial();
				break;			
			}
		}
	}
}
