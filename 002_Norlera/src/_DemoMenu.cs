/*
 * Immediate-mode GUI gate. The Start button that loads the garden test scene is drawn only while
 * the typed text equals a fixed string, and m_PassWordEntry keeps that text between OnGUI calls.
 */
using UnityEngine;

public class _DemoMenu : MonoBehaviour
{
    private string m_PassWordEntry = string.Empty;
    #region Methods
    public void OnGUI()
    {
        GUI.Label ( Utils.RectCentered( 200, 20, -1, 100 ), "Enter Password" );
        m_PassWordEntry = GUI.TextField( Utils.RectCentered( 200, 20, -1, 130 ), m_PassWordEntry );

        if( m_PassWordEntry == "zallaRio" ) {
            if( GUI.Button( Utils.RectCentered( 200, 30, -1, 160 ), "Start" ) ) {
                Application.LoadLevel ( "test_garden" );
            }
        }
        
    }
    #endregion Methods
}
