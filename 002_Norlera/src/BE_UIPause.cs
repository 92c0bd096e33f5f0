/*
 * Forwards clicks on the attached toggle button to the UI manager's pause handler, but only while
 * that button component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggleButton))]
[AddComponentMenu("Custom/BE/UI/Pause")]
public class BE_UIPause : MonoBehaviour
{
    private UIToggleButton m_Btn;

    void Awake()
    {  
        // RequireComponent ensures this lookup finds a toggle button.
        m_Btn = GetComponent<UIToggleButton>();
    }

    void OnClick()
    {
        if(m_Btn.enabled)
        {
            BE_UIManager.Instance.OnPauseBtn();
        }
    }
}
