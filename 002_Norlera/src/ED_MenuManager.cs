/*
 * Drives the level-select menu: the camera moves between an overview and three world positions,
 * world buttons and LEDs reflect unlock state, and detail screens open over it. Navigation calls
 * such as ToWorld, Back and OpenDetailScreen first disable the input colliders, and
 * CamArrivedHandler, raised by MenuCam when the camera settles, turns the right ones back on. The
 * chosen world is kept both in m_CurrentWorld and, offset by one, in the static
 * EdisonController.SelectedWorld, so coming back to this scene reopens that world. Scene loads go
 * through WaitForTickAndLoadCR.
 */
using System.Collections;
using Norlera.Controller;
using UnityEngine;

public class ED_MenuManager : MonoBehaviour
{
    public enum ED_WorldId
    {
        None,
        World1,
        World2,
        World3,
    }

    public Transform DetailScreens;
    public UITweenCaller ButtonsTween;
    public UITweener WorldBtnsTween;
    public Collider ExitCollider;
    public Collider[] TopButtonColliders;
    public ED_WorldButton[] WorldBtns;
    public GameObject Achievements;
    public ED_MenuCam MenuCam;
    public ED_WorldDetail WorldDetail;
    public Transform LedParent;
    
    /// <summary>
    /// Doubles as the MenuCam target index: None (0) is the overview, and World1 to World3 are
    /// targets 1 to 3.
    /// </summary>
    ED_WorldId m_CurrentWorld;
    BE_UIMenuDetailScreen[] m_DetailScreens;
    BE_MenuDetailScreens m_OpenDetailScreen = BE_MenuDetailScreens.None;

    EdisonController m_EdisonController;

    #region Singleton
    static ED_MenuManager m_Instance;

    /// <summary>
    /// Instance of this script.
    /// </summary>
    public static ED_MenuManager Instance
    {
        get
        {
            // With no cached instance it searches the scene, and if that also fails it creates a
            // new object carrying this component.
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof (ED_MenuManager)) as ED_MenuManager;
                if (!m_Instance)
                {
                    var go = new GameObject {name = "ED_MenuManager"};
                    m_Instance = go.AddComponent(typeof (ED_MenuManager)) as ED_MenuManager;
                }
            }

