/*
 * Prepares a welcome screen around the show and hide events of the GL_UIScreen on the same object.
 * When showing starts, it loads a localised title texture into the title material, disables the
 * welcome button and calls ResetVisual on the tap label's UITweener. The button and label become
 * active once showing completes and are turned off when hiding starts. When hiding completes, the
 * title texture is unloaded and the component disabled.
 */
using UnityEngine;

[RequireComponent(typeof(GL_UIScreen))]
public class GL_UIScrnWelcome : MonoBehaviour
{
    private GL_UIScreen m_UIScreen;
    [HideInInspector]
    public GL_UIScreen UIScreen {
        get {
            if( m_UIScreen == null ) {
                m_UIScreen = GetComponent<GL_UIScreen>();
            }
            return m_UIScreen;
        }
        set { m_UIScreen = value; }
    }

    public UIButtonEvent BtnWelcome;
    public UILabel LblTapWelcome;
    public UITexture TexTitle;
    private Material m_TexTitleMaterial;

    #region Unity

    private void Awake()
    {
        UIScreen.ShowStartEvent         += ShowStartHandler;
        UIScreen.ShowCompleteEvent      += ShowCompleteHandler;
        UIScreen.HideStartEvent         += HideStartHandler;
        UIScreen.HideCompleteEvent      += HideCompleteHandler;

        // The material is cached once so every handler loads and unloads textures on the same
        // instance.
        m_TexTitleMaterial = TexTitle.material;
    }

    #endregion Unity

    #region Event Handlers

    void ShowStartHandler()
    {
        // The texture name comes from localisation, so the title follows the current language; the
        // old texture is unloaded first only when its name differs from the new one.
        string textureName = Localization.Localize( "HUD_TITLE" );
        if( m_TexTitleMaterial != null && m_TexTitleMaterial.mainTexture != null && m_TexTitleMaterial.mainTexture.name != textureName ) {
            ManageTextures.Instance.UnloadTexture( m_TexTitleMaterial );
        }
        ManageTextures.Instance.LoadTexture( m_TexTitleMaterial, textureName );
        enabled = true;

        BtnWelcome.enabled = false;

        LblTapWelcome.GetComponent<UITweener>().ResetVisual( false );
    }


    void ShowCompleteHandler()
    {
        BtnWelcome.enabled = true;

        LblTapWelcome.enabled = true;
    }


    void HideStartHandler()
    {        
        BtnWelcome.enabled = false;
        LblTapWelcome.enabled = false;
    }


    void HideCompleteHandler()
    {
        ManageTextures.Instance.UnloadTexture( m_TexTitleMaterial );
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

    #endregion Methods
}
