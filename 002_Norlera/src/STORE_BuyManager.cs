/*
 * Gates paid content for four mini-games and persists what has been bought. Each purchase flag
 * lives in a backing field loaded once in Awake and written back through PlayerPrefsHelper by its
 * private setter, so reads never touch storage. TryShowStore turns a requested level scene into
 * the store scene once a game's free levels run out, recording where to return and which screen to
 * open. The buy methods credit gears to every taken account and then set the flag. Awake must run
 * first, since it loads the flags and the game data the buy methods use.
 */
using Norlera.Controller;
using UnityEngine;
public class STORE_BuyManager : MonoBehaviour
{
    
    /// <summary>
    /// Gears credited per purchase; NumFreeGears adds these back up from the flags.
    /// </summary>
    public const int GEARS_PACK = 50;
    public const int GEARS_SINGLE = 10;

    /// <summary>
    /// Count of free levels per game; TryShowStore opens the store only for a scene number strictly
    /// greater than these.
    /// </summary>
    public const int NUMFREE_ED = 3;
    public const int NUMFREE_CH = 4;
    public const int NUMFREE_ST = 3;
    public const int NUMFREE_BE = 5;

    /// <summary>
    /// PlayerPrefs keys that hold each purchase flag across sessions.
    /// </summary>
    private const string PPID_BOUGHT_Pack = "PPID_BOUGHT_Pack";
    private const string PPID_BOUGHT_ED = "PPID_BOUGHT_ED";
    private const string PPID_BOUGHT_CH = "PPID_BOUGHT_CH";
    private const string PPID_BOUGHT_BE = "PPID_BOUGHT_BE";
    private const string PPID_BOUGHT_ST = "PPID_BOUGHT_ST";

    private GameDataController m_Data;

    static STORE_BuyManager m_Instance = null;

	#region Public properties

    /// <summary>
    /// Found lazily on first use; Unity's object truth test also treats a destroyed instance as
    /// missing, so a new search runs. Returns null when no such component exists in the loaded
    /// scenes.
    /// </summary>
    public static STORE_BuyManager Instance
    {
        get
        {
            if (!m_Instance)
                m_Instance = FindObjectOfType(typeof(STORE_BuyManager)) as STORE_BuyManager;

            return m_Instance;
        }
    }

    public bool StoreVisible
    {
        get
        {
            // The store hides once the pack is bought or all four single games are bought; one to
            // three singles keep it visible.
            return !BoughtPack && !(BoughtBE && BoughtCH && BoughtED && BoughtST);
        }
    }

    public bool BoughtPack
    {
        get
        {
            return m_BoughtPack;
        }
        // Private so only the buy methods and Awake change the flags; each set also persists the
        // value.
        private set
        {
            m_BoughtPack = value;
            PlayerPrefsHelper.SetBool(PPID_BOUGHT_Pack, value);
        }
    }

    public bool BoughtED
    {
        get
        {
            return m_BoughtED;
        }
        private set
        {
            m_BoughtED = value;
            PlayerPrefsHelper.SetBool(PPID_BOUGHT_ED, value);
        }
    }
    public bool BoughtCH 
    {
        get
        {
            return m_BoughtCH;
        }
        private set
        {
            m_BoughtCH = value;
            PlayerPrefsHelper.SetBool(PPID_BOUGHT_CH, value);
        }
    }
    public bool BoughtBE 
    {
        get
        {
            return m_BoughtBE;
        }
        private set
        {
            m_BoughtBE = value;
            PlayerPrefsHelper.SetBool(PPID_BOUGHT_BE, value);
        }
    }
    public bool BoughtST 
    {
        get
        {
            return m_BoughtST;
        }
        private set
        {
            m_BoughtST = value;
            PlayerPrefsHelper.SetBool(PPID_BOUGHT_ST, value);
        }
    }

    #endregion

    /// <summary>
    /// Backing fields filled straight from PlayerPrefs in Awake, so loading does not write the
    /// values back.
    /// </summary>
    bool m_BoughtPack;
    bool m_BoughtED;
    bool m_BoughtCH;
    bool m_BoughtBE;
    bool m_BoughtST;

