// The game's ST_MenuManager: Stomp's world-select menu (prev/next world, detail screens, back to the living room).
using Norlera.Controller;
using UnityEngine;

/// <summary>
/// Shows one world at a time (Worlds[i], the others inactive). Next goes only to an unlocked
/// world. Back closes an open detail screen first, then leaves for the living room.
/// </summary>
public class ST_MenuManager : MonoBehaviour
{
    static ST_MenuManager m_Instance;
    public static ST_MenuManager Instance
    {
        get
        {
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof(ST_MenuManager)) as ST_MenuManager;
            }
            return m_Instance;
        }
    }

    void OnDestroy()
    {
        m_Instance = null;
    }

    public Transform DetailScreens;
    public UITweenCaller ButtonsTween;
    public Collider ExitCollider;
    public GameObject[] Worlds;
    public GameObject BtnPrev;
    public GameObject BtnNext;
    public GameObject[] HideOnLoad;

    int m_WorldIndex;
    BE_UIMenuDetailScreen[] m_DetailScreens;
    BE_MenuDetailScreens m_OpenDetailScreen = BE_MenuDetailScreens.None;
    StompController m_StompController;

    void Awake()
    {
        m_StompController = DataController.Instance.GameData.StompController;

        // Indexed by Type, so each screen's Type must be unique and below the screen count.
        BE_UIMenuDetailScreen[] screens = DetailScreens.GetComponentsInChildren<BE_UIMenuDetailScreen>();
        m_DetailScreens = new BE_UIMenuDetailScreen[screens.Length];
        foreach (BE_UIMenuDetailScreen screen in screens)
        {
            m_DetailScreens[(int)screen.Type] = screen;
        }

        GameDataController.SelectedGame = EnchGameId.ST;
    }

    void Start()
    {
        if (AudioPreferences.Instance.MusicEnabled)
        {
            MenuAudioManager.Instance.Music.AS.Play();
        }
        if (!AudioPreferences.Instance.AudioEnabled)
        {
            AudioListener.volume = 0;
        }

        foreach (BE_UIMenuDetailScreen screen in m_DetailScreens)
        {
            screen.gameObject.SetActive(false);
        }

        // Returns to the world picked last time; -1 (none) shows the first world.
        ShowWorld(m_StompController.MenuShowDetail() ? StompController.SelectedWorld : 0);
    }

    void ShowWorld(int index)
    {
        m_WorldIndex = index;
        StompController.SelectedWorld = index;
        for (int i = 0; i < Worlds.Length; i++)
        {
            Worlds[i].SetActive(i == index);
        }
        BtnPrev.SetActive(index > 0);
        BtnNext.SetActive(index < Worlds.Length - 1 && m_StompController.WorldUnlocked(index + 1));
    }

    public void PrevWorld()
    {
        if (m_WorldIndex > 0)
        {
            ShowWorld(m_WorldIndex - 1);
        }
    }

    public void NextWorld()
    {
        if (m_WorldIndex < Worlds.Length - 1 && m_StompController.WorldUnlocked(m_WorldIndex + 1))
        {
            ShowWorld(m_WorldIndex + 1);
        }
    }

    public void StartLoad()
    {
        foreach (GameObject g in HideOnLoad)
        {
            g.SetActive(false);
        }
    }

    public void Back()
    {
        if (m_OpenDetailScreen != BE_MenuDetailScreens.None)
        {
            CloseDetailScreen();
            return;
        }
        StompController.SelectedWorld = -1;
        StartLoad();
        GL_Loading.Instance.LoadScene(Scenes_Ench.living);
    }

    public void OpenDetailScreen(BE_MenuDetailScreens type, bool skip = false)
    {
        // One detail screen at a time.
        if (m_OpenDetailScreen != BE_MenuDetailScreens.None)
            return;
        m_OpenDetailScreen = type;
        ButtonsTween.PlayTween(0, true);
        m_DetailScreens[(int)type].gameObject.SetActive(true);
        m_DetailScreens[(int)type].PlayTween(true, skip);
        // Back stays blocked while the screen tweens in.
        ExitCollider.enabled = false;
        WaitManager.Instance.WaitAndCall(0.4f, () => { ExitCollider.enabled = true; }, false);
    }

    void CloseDetailScreen(bool skip = false)
    {
        ButtonsTween.PlayTween(0, false);
        m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(false, skip);
        m_OpenDetailScreen = BE_MenuDetailScreens.None;
        ExitCollider.enabled = false;
        WaitManager.Instance.WaitAndCall(0.4f, () =>
        {
            ExitCollider.enabled = true;
            foreach (BE_UIMenuDetailScreen screen in m_DetailScreens)
            {
                screen.gameObject.SetActive(false);
            }
        }, false);
    }
}
