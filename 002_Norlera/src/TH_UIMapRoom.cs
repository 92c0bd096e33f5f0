/*
 * Drives one room button on the map. Awake caches the child tweens, the thunder sprite, the lock
 * panel, the button and the label. Show refreshes the locked or unlocked state and plays tween
 * group 0. Clicking an unlocked room other than the current one raises ZoomInStartEvent, plays
 * group 1, and raises ZoomInCompleteEvent after the longest group-1 duration. Hide plays every
 * tween backwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Norlera.Controller;

public class TH_UIMapRoom : MonoBehaviour 
{
	public RoomId Room;
	private UITweener[] m_Tweens;
	private GameObject m_Thunder;
	private RoomListController m_RoomListController;
	private UIButtonEvent m_Btn;
	private GameObject m_Lock;
	private UILabel m_Lbl;
	public event System.Action<RoomId> ZoomInStartEvent = (RoomId roomId) => {};
	public event System.Action<RoomId> ZoomInCompleteEvent = (RoomId roomId) => {};

	// Init
	private void Awake()
	{
		m_Tweens = GetComponentsInChildren<UITweener>();
		foreach(UITweener tween in m_Tweens)
		{
			tween.ResetVisual(false);
		}
		m_Thunder = transform.FindChild("SprtThunder").gameObject;
		// This is cached at Awake, so DataController's game data must already exist by then.
		m_RoomListController = DataController.Instance.GameData.AccountGlobalController.RoomListController;

		m_Btn = GetComponentInChildren<UIButtonEvent>();
		m_Lbl = GetComponentInChildren<UILabel>();
		m_Lock = transform.FindChild("PnlLock").gameObject;

		foreach(UITweener tween in m_Tweens)
		{
			tween.ResetVisual(false);
		}
	}

	// Private functions
	private void UpdateState()
	{
        //Tutorial Timeout. Barn
        bool lockedByTutorial = (Room != RoomId.Garden && DataController.Instance.GameData.AccountGlobalController.TutorialStep == 6);
        
        // During tutorial step 6 only the Garden, where step 7 starts, shows unlocked.
        bool unlocked = m_RoomListController.Room(Room).IsDiscovered && !lockedByTutorial;
		m_Lock.SetActive(!unlocked);
		m_Btn.GetComponent<UISprite>().alpha = (unlocked) ? 1f : TH_UIMap.DisabledAlpha;
		m_Lbl.alpha = (unlocked) ? 1f : TH_UIMap.DisabledAlpha;
		// Unsubscribing first means repeated Show calls never stack ClickHandler. Removing a
		// handler that isn't subscribed does nothing.
		m_Btn.OnClickEvent -= ClickHandler;

		if (unlocked)
		{
			// An unlocked current room shows the thunder sprite and stays unclickable. For a
			// locked room the thunder sprite is left as it was.
			bool on = m_RoomListController.CurrentRoom.Id == Room;
			m_Thunder.SetActive(on);
			if (!on)
			{
				m_Btn.OnClickEvent += ClickHandler;
			}
		}
	}

	// Public functions
	public void Show()
	{
		UpdateState();
		foreach(UITweener tween in m_Tweens)
		{
			if (tween.tweenGroup == 0)
			{
				tween.Play();
			}
		}
	}

	public void Hide()
	{
		// The lock panel is hidden at once rather than tweened out.
		m_Lock.SetActive(false);
		foreach(UITweener tween in m_Tweens)
		{
			tween.Play(false);
		}
	}

	// Private functions
	private void ClickHandler()
	{
		ZoomInStartEvent(Room);
		float delay = 0f;
		foreach(UITweener tween in m_Tweens)
		{
			if (tween.tweenGroup == 1)
			{
				// For example, group-1 tweens of 0.2 s and 0.4 s give a delay of 0.4. With no
				// group-1 tweens the delay stays 0.
				delay = Mathf.Max(delay, tween.duration);
				tween.Play();
			}
		}
		// The coroutine is started by its name string, so renaming WaitForZoomCompleteCR requires
		// changing this string too.
		StartCoroutine("WaitForZoomCompleteCR", delay);
	}

	private IEnumerator WaitForZoomCompleteCR(float duration)
	{
		yield return new WaitForSeconds(duration);
		ZoomInCompleteEvent(Room);
	}
}