    public int NumFreeGears
    {
        // Example: pack and BE bought gives 50 + 10 = 60; all four singles without the pack gives
        // 40.
        get
        {
            int gears = 0;
            if (BoughtPack) gears += GEARS_PACK;
            if (BoughtBE) gears += GEARS_SINGLE;
            if (BoughtCH) gears += GEARS_SINGLE;
            if (BoughtED) gears += GEARS_SINGLE;
            if (BoughtST) gears += GEARS_SINGLE;
            return gears;
        }
    }

    #region Public Methods

    /// <summary>
    /// The scene is passed by ref and replaced with the store scene when the chosen level is past
    /// the free limit; otherwise it is left untouched.
    /// </summary>
    public void TryShowStore(ref Scenes_Ench scene)
    {
        if (!StoreVisible)
        {
            return;
        }

        // Scenes that match no game prefix map to NONE and fall through to the default case with
        // no change.
        var gameId = GameIdFromScene(scene);

        switch (gameId)
        {
            case EnchGameId.BE:
                if (BoughtBE == false && SceneNumberBE() > NUMFREE_BE)
                {
                    // Return scene and screen are stored before the scene is swapped so the store
                    // knows where to go back and what to show.
                    STORE_UIManager.ReturnScene = Scenes_Ench.BE_Menu;
                    STORE_UIManager.RequestedScreen = STORE_Screen.BE;
                    scene = Scenes_Ench.store;
                }
                break;
            case EnchGameId.ST:
                // Example: world 0, level 3 gives 0 * 5 + 3 + 1 = 4, which exceeds NUMFREE_ST of
                // 3, so the store opens.
                if (BoughtST == false && SceneNumberST() > NUMFREE_ST)
                {
                    STORE_UIManager.ReturnScene = Scenes_Ench.ST_Menu;
                    STORE_UIManager.RequestedScreen = STORE_Screen.ST;
                    scene = Scenes_Ench.store;
                }
                break;
            case EnchGameId.ED:
                if (BoughtED == false && SceneNumberED() > NUMFREE_ED)
                {
                    STORE_UIManager.ReturnScene = Scenes_Ench.ED_LevelSelection;
                    STORE_UIManager.RequestedScreen = STORE_Screen.ED;
                    scene = Scenes_Ench.store;
                }
                break;
            case EnchGameId.CH:
                if (BoughtCH == false && SceneNumberCH() > NUMFREE_CH)
                {
                    STORE_UIManager.ReturnScene = Scenes_Ench.Chef_LevelSelection;
                    STORE_UIManager.RequestedScreen = STORE_Screen.CH;
                    scene = Scenes_Ench.store;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Classifies by the enum member's name prefix, so renaming scene enum values changes which
    /// game a scene belongs to.
    /// </summary>
    private EnchGameId GameIdFromScene(Scenes_Ench scene)
    {
        var levelName = scene.ToString();
        if (levelName.StartsWith("CH_D"))
        {
            return EnchGameId.CH;
        }
        else if (levelName.StartsWith("ST_W"))
        {
            return EnchGameId.ST;
        }
        else if (levelName.StartsWith("BE_T"))
        {
            return EnchGameId.BE;
        }
        else if (levelName.StartsWith("ED_W"))
        {
            return EnchGameId.ED;
        }
        return EnchGameId.NONE;
    }

    int SceneNumberBE()
    {
        var w = BrokenEngineController.SelectedWorld;
        var l =  BrokenEngineController.SelectedLevel;

        Debug.Log("Loading BE: " + ((w - 1) * GEARS_SINGLE + l));
        return (w - 1) * GEARS_SINGLE + l;
    }

    /// <summary>
    /// Converts the selected world and zero-based level into a one-based running level number, five
    /// levels per world.
    /// </summary>
    int SceneNumberST()
    {
        var w = StompController.SelectedWorld;
        var l = StompController.SelectedLevel;

        Debug.Log("Loading ST: " + (w * 5 + l+1));
        return w * 5 + l+1;
    }

    int SceneNumberED()
    {
        var w = EdisonController.SelectedWorld;
        var l = EdisonController.SelectedLevel;

        Debug.Log("Loading ED: " + (w*5+l+1));
        return w * 5 + l + 1;
    }

    int SceneNumberCH()
    {
        var d = ChefController.SelectedDay;
        var l = ChefController.SelectedLevel;

        Debug.Log("Loading CH: " + ((d * 5 + l)+1));
        return d * 5 + l + 1;
    }


    /// <summary>
    /// A repeat call does nothing, so gears are credited once; gears are added before the flag is
    /// set and persisted.
    /// </summary>
    public void BuyPack()
    {
        if (BoughtPack == false)
        {
            AddGearsToExistingAccounts(GEARS_PACK);
            BoughtPack = true;
        }
    }
    public void BuyED()
    {
        if (BoughtED == false)
        {
            AddGearsToExistingAccounts(GEARS_SINGLE);
            BoughtED = true;
        }
    }
    public void BuyCH()
    {
        if (BoughtCH == false)
        {
            AddGearsToExistingAccounts(GEARS_SINGLE);
            BoughtCH = true;
        }
    }
    public void BuyBE()
    {
        if (BoughtBE == false)
        {
            AddGearsToExistingAccounts(GEARS_SINGLE);
            BoughtBE = true;
        }
    }
    public void BuyST()
    {
        if (BoughtST == false)
        {
            AddGearsToExistingAccounts(GEARS_SINGLE);
            BoughtST = true;
        }
    }

    /// <summary>
    /// Walks the five account slots and credits only those marked as taken; empty slots get
    /// nothing.
    /// </summary>
    private void AddGearsToExistingAccounts(int amount)
    {
        for (int i = 0; i < 5; i++)
        {
            if (m_Data.AccountGlobalController.IsTaken(i))
            {
                m_Data.AccountGlobalController.SumGears(i, amount);
            }
        }
    }
    #endregion

    #region MonoBehavior events

	// Use this for initialization
	void Awake() {
        // Keeps the manager alive across scene loads so Instance keeps finding the same object.
        DontDestroyOnLoad(this.gameObject);
        
        // Encrypted keys
        EncryptedPlayerPrefs.keys = new string[5];
        EncryptedPlayerPrefs.keys[0] = "KEY_PLACEHOLDER_0";
        EncryptedPlayerPrefs.keys[1] = "KEY_PLACEHOLDER_1";
        EncryptedPlayerPrefs.keys[2] = "KEY_PLACEHOLDER_2";
        EncryptedPlayerPrefs.keys[3] = "KEY_PLACEHOLDER_3";
        EncryptedPlayerPrefs.keys[4] = "KEY_PLACEHOLDER_4";

        // Missing keys default to false, meaning nothing bought.
        m_BoughtPack = PlayerPrefsHelper.GetBool(PPID_BOUGHT_Pack, false);
        m_BoughtED = PlayerPrefsHelper.GetBool(PPID_BOUGHT_ED, false);
        m_BoughtCH = PlayerPrefsHelper.GetBool(PPID_BOUGHT_CH, false);
        m_BoughtBE = PlayerPrefsHelper.GetBool(PPID_BOUGHT_BE, false);
        m_BoughtST = PlayerPrefsHelper.GetBool(PPID_BOUGHT_ST, false);

        // Needed by AddGearsToExistingAccounts; a buy before Awake would have no data to credit.
        m_Data = DataController.Instance.GameData;
    }
	
	#endregion 

    /// <summary>
    /// Returns false for every screen once the whole store is hidden; otherwise a game's screen
    /// shows until that game is bought, and unlisted screens always show.
    /// </summary>
    public bool IsGameStoreVisible(STORE_Screen screen)
    {
        if (!StoreVisible)
            return false;
        
        switch(screen)
        {
            case STORE_Screen.BE:
                return !m_BoughtBE;

            case STORE_Screen.CH:
                return !m_BoughtCH;

            case STORE_Screen.ED:
                return !m_BoughtED;

            case STORE_Screen.ST:
                return !m_BoughtST;

            case STORE_Screen.Main:
                return !m_BoughtPack;
            default:
                return true;
        }
    }
}
