/*
 * Drives the world-select menu: a row of top screens, each paired with a camera turn, and detail
 * screens of levels that open with a camera zoom. Awake builds lookup arrays from the screens
 * under TopScreens and DetailScreens. Start binds each world and level view to the saved
 * BrokenEngineController data and restores the saved screen. NextTopMenu and PrevTopMenu move
 * between top screens, and TopSelect either loads the tutorial or opens a detail screen. Back
 * closes the detail screen or leaves for the garden scene. Opening and closing disable
 * ExitCollider for 0.6 seconds while the tweens run.
 */
using System;
using UnityEngine;

using Norlera.Controller;

public class BE_MenuManager : MonoBehaviour
{
	public Transform TopScreens;
	public Transform DetailScreens;

	public UITweenCaller m_ButtonsTween;
	public Collider ExitCollider;

	public GameObject[] HideOnLoad;

	/// <summary>
	/// None means only the top screens are showing; Back uses this to choose between closing a
	/// detail screen and leaving the menu.
	/// </summary>
	private BE_MenuDetailScreens m_OpenDetailScreen = BE_MenuDetailScreens.None;

	private int m_TopScreenIndex;
	private BE_UIMenuTopScreen[] m_TopScreens;
	private BE_UIMenuDetailScreen[] m_DetailScreens;

	private static BE_MenuManager m_Instance;

