/*
 * Turns a click on this object's UIToggleButton into a menu command, forwarding it to the menu
 * manager singleton.
 */
using UnityEngine;

[AddComponentMenu("Custom/CH/Menu/MenuAction")]
[RequireComponent(typeof(UIToggleButton))]
public class CH_UIMenuAction : MonoBehaviour
{
    public CH_UIBtnType Action;

    private UIToggleButton m_Btn;

    private void Awake()
    {
        // RequireComponent ensures this lookup finds a button.
        m_Btn = GetComponent<UIToggleButton>();
    }

    private void OnClick()
    {
        // Clicks are ignored while the button component is disabled.
        if (m_Btn.enabled)
        {
            // Any Action value not listed below does nothing.
            switch (Action)
            {
                case CH_UIBtnType.Back:
                    CH_MenuManager.Instance.Back();
                    break;

                case CH_UIBtnType.Upgrades:
                    CH_MenuManager.Instance.OpenDetailScreen(BE_MenuDetailScreens.Upgrades, false);
                    break;

                case CH_UIBtnType.Achievements:
                    CH_MenuManager.Instance.OpenDetailScreen(BE_MenuDetailScreens.Achievements, false);
                    break;
            }
        }
    }
}