            return m_Instance;
        }
    }

    void OnDestroy()
    {
        Destroy(m_Instance);
        m_Instance = null;
    }
    #endregion

    void Awake()
    {
        WorldBtnsTween.ResetVisual(false);
        m_CurrentWorld = ED_WorldId.None;

        m_EdisonController = DataController.Instance.GameData.EdisonController;

        BE_UIMenuDetailScreen[] screens = DetailScreens.GetComponentsInChildren<BE_UIMenuDetailScreen>();
        m_DetailScreens = new BE_UIMenuDetailScreen[screens.Length];
        foreach (BE_UIMenuDetailScreen screen in screens)
        {
            // Each screen is stored at the index of its Type value, so the children's Type values
            // must be distinct and below the number of screens found.
            m_DetailScreens[(int)screen.Type] = screen;
        }
		
		MenuCam.ArrivedEvent += CamArrivedHandler;
		
		GameDataController.SelectedGame = EnchGameId.ED;
	}
	
	void Start()
	{
		// Enable audio
        if (AudioPreferences.Instance.MusicEnabled)
		{
			MenuAudioManager.Instance.Music.AS.Play();
		}
	    if (!AudioPreferences.Instance.AudioEnabled)
	    {
	        AudioListener.volume = 0;
	    }

        // Lock worlds
        for (int i = 1; i < 3; i++)
        {
            // Only worlds 1 and 2 are gated here; button 0 keeps whatever enabled state it already
            // has.
            WorldBtns[i].enabled = m_EdisonController.WorldUnlocked(i);
        }

        // LEDs - loop from OFF
	    foreach (Transform led in LedParent)
	    {
	        int level;
            // The last two characters of the LED name give a one-based level number; a name ending
            // in 07 gives level 7, which the next line reads as world (7-1)/5 = 1, level (7-1)%5 =
            // 1. Names whose last two characters don't parse, or parse to 0, are left alone.
            if (int.TryParse(led.name.Substring(led.name.Length - 2), out level) && level != 0)
            {
                if (m_EdisonController.Level((level - 1) / 5, (level - 1) % 5).Unlocked)
                {
                    led.FindChild("ED_LevelSelection_ledOFF").gameObject.SetActive(false);
                }
                else
                {
                    led.FindChild("ED_LevelSelection_ledON").gameObject.SetActive(false);
                }
            }
	    }

        // Check selected world
        if (EdisonController.SelectedWorld == -1)
        {
            m_CurrentWorld = ED_WorldId.None;
        }
        else
        {
            // SelectedWorld is zero-based with -1 for none, so 0 maps to World1.
            m_CurrentWorld = (ED_WorldId)(EdisonController.SelectedWorld + 1);
        }
		
		foreach (var screen in m_DetailScreens)
		{
			screen.gameObject.SetActive(false);
		}
        if (m_CurrentWorld != ED_WorldId.None)
        {
            // JumpToIndex raises ArrivedEvent at once, which runs CamArrivedHandler and so opens
            // the world detail without waiting for a tween.
            ToWorld((int)m_CurrentWorld, jump:true);
        }
        else
        {
            WorldDetail.Hide();
        }
	}

    void ShowWorld(ED_WorldId worldId)
    {
        m_CurrentWorld = worldId;
        var i = (int)worldId;
        EdisonController.SelectedWorld = i - 1;
        WorldDetail.Show(i, true);
    }
	
	/// <summary>
	/// World and top buttons are clickable only on the overview; inside a world only the exit
	/// collider comes back, and the world detail is shown.
	/// </summary>
	void CamArrivedHandler()
    {
        bool showWorldBtns = m_CurrentWorld == ED_WorldId.None;
        ExitCollider.enabled = true;
        foreach (var o in TopButtonColliders)
        {
            o.enabled = showWorldBtns;
        }
        foreach (var btn in WorldBtns)
        {
            btn.ColliderEnabled = showWorldBtns;
        }

        if (m_CurrentWorld != ED_WorldId.None)
        {
            ShowWorld(m_CurrentWorld);
        }
    }

    public void LoadLevel(string levelname)
    {
        StartCoroutine(WaitForTickAndLoadCR(levelname));
    }

    /// <summary>
    /// index is an ED_WorldId value, and 0 returns to the overview; colliders stay off until the
    /// camera reports arrival.
    /// </summary>
    public void ToWorld(int index, bool jump = false)
    {
        SetCollidersEnabled(false);
        m_CurrentWorld = (ED_WorldId) index;
        var screenExit = m_CurrentWorld == ED_WorldId.None;
        EdisonController.SelectedWorld = screenExit ? -1 : index - 1;

        if (jump)
        {
            ButtonsTween.ResetVisual(0, !screenExit);
            WorldBtnsTween.ResetVisual(!screenExit);
            MenuCam.JumpToIndex(index);
        }
        else
        {
            ButtonsTween.PlayTween(0, !screenExit);
            WorldBtnsTween.Play(!screenExit);
            MenuCam.AnimateToIndex(index);   
        }
    }

    public void StartTutorial()
    {
        EdisonController.SelectedWorld = 0;
        EdisonController.SelectedLevel = 0;
        StartCoroutine(WaitForTickAndLoadCR(Scenes_Ench.ED_Tutorial.ToString()));
    }

    /// <summary>
    /// Steps back one layer at a time: an open detail screen closes first, then the current world
    /// is left, and from the overview the basement scene is loaded.
    /// </summary>
    public void Back()
    {
        if (m_OpenDetailScreen != BE_MenuDetailScreens.None)
        {
            CloseDetailScreen();
        }
        else if (m_CurrentWorld != ED_WorldId.None)
        {
            WorldDetail.Hide();
            ToWorld((int)ED_WorldId.None);
        }
        else
        {
            StartCoroutine(WaitForTickAndLoadCR(Scenes_Ench.basement.ToString()));
        }
    }

    public void OpenDetailScreen(BE_MenuDetailScreens type, bool skip = false)
    {
        // Only one detail screen can be open at a time; further calls are ignored until it is
        // closed.
        if (m_OpenDetailScreen != BE_MenuDetailScreens.None)
            return;
        SetCollidersEnabled(false);
        WorldDetail.Hide();
        m_OpenDetailScreen = type;
        ButtonsTween.PlayTween(0, true);
        WorldBtnsTween.Play(true);
        
        if (m_OpenDetailScreen != BE_MenuDetailScreens.None)
        {
            m_DetailScreens[(int)type].gameObject.SetActive(true);
        }
        m_DetailScreens[(int)type].PlayTween(true, skip);

        // Hack - WaitForSeconds isn't available when the game object isn't even active
        WaitManager.Instance.WaitAndCall(0.4f, () =>
                                               {
                                                   // After 0.4 s the open screen is activated again and
                                                   // its tween replayed with skip set, and only the
                                                   // exit collider is re-enabled, so the rest of the
                                                   // menu stays blocked while the screen is open.
                                                   if (m_OpenDetailScreen != BE_MenuDetailScreens.None)
                                                   {
                                                       m_DetailScreens[(int)m_OpenDetailScreen].gameObject.SetActive(true);
                                                       m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(true, true);
                                                   }
                                                   ExitCollider.enabled = true;
                                               },false);
    }

    void CloseDetailScreen(bool skip = false)
    {
        SetCollidersEnabled(false);
        ButtonsTween.PlayTween(0, false);
        WorldBtnsTween.Play(false);
        if (m_OpenDetailScreen != BE_MenuDetailScreens.None)
        {
            
            m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(false, true);
            foreach (var screen in m_DetailScreens)
            {
                screen.gameObject.SetActive(false);
            }
        }
        else
        {
            m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(false, skip);
        }
        m_OpenDetailScreen = BE_MenuDetailScreens.None;
        // Jumping to the current camera target raises ArrivedEvent, which restores the colliders
        // switched off at the top of this method.
        ToWorld((int)m_CurrentWorld, true);
    }

    IEnumerator WaitForTickAndLoadCR(string levelName)
    {
        // The scene load is held back until the end of the second frame after the call.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(levelName));
    }

    void SetCollidersEnabled(bool setEnabled)
    {
        ExitCollider.enabled = setEnabled;
        foreach (var o in TopButtonColliders)
        {
            o.enabled = setEnabled;
        }
        foreach (var btn in WorldBtns)
        {
            btn.ColliderEnabled = setEnabled;
        }
    }
}