	public static BE_MenuManager Instance
	{
		get
		{
			if ( ! m_Instance)
			{
				// Search for existing instance.
				m_Instance = (BE_MenuManager)FindObjectOfType(typeof(BE_MenuManager));
				
				// Create new instance if one doesn't already exist.
				if (!m_Instance)
				{
					// Need to create a new GameObject to attach the singleton to.
					var singletonObject = new GameObject();
					m_Instance = (BE_MenuManager)singletonObject.AddComponent(typeof(BE_MenuManager));
					singletonObject.name = "BE_MenuManager";
				}
			}
			
			return m_Instance;
		}
	}

//--------------------------------------------------
	void OnDestroy()
	{
		Destroy(m_Instance);
		m_Instance = null;
	}

//--------------------------------------------------
	void Awake()
	{
		// Each screen is stored at its own Index, so indexes must be distinct and run from 0 to
		// the count minus one; otherwise the assignment throws or leaves gaps.
		BE_UIMenuTopScreen[] topScreens = TopScreens.GetComponentsInChildren<BE_UIMenuTopScreen>();
		m_TopScreens = new BE_UIMenuTopScreen[topScreens.Length];
		foreach (BE_UIMenuTopScreen tmScreen in topScreens)
			m_TopScreens[tmScreen.Index] = tmScreen;

		BE_UIMenuDetailScreen[] detailScreens = DetailScreens.GetComponentsInChildren<BE_UIMenuDetailScreen>();
		m_DetailScreens = new BE_UIMenuDetailScreen[detailScreens.Length];
		// Detail screens are placed the same way, by the integer value of their Type, with the
		// same range requirement.
		foreach (BE_UIMenuDetailScreen dScreen in detailScreens)
			m_DetailScreens[(int)dScreen.Type] = dScreen;

		GameDataController.SelectedGame = EnchGameId.BE;
	}

//--------------------------------------------------
	void Start()
	{
		if (AudioPreferences.Instance.MusicEnabled)
			MenuAudioManager.Instance.Music.AS.Play();

		if (!AudioPreferences.Instance.AudioEnabled)
			AudioListener.volume = 0.0f;

		BrokenEngineController bec = DataController.Instance.GameData.BrokenEngineController;

		BrokenEngineController.SelectedLevel = -1;

		for (int i = 1; i <= 3; i++)
		{
			// Child names are built from the numbers, e.g. world 1 finds "01_T1" and its level 3
			// finds "T1/Level03"; numbers below 10 get a leading zero.
			TopScreens.FindChild((i < 10 ? "0" : "") + i + "_T" + i).GetComponent<BE_UIMenuWorldScreen>().Setup(bec.World(i));
			for (int j = 1; j <= 10; j++)
			{
				DetailScreens.FindChild("T" + i).FindChild("Level" + (j < 10 ? "0" : "") + j).GetComponent<BE_UIMenuLevel>().Setup(bec.World(i).Level(j));
			}
		}

		// The first screen gets no back arrow and the last gets no forward arrow.
		m_TopScreens[0].HidePrevArrow();
		m_TopScreens[m_TopScreens.Length-1].HideNextArrow();

		// All detail screens start hidden; OpenDetailScreen reactivates the one it needs.
		foreach (BE_UIMenuDetailScreen ds in m_DetailScreens)
			ds.gameObject.SetActive(false);

		// Restores the top screen and the detail state saved in the BrokenEngineController.
		ShowScreen(bec.MenuTopScreenIndex(), bec.MenuShowDetail());
	}

//--------------------------------------------------
	void Update()
	{
	}

//--------------------------------------------------
	public void StartLoad()
	{
		foreach (GameObject g in HideOnLoad)
			g.SetActive(false);
	}

//--------------------------------------------------
	public bool TopMenuHasNext()
	{
		return (m_TopScreenIndex < m_TopScreens.Length-1);
	}

//--------------------------------------------------
	public bool TopMenuHasPrev()
	{
		return (m_TopScreenIndex > 0);
	}

//--------------------------------------------------
	public void TopSelect(bool skip = false)
	{
		BrokenEngineController bec = DataController.Instance.GameData.BrokenEngineController;
		// Index 0 is the tutorial and starts loading right away; indexes 1 to 3 open the matching
		// level screen; any other index does nothing.
		switch (m_TopScreenIndex)
		{
		case 0:
			StartLoad();
			bec.SetCurrentSelection(1, 1);
			GL_Loading.Instance.LoadScene(Scenes_Ench.BE_Tutorial);
			break;
		case 1:
			OpenDetailScreen(BE_MenuDetailScreens.T1, skip);
			break;
		case 2:
			OpenDetailScreen(BE_MenuDetailScreens.T2, skip);
			break;
		case 3:
			OpenDetailScreen(BE_MenuDetailScreens.T3, skip);
			break;
		}
	}

//--------------------------------------------------
	public void NextTopMenu()
	{
		if ( ! TopMenuHasNext())
			return;

		// The camera turn and the screen tweens run together; the outgoing screen leaves to the
		// left as the next one comes in from the right.
		BE_MenuCamera.Instance.RotateRight();

		m_TopScreens[m_TopScreenIndex].PlayTween(BE_TopMenuAction.LeftOut, false);
		m_TopScreenIndex++;
		m_TopScreens[m_TopScreenIndex].PlayTween(BE_TopMenuAction.RightIn, false);
	}

//--------------------------------------------------
	public void PrevTopMenu()
	{
		if ( ! TopMenuHasPrev())
			return;

		BE_MenuCamera.Instance.RotateLeft();

		m_TopScreens[m_TopScreenIndex].PlayTween(BE_TopMenuAction.RightOut, false);
		m_TopScreenIndex--;
		m_TopScreens[m_TopScreenIndex].PlayTween(BE_TopMenuAction.LeftIn, false);
	}

//--------------------------------------------------
	private void ShowScreen(int topIndex, bool detail)
	{
		m_TopScreenIndex = topIndex;

		// With StepSize 45, topIndex 2 gives 3 steps, turning the rig a further 135 degrees to the
		// right of its current yaw.
		BE_MenuCamera.Instance.SetRotatePos(m_TopScreenIndex+1);

		// Replays the navigation instantly: every screen up to topIndex tweens in and its
		// predecessor tweens out. E.g. topIndex 2 leaves only screen 2 showing, while screens 0
		// and 1 end in their LeftOut state.
		for (int i = 0; i < topIndex+1; i++)
		{
			m_TopScreens[i].PlayTween(BE_TopMenuAction.RightIn, true);
			if (i-1 >= 0)
				m_TopScreens[i-1].PlayTween(BE_TopMenuAction.LeftOut, true);
		}

		if (detail)
			TopSelect(true);
	}

//--------------------------------------------------
	public void Back()
	{
		if (m_OpenDetailScreen != BE_MenuDetailScreens.None)
		{
			CloseDetailScreen();
		}
		else
		{
			// Hides the HideOnLoad objects before the garden scene loads.
			StartLoad();
			GL_Loading.Instance.LoadScene(Scenes_Ench.garden);
		}
	}

//--------------------------------------------------
	public void OpenDetailScreen(BE_MenuDetailScreens type, bool skip = false)
	{
		// skip is passed on to the zoom and the tweens, so a restored menu opens without
		// animation.
		BE_MenuCamera.Instance.ZoomIn(skip);

		m_OpenDetailScreen = type;
		
		m_ButtonsTween.PlayTween(0, true);

		m_TopScreens[m_TopScreenIndex].PlayTween(BE_TopMenuAction.Enter, skip);

		// T1 is activated only after the 0.6-second wait, with its tween skipped; other detail
		// screens are activated now and tween in alongside the zoom.
		if (m_OpenDetailScreen != BE_MenuDetailScreens.T1)
			m_DetailScreens[(int)type].gameObject.SetActive(true);
		m_DetailScreens[(int)type].PlayTween(true, skip);

		// The exit collider stays off for the 0.6 seconds the transition is given, so input on it
		// can't interrupt the transition.
		ExitCollider.enabled = false;
		WaitManager.Instance.WaitAndCall(0.6f, () => 
		{
			if (m_OpenDetailScreen == BE_MenuDetailScreens.T1)
			{
				m_DetailScreens[(int)m_OpenDetailScreen].gameObject.SetActive(true);
				m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(true, true);
			}
			ExitCollider.enabled = true;
		}, false);

		// Records the open world by top screen index, so world 1 is stored as 1 because the
		// tutorial takes index 0.
		BrokenEngineController.SelectedWorld = m_TopScreenIndex;
	}

//--------------------------------------------------
	private void CloseDetailScreen(bool skip = false)
	{
		// The zoom out is always animated, even when skip is set.
		BE_MenuCamera.Instance.ZoomOut();

		m_ButtonsTween.PlayTween(0, false);

		m_TopScreens[m_TopScreenIndex].PlayTween(BE_TopMenuAction.Return, skip);

		// T1 is hidden at once; other detail screens tween out and are deactivated by the delayed
		// call below.
		if (m_OpenDetailScreen == BE_MenuDetailScreens.T1)
		{
			m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(false, true);
			foreach (BE_UIMenuDetailScreen ds in m_DetailScreens)
				ds.gameObject.SetActive(false);
		}
		else
		{
			m_DetailScreens[(int)m_OpenDetailScreen].PlayTween(false, skip);
		}

		// Cleared before the delay, so a Back during the wait leaves the menu instead of closing
		// again.
		m_OpenDetailScreen = BE_MenuDetailScreens.None;

		ExitCollider.enabled = false;
		WaitManager.Instance.WaitAndCall(0.6f, () => 
		{
			ExitCollider.enabled = true;
			foreach (BE_UIMenuDetailScreen ds in m_DetailScreens)
				ds.gameObject.SetActive(false);
		}, false);

		// -1 marks that no world's levels are showing.
		BrokenEngineController.SelectedWorld = -1;
	}
}
