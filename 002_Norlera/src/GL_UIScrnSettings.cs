/*
 * Gates the language button of a settings screen on the show and hide events of the GL_UIScreen on
 * the same object. Awake subscribes the four handlers. The component enables itself when showing
 * starts and disables itself when hiding completes. The button accepts input only between show
 * complete and hide start, so it cannot be pressed mid-transition.
 */
using UnityEngine;

[RequireComponent(typeof(GL_UIScreen))]
public class GL_UIScrnSettings : MonoBehaviour
{
    private GL_UIScreen m_UIScreen;
    [HideInInspector]
    public GL_UIScreen UIScreen {
        // Looked up lazily so Awake can wire the handlers through it; RequireComponent ensures the
        // lookup finds a component.
        get {
            if( m_UIScreen == null ) {
                m_UIScreen = GetComponent<GL_UIScreen>();
            }
            return m_UIScreen;
        }
        set { m_UIScreen = value; }
    }

    public UIButtonEvent BtnLanguage;

    #region Unity

    private void Awake()
    {
        UIScreen.ShowStartEvent         += ShowStartHandler;
        UIScreen.ShowCompleteEvent      += ShowCompleteHandler;
        UIScreen.HideStartEvent         += HideStartHandler;
        UIScreen.HideCompleteEvent      += HideCompleteHandler;
    }

    #endregion Unity

    #region Event Handlers

    void ShowStartHandler()
    {
        enabled = true;

        SetButtonsEnabled( false );
    }


    void ShowCompleteHandler()
    {
        SetButtonsEnabled( true );
    }


    void HideStartHandler()
    {        
        SetButtonsEnabled( false );
    }


    void HideCompleteHandler()
    {
        enabled = false;
    }

    #endregion Event Handlers

    #region Methods

    void OnEnable()
    {
    }


    void OnDisable()
    {
    }

    private void SetButtonsEnabled( bool isEnabled )
    {
        BtnLanguage.enabled = isEnabled;
    }

    #endregion Methods
}
