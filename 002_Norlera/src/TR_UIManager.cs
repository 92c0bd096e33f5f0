/*
 * Drives the menu's screen hierarchy. Each child of ScreenParent becomes a TR_Screen keyed by the
 * TR_ScreenId parsed from its name; it is reset and hidden, and then Setup gives it its parent
 * screen and button handlers. Start plays the music if enabled, mutes the listener if audio is
 * off, and shows the top screen. A switch plays the current tween backward, waits TransDuration,
 * hides that screen, then shows and tweens in the new one. Back goes to the parent screen; from
 * the top screen it tweens out and loads the hall scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-screen record holding the screen's object, the tween that brings it in and out, and the
/// screen that Back returns to.
/// </summary>
public class TR_Screen {
	public GameObject  go;
	public UITweener   tween;
	public List<Collider> colliders;
	public TR_ScreenId upperScreenId;

	public TR_Screen() {}
}

public class TR_UIManager : MonoBehaviour {
	public const  float            TransDuration      = 0.3f;

	public Transform      ScreenParent;
	public UIButtonEvent  BtnBack;
	public GameObject     BgMain;
	public GameObject     BgPuzzle;
	/// <summary>
	/// Changes only in SwitchScreen's delayed callback, so during a transition it still names the
	/// outgoing screen. A Back press in that window acts on the old screen.
	/// </summary>
	private TR_ScreenId   m_CurrentScreenId;
	private Dictionary<TR_ScreenId, TR_Screen>  m_Screens;

	private void Awake() {
		BtnBack.OnClickEvent += BtnBackHandler;

		m_Screens = new Dictionary<TR_ScreenId, TR_Screen>();
		foreach (Transform child in ScreenParent) {
			TR_Screen trScreen = new TR_Screen();
			trScreen.go        = child.gameObject;
			trScreen.tween     = child.GetComponent<UITweener>();
			trScreen.tween.ResetVisual();
			trScreen.go.SetActive(false);

			// A child whose name matches no TR_ScreenId makes Enum.Parse throw. Two children with
			// the same name make Add throw.
			TR_ScreenId screenId = (TR_ScreenId)Enum.Parse(typeof(TR_ScreenId), child.name);

			m_Screens.Add(screenId, trScreen);

			// Must come after Add, because Setup reads m_Screens[screenId].
			Setup(screenId);
		}
	}

	private void Start() {
		if (AudioPreferences.Instance.MusicEnabled) {
			MenuAudioManager.Instance.Music.AS.Play();
		}
		if (!AudioPreferences.Instance.AudioEnabled) {
			AudioListener.volume = 0f;
		}
		
		m_CurrentScreenId = TR_ScreenId.Scrn_AA_Top;
		m_Screens[m_CurrentScreenId].go.SetActive(true);
		m_Screens[m_CurrentScreenId].tween.Play();
	}
	
	private void BtnBackHandler() {
		// Setup gives NONE only to Scrn_AA_Top.
		if (m_Screens[m_CurrentScreenId].upperScreenId == TR_ScreenId.NONE) {
			m_Screens[m_CurrentScreenId].tween.Play(true);
			// Deactivating the back button's parent leaves it unpressable during the delay before
			// the hall loads.
			BtnBack.transform.parent.gameObject.SetActive(false);
			StartCoroutine(WaitAndCallCR(TransDuration, () => {
				GL_Loading.Instance.LoadScene(Scenes_Ench.hall);
			}));
		}
		else {
			SwitchScreen(m_Screens[m_CurrentScreenId].upperScreenId);
		}
	}

	private void SwitchScreen(TR_ScreenId screenId) {
		// The puzzle screen is hidden at once and the backgrounds are swapped back. It vanishes
		// instead of tweening out, which reverses what the top screen's puzzle button does.
		if (m_CurrentScreenId == TR_ScreenId.Scrn_Puzzle) {
			BgPuzzle.SetActive(false);
			BgMain.SetActive(true);
			m_Screens[m_CurrentScreenId].go.SetActive(false);
		}

		m_Screens[m_CurrentScreenId].tween.Play(true);
		StartCoroutine(WaitAndCallCR(TransDuration, () => {
			m_Screens[m_CurrentScreenId].go.SetActive(false);
			m_CurrentScreenId = screenId;

			m_Screens[m_CurrentScreenId].go.SetActive(true);
			m_Screens[m_CurrentScreenId].tween.Play();
			StartCoroutine(WaitAndCallCR(TransDuration, () => {

			}));
		}));
	}

	private void Setup(TR_ScreenId screenId) {
		switch (screenId) {
		case TR_ScreenId.Scrn_AA_Top:
			m_Screens[screenId].upperScreenId = TR_ScreenId.NONE;
			
			// The child paths are fixed, and each handler is attached once here during Awake.
			m_Screens[screenId].go.transform.FindChild("GrpPuzzle/Btn").GetComponent<UIButtonEvent>().OnClickEvent += () => {
				BgMain.SetActive(false);
				BgPuzzle.SetActive(true);
				SwitchScreen(TR_ScreenId.Scrn_Puzzle);
			};

			m_Screens[screenId].go.transform.FindChild("GrpStats/Btn").GetComponent<UIButtonEvent>().OnClickEvent += () => {
				SwitchScreen(TR_ScreenId.Scrn_BA_Stats);
			};

			break;
		
		case TR_ScreenId.Scrn_BA_Stats:
			m_Screens[screenId].upperScreenId = TR_ScreenId.Scrn_AA_Top;
			
			m_Screens[screenId].go.transform.FindChild("GrpAchievements/Btn").GetComponent<UIButtonEvent>().OnClickEvent += () => {
				SwitchScreen(TR_ScreenId.Scrn_CA_Achievements);
			};

			m_Screens[screenId].go.transform.FindChild("GrpScores/Btn").GetComponent<UIButtonEvent>().OnClickEvent += () => {
				SwitchScreen(TR_ScreenId.Scrn_CB_Scores);
			};

			m_Screens[screenId].go.transform.FindChild("GrpTrophies/Btn").GetComponent<UIButtonEvent>().OnClickEvent += () => {
				SwitchScreen(TR_ScreenId.Scrn_CC_Rewards);
			};

			break;

		case TR_ScreenId.Scrn_Puzzle:
			m_Screens[screenId].upperScreenId = TR_ScreenId.Scrn_AA_Top;
			break;

		case TR_ScreenId.Scrn_CA_Achievements:
		case TR_ScreenId.Scrn_CB_Scores:
		case TR_ScreenId.Scrn_CC_Rewards:
			m_Screens[screenId].upperScreenId = TR_ScreenId.Scrn_BA_Stats;
			break;
		// Screens not listed keep upperScreenId at the enum's zero value and get no handlers.
		default:
			break;
		}
	}

	/// <summary>
	/// Runs every delayed step. WaitForSeconds uses scaled time, so the delay stretches with
	/// Time.timeScale.
	/// </summary>
	private IEnumerator WaitAndCallCR(float delay, Action action) {
		yield return new WaitForSeconds(delay);
		action();
	}
}
