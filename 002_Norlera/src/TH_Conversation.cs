/*
 * Relays the start and end of a conversation to subscribers. StartConversation and EndConversation
 * only raise their events, and Awake looks up the child camera and anchor point that callers read.
 */
using UnityEngine;
using System;

public class TH_Conversation : MonoBehaviour {

	public TH_TapItem Item;

	[HideInInspector]
	public Camera ConversationCamera;
	[HideInInspector]
	public Transform ThunderPos;

	/// <summary>
	/// Seeded with an empty handler, so raising it needs no null check even when nothing has
	/// subscribed.
	/// </summary>
	private event Action m_ConversationStartedEvent = () => {};
	public event Action ConversationStartedEvent {
		add { m_ConversationStartedEvent += value; }
		remove { m_ConversationStartedEvent -= value; }
	}

	private event Action m_ConversationEndedEvent = () => {};
	public event Action ConversationEndedEvent {
		add { m_ConversationEndedEvent += value; }
		remove { m_ConversationEndedEvent -= value; }
	}

	void Awake() {
		ConversationCamera = transform.FindChild("ConversationCamera").GetComponent<Camera>();

		ThunderPos = transform.FindChild("ThunderPos");
	}
	
	public void StartConversation() {
		m_ConversationStartedEvent();
	}

	public void EndConversation() {
		m_ConversationEndedEvent();
	}
}
