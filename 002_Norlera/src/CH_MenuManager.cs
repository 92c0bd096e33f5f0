/*
 * Drives the chef game's day-select menu: day objects and detail screens are stored in arrays
 * indexed by their enum values, a tapped day moves the menu camera and shows that day's detail
 * panel once the camera arrives, and level, tutorial and kitchen scene loads start here. Zoom
 * mode, detail screens and the overview share the day colliders, top-button colliders and button
 * tween, so each transition turns them off or on together. Back undoes one layer per call: an open
 * detail screen, then a zoomed day, then the menu itself.
 */
using System;
using Norlera.Controller;
using UnityEngine;

public class CH_MenuManager : MonoBehaviour {
	static CH_MenuManager m_Instance;
	/// <summary>
	/// Found with FindObjectOfType on first access and cached; OnDestroy clears the cache so a
	/// later scene's instance is found instead of a destroyed one.
	/// </summary>
	public static CH_MenuManager Instance {
		get {
			if (m_Instance == null) {
				m_Instance = FindObjectOfType(typeof(CH_MenuManager)) as CH_MenuManager;
			}
			return m_Instance;
		}
	}
	
	void OnDestroy() {
		m_Instance = null;
	}
	
    public Transform DetailScreens;
    public UITweenCaller ButtonsTween;
    public Collider ExitCollider;
    public Collider[] TopButtonColliders;
    public GameObject Achievements;
    public GameObject[] HideOnLoad;
    public Transform DaySelectParent;
    public CH_MenuCam MenuCam;
    public Material LockMaterial;
    public CH_DayDetail DayDetail;
    public UIButtonEvent BtnStartTutorial;
    
    CH_DaySelect[] m_DaySelects;
    BE_UIMenuDetailScreen[] m_DetailScreens;
    ChefController m_ChefController;
    BE_MenuDetailScreens m_OpenDetailScreen = BE_MenuDetailScreens.None;
    CH_DaySelect.DayId m_CurrentDay = CH_DaySelect.DayId.None;
    
    void Awake() {
        Resources.UnloadUnusedAssets();
        m_CurrentDay = CH_DaySelect.DayId.None;
        m_ChefController = DataController.Instance.GameData.ChefController;
        
        // Each screen is stored at the index of its Type, so every Type value cast to int must be
        // below the number of screens found under DetailScreens.
        BE_UIMenuDetailScreen[] detailScreens = DetailScreens.GetComponentsInChildren<BE_UIMenuDetailScreen>();
        m_DetailScreens = new BE_UIMenuDetailScreen[detailScreens.Length];
        foreach (BE_UIMenuDetailScreen ds in detailScreens) {
            m_DetailScreens[(int)ds.Type] = ds;
        }
        
        // Sized one less than the number of DayId values, for instance eight slots if the enum had
        // nine values; each child's dayId cast to int is its slot, and every child of
        // DaySelectParent must carry a CH_DaySelect.
        m_DaySelects = new CH_DaySelect[Enum.GetValues(typeof(CH_DaySelect.DayId)).Length-1];
        
        foreach (Transform s in DaySelectParent) {
            CH_DaySelect ds = s.GetComponent<CH_DaySelect>();
            ds.TapEvent += OnDayTap;
            m_DaySelects[(int)ds.dayId] = ds;
        }
		
		GameDataController.SelectedGame = EnchGameId.CH;
		
		BtnStartTutorial.OnClickEvent += TutorialStartHandler;
    }
    
    void OnDayTap(CH_DaySelect.DayId dayId){
        DaySelect(dayId);
    }
    
    void TutorialStartHandler(){
		// Day 7 is the tutorial slot, which CheckDayUnlocked treats as always unlocked.
		ChefController.SelectedDay = 7;
		ChefController.SelectedLevel = 0;
        StartLoad();
        GL_Loading.Instance.LoadScene(Scenes_Ench.CH_Tutorial);
    }
    
    void Start() {
		if (AudioPreferences.Instance.MusicEnabled) {
			MenuAudioManager.Instance.Music.AS.Play();
		}
		
		if (!AudioPreferences.Instance.AudioEnabled) {
			AudioListener.volume = 0;	
		}
        // -1 marks that nothing is selected until a day is tapped or the tutorial starts.
        ChefController.SelectedDay = -1;
        ChefController.SelectedLevel = -1;
        
        // Slot 7 is set up as unlocked on its own; the loop covers slots from 0 up to two fewer
        // than the DayId count, passing each day's unlock state and its levels.
        m_DaySelects[7].Setup(true);
        for (int i = 0; i < Enum.GetValues(typeof(CH_DaySelect.DayId)).Length-2; i++) {
            m_DaySelects[i].Setup(CheckDayUnlocked(i), m_ChefController.LevelsOfDay(i));
        }
        
        foreach (BE_UIMenuDetailScreen s in m_DetailScreens) {
            s.gameObject.SetActive(false);
        }
        if (m_CurrentDay != CH_DaySelect.DayId.None){
            DaySelect(m_CurrentDay, true);
        }
    }
    
    bool CheckDayUnlocked(int day) {
        if (day == 7) { //Tutorial
            return true;
        }
        return m_ChefController.DayUnlocked(day);
    }
    
