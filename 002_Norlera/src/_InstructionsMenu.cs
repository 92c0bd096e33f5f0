/*
 * Steps through instruction pages with one button. Each click advances m_PageIndex and shows only
 * that page, and page 1 also draws the tilt image through OnGUI. The label changes to Start Demo
 * on page 3. On page 4 the HideOnLoad objects are hidden and the menu scene loads after 0.1
 * seconds.
 */
using UnityEngine;

public class _InstructionsMenu : MonoBehaviour
{
    /************** EDITOR VARIABLES *************/

    public Texture TiltImage;

    public UIButtonEvent BtnStartGame;
    public UILabelShadow BtnLabel;

    public GameObject[] HideOnLoad;

    public GameObject[]         Pages;
    
    /**************PRIVATE VARIABLES ****************/
    private int                 m_PageIndex;

    public void OnGUI()
    {

        if( m_PageIndex == 1 ) {
            GUI.DrawTexture( Utils.RectCentered( Screen.width, (int)(Screen.height * 0.5f)), TiltImage, ScaleMode.ScaleToFit );
        }
    }

    /**************IMPLEMENTATION ****************/
    void Start ()
    {
        BtnLabel.text = "Next";
        ActivatePage();

        BtnStartGame.OnClickEvent += () => {
            // ActivatePage runs before the index checks, so Pages needs at least five entries for
            // the click that reaches index 4.
            m_PageIndex++;
            ActivatePage();

            if( m_PageIndex == 3 ) {
                BtnLabel.text = "Start Demo";
            }
            if( m_PageIndex == 4 ) {

                WaitManager.Instance.WaitAndCall( 0.1f, () => {
                    Application.LoadLevel( Scenes_Ench.BE_Menu.ToString() );
                });

                foreach( GameObject obj in HideOnLoad ) {
                    obj.SetActive( false );
                }
            }
        };
    }


    private void ActivatePage()
    {
        for( int i = 0; i < Pages.Length; i++ ) {
            Pages[ i ].SetActive( false );
        }

        Pages[ m_PageIndex ].SetActive( true );
    }
}
