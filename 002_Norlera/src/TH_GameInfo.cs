/*
 * Shows localized info messages one at a time from a queue, each sliding in and out with a child
 * tween, with an optional button beside it. Display queues an entry and starts PlayQueueCR unless
 * it is already running. The coroutine shows each entry for its duration plus the tween time, then
 * hides it. An entry with a negative duration stays up and ends the coroutine, and the next
 * Display hides it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TH_GameInfo : MonoBehaviour {
	public class TH_GameInfoEntry {
		public string		Key;
		public float		Duration;
		public System.Action	BtnHandler;

		public TH_GameInfoEntry (string key, float duration, System.Action btnHandler) {
			Key = key;
			Duration = duration;
			BtnHandler = btnHandler;
		}
	}

	public enum ButtonType {
		None,
		Next,
		Close,
		Play
	}

	private static TH_GameInfo m_Instance = null;
	public static TH_GameInfo Instance {
		get {
			// Unity's overloaded bool check also treats a destroyed instance as missing, so the
			// lookup runs again once the old one is gone.
			if(!m_Instance) {
				m_Instance =
					FindObjectOfType(typeof(TH_GameInfo))
					as TH_GameInfo;
			}
			return m_Instance;
		}
	}

	void OnDestroy () {
		Destroy(m_Instance);
		m_Instance = null;
	}

	private Queue<TH_GameInfoEntry> m_MsgQueue;
	private TH_GameInfoEntry m_LastEntry;
	private UITweener m_Tween;
	private UILocalize m_LclMsg;
	private UILabel m_LblBtn;
	private GameObject m_Btn;
	private float twnDuration;
	private bool m_IsQueuePlaying;
	private string m_LastKey;
	private bool m_HideRemaining;

	private UISprite m_BtnIcon;

	void Awake () {
		m_MsgQueue = new Queue<TH_GameInfoEntry>();
		m_IsQueuePlaying = false;
		m_HideRemaining = false;
		m_Tween = GetComponentInChildren<UITweener>();
		m_Tween.ResetVisual(false);
		twnDuration = m_Tween.duration;
		m_LclMsg = transform.FindChild("Grp").FindChild("Lbl").GetComponent<UILocalize>();
		m_LblBtn = transform.FindChild("Grp").FindChild("LblBtn").GetComponent<UILabel>();
		m_Btn = transform.FindChild("Grp").FindChild("Btn").gameObject;
		m_Btn.GetComponent<UIButtonEvent>().OnClickEvent += ButtonClickHandler;

		m_BtnIcon = transform.FindChild("Grp").FindChild("SprtIconBtn").GetComponent<UISprite>();
	}

	public void Hide () {
		// Stopping by name works only because Display starts the coroutine with the same string.
		StopCoroutine("PlayQueueCR");
		m_Tween.Play(false);
		m_LastKey = string.Empty;
		m_IsQueuePlaying = false;
		m_MsgQueue.Clear();
	}

	public void Display (string key, ButtonType buttonType, System.Action action = null) {
		Display(key, -1f, buttonType, action);
	}

	public void Display (string key, float duration = -1) {
		Display(key, duration, ButtonType.None, null);
	}

	private void Display (string key, float duration, ButtonType buttonType, System.Action action) {
		// Skips a key equal to the last one queued. m_LastKey is cleared when the queue ends or
		// the panel closes, and after that the same key can show again.
		if (key.Equals(m_LastKey)) return;

		m_LastKey = key;
		m_MsgQueue.Enqueue(new TH_GameInfoEntry(key, duration, action));
		SetButtonState(buttonType);

		if (!m_IsQueuePlaying) StartCoroutine("PlayQueueCR");
	}

	private void SetButtonState (ButtonType buttonType) {
		switch (buttonType) {
			case ButtonType.None:
				m_Btn.SetActive(false);
				m_BtnIcon.enabled = false;
				m_LblBtn.gameObject.SetActive(false);
				break;

			case ButtonType.Close:
				m_Btn.SetActive(true);
				m_BtnIcon.enabled = false;
				m_LblBtn.gameObject.SetActive(true);
				m_LblBtn.text = "X";
				break;

			case ButtonType.Next:
				m_Btn.SetActive(true);
				m_BtnIcon.enabled = false;
				m_LblBtn.gameObject.SetActive(true);
				m_LblBtn.text = ">";
				break;

			case ButtonType.Play:
				m_Btn.SetActive(true);
				m_BtnIcon.enabled = true;
				m_LblBtn.gameObject.SetActive(false);
				break;
		}
	}
	
	private void ButtonClickHandler () {
		// Clicks do nothing while the queue runs. Once it has stopped, as with a message left up
		// by a negative duration, a click hides the panel and runs that entry's handler.
		if (m_IsQueuePlaying) return;
		m_Tween.Play(false);
		m_LastKey = string.Empty;
		m_IsQueuePlaying = false;
		if (m_LastEntry.BtnHandler != null) m_LastEntry.BtnHandler();
	}

	private IEnumerator PlayQueueCR () {
		m_IsQueuePlaying = true;
		while (m_MsgQueue.Count > 0) {
			if (!m_HideRemaining) {
				m_LastEntry = m_MsgQueue.Dequeue();
				m_LclMsg.key = m_LastEntry.Key;
				m_LclMsg.Localize();
				m_Tween.Play(true);
				// For example, Display(a) then Display(b, 3): a stays up and the loop breaks. The
				// second call restarts the coroutine, which hides a, waits twnDuration, then shows
				// b for 3 + twnDuration seconds before hiding it.
				if (m_LastEntry.Duration < 0f) {
					m_HideRemaining = true;
					break;
				} else {
					yield return new WaitForSeconds(m_LastEntry.Duration + twnDuration);
				}
			} else {
				m_HideRemaining = false;
			}
			m_Tween.Play(false);
			yield return new WaitForSeconds(twnDuration);
		}
		m_LastKey = string.Empty;
		m_IsQueuePlaying = false;
	}
}
