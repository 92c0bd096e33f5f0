/*
 * Turns player trigger entries and exits into in-range and out-of-range events for the visual
 * components on the same object, and lets callers pause the highlight. Range is tracked even while
 * paused, but events are only raised while the component is enabled and unpaused. UnPauseHighlight
 * and OnEnable bring listeners back in line with the tracked state, and OnDisable tells them the
 * object is out of range.
 */
using System;
using UnityEngine;

public class TH_InteractiveItem : MonoBehaviour {

	public TriggerUpwards Trigger;
	public GameObject InteractionCircle;

	public bool AlwaysInteract;

	public TH_TapItem TapItem {
		get {
			return m_Tappable.TapItem;
		}
	}

	private TH_Tappable m_Tappable;
	private bool m_IsInRange;
	private bool m_IsPaused;
	/// <summary>
	/// Records whether the player was in range when the pause began; the unpause step uses it to
	/// choose which event to raise.
	/// </summary>
	private bool m_PausedInRange;

	/// <summary>
	/// Every event starts with an empty handler, so raising it never needs a null check.
	/// </summary>
	private event Action<TH_Tappable> m_InRangeEvent = (TH_Tappable obj) => {};
	public event Action<TH_Tappable> InRangeEvent {
		add { m_InRangeEvent += value; }
		remove { m_InRangeEvent -= value; }
	}
	
	private event Action<TH_Tappable> m_OutOfRangeEvent = (TH_Tappable obj) => {};
	public event Action<TH_Tappable> OutOfRangeEvent {
		add { m_OutOfRangeEvent += value; }
		remove { m_OutOfRangeEvent -= value; }
	}

	private event Action<TH_Tappable> m_PauseHighlightEvent = (TH_Tappable obj) => {};
	public event Action<TH_Tappable> PauseHighlightEvent {
		add { m_PauseHighlightEvent += value; }
		remove { m_PauseHighlightEvent -= value; }
	}
	
	private event Action<TH_Tappable> m_UnPauseHighlightEvent = (TH_Tappable obj) => {};
	public event Action<TH_Tappable> UnPauseHighlightEvent {
		add { m_UnPauseHighlightEvent += value; }
		remove { m_UnPauseHighlightEvent -= value; }
	}

	void Awake () 
	{
		m_Tappable = GetComponent<TH_Tappable>();

		Trigger.OnTriggerEnterEvent += TriggerEnterHandler;
		Trigger.OnTriggerExitEvent += TriggerExitHandler;

		m_IsInRange = false;
		m_IsPaused = false;
	}

	void TriggerEnterHandler (object sender, Collider other)
	{
		// With AlwaysInteract set, trigger contacts are ignored and the trigger produces no range
		// events.
		if(!AlwaysInteract && other.tag == "Player") {
			InRange();
		}
	}

	void TriggerExitHandler (object sender, Collider other)
	{
		if(!AlwaysInteract && other.tag == "Player") {
			OutOfRange();
		}
	}

	private void InRange() {
		m_IsInRange = true;
		if(enabled && !m_IsPaused)
			m_InRangeEvent(m_Tappable);
	}

	private void OutOfRange() {
		m_IsInRange = false;
		if(enabled && !m_IsPaused)
			m_OutOfRangeEvent(m_Tappable);
	}

	public void PauseHighlight() {
		if(!enabled)
			return;

		m_IsPaused = true;
		m_PausedInRange = m_IsInRange;
		if(InteractionCircle != null) {
			InteractionCircle.SetActive(false);
		}
		if(m_IsInRange)
			m_PauseHighlightEvent(m_Tappable);
	}

	public void UnPauseHighlight() {
		if(!enabled)
			return;

		m_IsPaused = false;
		if(InteractionCircle != null) {
			InteractionCircle.SetActive(true);
		}
		// Example: if the player was in range at the pause and still is, UnPauseHighlight is
		// raised. If the player entered during the pause, InRange is raised, because that entry
		// was suppressed. If the player is out of range at unpause, nothing is raised.
		if(m_IsInRange) {
			if(m_PausedInRange)
				m_UnPauseHighlightEvent(m_Tappable);
			else
				m_InRangeEvent(m_Tappable);
		}
	}

	void OnEnable() {
		//re-launch in range call
		if(m_IsInRange && !m_IsPaused)
			InRange();

	}

	void OnDisable() {
		//notify listeners as out of range; the range flag keeps tracking the trigger
		// Fires even when the player was not in range, so listeners must tolerate an out-of-range
		// event without a matching in-range one.
		m_OutOfRangeEvent(m_Tappable);
	}
}