    public void LoadLevel(int day, int level) {
        StartLoad();
        // Only the day picks the scene: day 0 loads CH_D1, day 2 loads CH_D3.
        string sceneName = "CH_D"+(day+1);
        GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(sceneName));
    }
    
    public void StartLoad(){
        foreach (GameObject g in HideOnLoad) {
            g.SetActive(false);
        }
        DayDetail.Hide(true);
    }
    
    /// <summary>
    /// Zoom mode is set before the None check, so passing None leaves the menu zoomed with no
    /// camera move. The tutorial selects day 0 for ChefController while the camera still goes to
    /// the tutorial's own target; the detail panel appears only when the camera reports arrival
    /// through CamArrivedOnDay.
    /// </summary>
    void DaySelect(CH_DaySelect.DayId dayId, bool skip = false){
        DayDetail.Hide();
        
        m_CurrentDay = dayId;
        SetZoomMode(true);
        if (m_CurrentDay == CH_DaySelect.DayId.None){
            return;
        }
        MenuAudioManager.Instance.Select.AS.Play();
        TappingAndBordersEnabled(false);
        int day = (int)m_CurrentDay;
        if (m_CurrentDay == CH_DaySelect.DayId.Tutorial) {
            day = 0;
        }
        ChefController.SelectedDay = day;
        
        Transform target = m_DaySelects[(int)m_CurrentDay].CamTarget;
        MenuCam.MoveTo(target.position, target.rotation, skip, new Action(CamArrivedOnDay));
    }
    
    void CamArrivedOnDay(){
        DayDetail.Show((int)m_CurrentDay, m_DaySelects[(int)m_CurrentDay].IsLeft);
    }
    
    /// <summary>
    /// Wraps between 0 and 7: from 0 the previous index is 7, and from 7 the next is 0.
    /// </summary>
    int PrevIndex() {
        int index = (int)m_CurrentDay - 1;
        if (index  < 0) {
            return 7;
        }
        return index;
    }
    
    int NextIndex() {
        int index = (int)m_CurrentDay + 1;
        if (index > 7) {
            return 0;
        }
        return index;
    }
    
    void SetZoomMode(bool isZoomed) {
        TappingAndBordersEnabled(!isZoomed);
        foreach (Collider c in TopButtonColliders) {
            c.enabled = !isZoomed;
        }
        ButtonsTween.PlayTween(0, isZoomed);
    }
    
    /// <summary>
    /// Locked days are skipped, so they never get taps or borders back from here.
    /// </summary>
    void TappingAndBordersEnabled(bool isEnabled) {
        foreach (CH_DaySelect ds in m_DaySelects) {
            if (ds.Unlocked) {
                ds.SetTapEnabled(isEnabled);
                ds.SetBorderEnabled(isEnabled);
            }
        }
    }
    
    void ToOverview() {
        m_CurrentDay = CH_DaySelect.DayId.None;
        DayDetail.Hide();
        MenuCam.ReturnToOriginal(false, new Action(delegate {}));
        SetZoomMode(false);
        MenuAudioManager.Instance.Return.AS.Play();
    }
    
    public void Back() {
        if (m_OpenDetailScreen != BE_MenuDetailScreens.None) {
            CloseDetailScreen();
            return;
        }
        if (m_CurrentDay != CH_DaySelect.DayId.None) {
            ToOverview();
            return;
        }
        StartLoad();
        GL_Loading.Instance.LoadScene(Scenes_Ench.kitchen);
    }
    
    /// <summary>
    /// Ignored while another screen is open. Day taps, top buttons and the exit collider are turned
    /// off at once; the exit collider comes back after 0.4 seconds, giving the screen's tween time
    /// to run.
    /// </summary>
    public void OpenDetailScreen(BE_MenuDetailScreens type, bool skip = false) {
        if (m_OpenDetailScreen != BE_MenuDetailScreens.None) {
            return;
        }
        
        TappingAndBordersEnabled(false);
        foreach (Collider c in TopButtonColliders) {
            c.enabled = false;
        }
        m_OpenDetailScreen = type;
        ButtonsTween.PlayTween(0, true);
        if (m_OpenDetailScreen != default(BE_MenuDetailScreens)) {
            m_DetailScreens[(int)type].gameObject.SetActive(true);
        }
        m_DetailScreens[(int)type].PlayTween(true, skip);
        ExitCollider.enabled = false;
        WaitManager.Instance.WaitAndCall(0.4f, delegate {
            if (m_OpenDetailScreen == default(BE_MenuDetailScreens)) {
                m_DetailScreens[(int)m_OpenDetailScreen].gameObject.SetActive(true);
                m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(true, true);
            }
            ExitCollider.enabled = true;
        }, false);
    }
    
    /// <summary>
    /// The closing tween plays at once, but all detail screens are deactivated and day taps, top
    /// buttons and the exit collider are restored only after 0.4 seconds.
    /// </summary>
    void CloseDetailScreen(bool skip = false) {
        TappingAndBordersEnabled(false);
        ButtonsTween.PlayTween(0, false);
        if (m_OpenDetailScreen != default(BE_MenuDetailScreens)) {
            m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(false, skip);
        }
        else {
            m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(false, true);
            foreach (BE_UIMenuDetailScreen ds in m_DetailScreens) {
                ds.gameObject.SetActive(false);
            }
        }
        
        m_OpenDetailScreen = BE_MenuDetailScreens.None;
        ExitCollider.enabled = false;
        WaitManager.Instance.WaitAndCall(0.4f, delegate {
            ExitCollider.enabled = true;
            foreach (BE_UIMenuDetailScreen ds in m_DetailScreens) {
                ds.gameObject.SetActive(false);
            }
            TappingAndBordersEnabled(true);
            foreach (Collider c in TopButtonColliders) {
                c.enabled = true;
            }
        }, false);
    }
}
