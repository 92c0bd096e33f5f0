/*
 * Expandable inventory bar. A toggle button slides out one clue button per room with an active
 * mission and, from tutorial step 6, a map button; nothing is built before tutorial step 4.
 * Reassign rebuilds the clue list and resets everything to closed. Open and Close play the tweens,
 * and after AnimationDuration OnButtonsExpanded or OnButtonsCollapsed reattach the click handlers.
 * ToggleHandler detaches those handlers first, so taps during the animation do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Norlera.Controller;

public class TH_UIInventory : MonoBehaviour {
	private const int DisplayMapOnTutorialStep = 6;
	private const int DisplayInventoryOnTutorialStep = 4;

	private class TH_UIInventoryEntry {
		public UIButtonEvent	Btn;
		public UITweener[]	Tweens;
		public GameObject	Go;

		public TH_UIInventoryEntry (GameObject go) {
			Go = go;
			Tweens = go.GetComponents<UITweener>();
			Btn = go.transform.FindChild("Btn").GetComponent<UIButtonEvent>();
		}
	}

	public float AnimationDuration = 0.7f;

	private bool m_IsOpen;
	private TH_UIInventoryEntry m_InvToggle, m_InvMap;
	private Dictionary<RoomId, TH_UIInventoryEntry> m_InvClues;

	private AccountGlobalController m_AGData;

	private float m_ClueXPos;
	private bool m_ScheduleReassign;

	void Awake () {
		m_InvClues = new Dictionary<RoomId, TH_UIInventoryEntry>();

		m_AGData = DataController.Instance.GameData.AccountGlobalController;

		m_InvToggle = new TH_UIInventoryEntry(transform.FindChild("GrpToggle").gameObject);
		m_InvMap = new TH_UIInventoryEntry(transform.FindChild("GrpMap").gameObject);

		m_InvToggle.Btn.OnClickEvent += ToggleHandler;

		m_ScheduleReassign = false;
	}

	private void TryAddInvClue (RoomId roomId) {
		if (m_AGData.RoomListController.Room(roomId).GetMissionProgress() == MissionProgress.MissionActive) {
			// Buttons are spaced 250 apart from the 120 that Reassign sets, so up to four active
			// clues end at 370, 620, 870 and 1120.
			m_ClueXPos += 250f;
			TH_UIInventoryEntry iv = new TH_UIInventoryEntry(transform.FindChild("GrpClue"+roomId.ToString()).gameObject);
			m_InvClues.Add(roomId, iv);
			TweenPosition tp = iv.Go.GetComponent<TweenPosition>();
			// Only the tween's end x changes; the button still slides out from its authored start.
			tp.to = new Vector3(m_ClueXPos, tp.from.y, tp.from.z);
			tp.ResetVisual(false);
		}
	}

	// Use this for initialization
	void Start () {
		UpdateVisual();
	}

	void OnEnable () {
		// Set by UpdateVisual when it closed the bar while this component was disabled; the
		// rebuild it skipped runs here.
		if (m_ScheduleReassign) {
			m_ScheduleReassign = false;
			Reassign();
		}
	}

	void OnDisable () {
	}

	public void UpdateVisual (bool instant = false) {
		if (m_IsOpen) {
			if (instant) {
				QuickHide();
				Reassign();
			} else {
				ToggleHandler();
				// Reassign waits for the close animation so clue buttons aren't swapped mid-slide.
				if (enabled) {
					StartCoroutine(WaitAndCallCR(AnimationDuration, Reassign));
				} else m_ScheduleReassign = true;
			}
		} else {
			Reassign();
		}
	}

	private void Reassign () {
		// Returns before the tutorial step that shows the inventory, leaving the clue list as it
		// was.
		if (m_AGData == null || m_AGData.TutorialStep < DisplayInventoryOnTutorialStep) return;
		SetClueHandlersEnabled(false);
		foreach (TH_UIInventoryEntry iv in m_InvClues.Values) { iv.Go.SetActive(false); }
		m_InvClues.Clear();
		m_ClueXPos = 120f;
		TryAddInvClue(RoomId.Garden);
		TryAddInvClue(RoomId.Kitchen);
		TryAddInvClue(RoomId.Basement);
		TryAddInvClue(RoomId.Living);

		m_IsOpen = false;
		foreach (TH_UIInventoryEntry iv in m_InvClues.Values) {
			iv.Go.SetActive(false);
		}
		foreach (UITweener t in m_InvMap.Tweens) { t.ResetVisual(false); }
		m_InvMap.Go.SetActive(false);
	}

	private void ToggleHandler () {
		m_InvToggle.Btn.OnClickEvent -= ToggleHandler;
		m_InvMap.Btn.OnClickEvent -= OpenMapHandler;
		SetClueHandlersEnabled(false);
		if (m_IsOpen) {
			Close();
		} else {
			Open();
		}
		// Flipped after Open or Close, which don't read it, so it records the state the bar is now
		// animating toward.
		m_IsOpen = !m_IsOpen;
	}


	private void SetClueHandlersEnabled (bool setEnabled) {
		foreach (KeyValuePair<RoomId, TH_UIInventoryEntry> pair in m_InvClues) {
			// Removing first means repeated calls never subscribe a handler twice. A method-group
			// delegate equals any other for the same method and instance, so the removal matches.
			m_InvClues[pair.Key].Btn.OnClickEvent -= GetInvHandler(pair.Key);
			if (setEnabled) {
				m_InvClues[pair.Key].Btn.OnClickEvent += GetInvHandler(pair.Key);
			}
		}
	}

	private System.Action GetInvHandler (RoomId roomId) {
		switch (roomId) {
			case RoomId.Garden:		return OpenClueGardenHandler;
			case RoomId.Living:		return OpenClueLivingHandler;
			case RoomId.Basement:	return OpenClueBasementHandler;
			case RoomId.Kitchen:	return OpenClueKitchenHandler;
		}
		return null;
	}

	private void OpenMapHandler () {
		if (!enabled) return;
		QuickHide();
		TH_Controller.Instance.OpenMap();
	}


	private void OpenClueLivingHandler () {
		if (!enabled) return;
		QuickHide();
		TH_Controller.Instance.OpenImageClue(m_AGData.RoomListController.Room(RoomId.Living).ActiveMission, RoomId.Living);
	}

	private void OpenClueGardenHandler () {
		if (!enabled) return;
		QuickHide();
		TH_Controller.Instance.OpenImageClue(m_AGData.RoomListController.Room(RoomId.Garden).ActiveMission, RoomId.Garden);
	}

	private void OpenClueKitchenHandler () {
		if (!enabled) return;
		// The kitchen clue plays a sound chosen by the active mission's index instead of opening
		// an image.
		TH_AudioManager.Instance.PlayGrammySound(m_AGData.RoomListController.Room(RoomId.Kitchen).ActiveMission.Index);
	}

	private void OpenClueBasementHandler () {
		if (!enabled) return;
		TH_AudioManager.Instance.PlayDingSound();
	}

	public void Open () {
		foreach (TH_UIInventoryEntry iv in m_InvClues.Values) {
			iv.Go.SetActive(true);
			foreach (UITweener t in iv.Tweens) { t.Play(true); }
		}
		// Close and QuickHide test the same step, so map tweens are reversed or reset only when
		// Open could have played them.
		if (m_AGData.TutorialStep >= DisplayMapOnTutorialStep) {
			m_InvMap.Go.SetActive(true);
			foreach (UITweener t in m_InvMap.Tweens) { t.Play(true); }
		}
		foreach (UITweener t in m_InvToggle.Tweens) { t.Play(true); }
		StartCoroutine(WaitAndCallCR(AnimationDuration, OnButtonsExpanded));
	}

	public void Close () {
		foreach (TH_UIInventoryEntry iv in m_InvClues.Values) {
			foreach (UITweener t in iv.Tweens) { t.Play(false); }
		}
		if (m_AGData.TutorialStep >= DisplayMapOnTutorialStep) {
			foreach (UITweener t in m_InvMap.Tweens) { t.Play(false); }
		}
		foreach (UITweener t in m_InvToggle.Tweens) { t.Play(false); }
		StartCoroutine(WaitAndCallCR(AnimationDuration, OnButtonsCollapsed));
	}

	/// <summary>
	/// Snaps the tweens to their start without animation and marks the bar closed, but leaves
	/// handlers and object activity as they are.
	/// </summary>
	public void QuickHide () {
		m_IsOpen = false;
		foreach (TH_UIInventoryEntry iv in m_InvClues.Values) {
			foreach (UITweener t in iv.Tweens) { t.ResetVisual(false); }
		}
		if (m_AGData.TutorialStep >= DisplayMapOnTutorialStep) {
			foreach (UITweener t in m_InvMap.Tweens) { t.ResetVisual(false); }
		}
		foreach (UITweener t in m_InvToggle.Tweens) { t.ResetVisual(false); }
	}

	private void OnButtonsExpanded () {
		m_InvToggle.Btn.OnClickEvent += ToggleHandler;
		m_InvMap.Btn.OnClickEvent += OpenMapHandler;
		SetClueHandlersEnabled(true);
	}

	private void OnButtonsCollapsed () {
		// Only the toggle is reattached; map and clue handlers stay off while the bar is closed.
		m_InvToggle.Btn.OnClickEvent += ToggleHandler;
		foreach (TH_UIInventoryEntry iv in m_InvClues.Values) {
			iv.Go.SetActive(false);
		}
		m_InvMap.Go.SetActive(false);
	}

	private IEnumerator WaitAndCallCR (float delay, System.Action action) {
		yield return new WaitForSeconds(delay);
		action();
	}
}
