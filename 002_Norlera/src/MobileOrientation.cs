/*
 * Scene singleton that limits auto-rotation to the portrait pair or the landscape pair. Start
 * passes the inspector value to UpdateOrientation. UpdateOrientation sets the autorotate flags and
 * forces a matching orientation when the screen shape is wrong. It then starts a coroutine that
 * switches to AutoRotation two frames later, so rotation stays within the allowed pair.
 */
using System.Collections;
using UnityEngine;

public class MobileOrientation : MonoBehaviour
{
    private static MobileOrientation    m_Instance;
    public static MobileOrientation     Instance
    {
        get
        {
            // Found lazily by scene search; OnDestroy clears it so a later access searches again.
            if( !m_Instance ) {
                m_Instance = FindObjectOfType( typeof( MobileOrientation ) ) as MobileOrientation;
            }

            return m_Instance;
        }
    }

    public ScreenOrientation ScreenOrientation;


    #region Unity
    private void OnDestroy()
    {
        StopCoroutine( "SwitchToAutoCR" );

        m_Instance = null;
    }


    private void Start()
    {
        UpdateOrientation( ScreenOrientation );
    }
    #endregion Unity

    public void UpdateOrientation( ScreenOrientation newOrientation )
    {
        float width = (float)Screen.width;
        float height = (float)Screen.height;

        float aspect = width / height;

        // Portrait Support
        if( newOrientation == ScreenOrientation.Portrait ) {
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;

            // Width over height above 1 means landscape: 1920 by 1080 gives 1.78, so a portrait
            // request forces Portrait. Any value other than Portrait takes the landscape branch.
            if( aspect > 1.0f ) {
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }

        // Landscape Support
        else {
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;

            if( aspect < 1.0f ) {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }  

        // Started by name so that OnDestroy can stop it with the same string.
        StartCoroutine( "SwitchToAutoCR" );
    }


    private IEnumerator SwitchToAutoCR()
    {
        yield return new WaitForEndOfFrame();

        yield return new WaitForEndOfFrame();

        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}
