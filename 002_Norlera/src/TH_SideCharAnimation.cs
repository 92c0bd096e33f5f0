/*
 * Animates a side character between three looping clips whose names are set in the inspector.
 * Entering range plays idle, and leaving plays clue idle if HasClue is set, otherwise idle.
 * SetDiscovered swaps between the character and a question-mark child. The conversation events are
 * subscribed to, but their handlers do nothing.
 */
using UnityEngine;

[RequireComponent(typeof(TH_InteractiveItem))]
public class TH_SideCharAnimation : MonoBehaviour {
	public enum State {
		FirstCam,
		ClueIdle,
		Idle
	}

	public TH_Conversation Conversation;
	public GameObject Char;
	public string FirstCam;
	public string ClueIdle;
	public string Idle;


	[HideInInspector]
	public bool HasClue;

	TH_InteractiveItem m_InteractiveItem;
	Animation m_Animation;
	GameObject m_Questionmark;

	void Awake () {
		// Expects a direct child named "Questionmark".
		m_Questionmark = transform.FindChild("Questionmark").gameObject;

		m_InteractiveItem = GetComponent<TH_InteractiveItem>();

		m_InteractiveItem.InRangeEvent += InRangeHandler;
		m_InteractiveItem.OutOfRangeEvent += OutOfRangeHandler;

		Conversation.ConversationStartedEvent += ConversationStartedHandler;
		Conversation.ConversationEndedEvent += ConversationEndedHandler;

		m_Animation = Char.GetComponent<Animation>();
		// All three clips loop, so a crossfaded state keeps playing until another state is chosen.
		m_Animation[FirstCam].wrapMode = WrapMode.Loop;
		m_Animation[ClueIdle].wrapMode = WrapMode.Loop;
		m_Animation[Idle].wrapMode = WrapMode.Loop;

		HasClue = false;
	}


	/// <summary>
	/// Length in seconds of the FirstCam clip.
	/// </summary>
	public float IntroDuration {
		get {
			return m_Animation[FirstCam].length;
		}
	}

	public void SetDiscovered(bool isDiscovered) {
		Char.gameObject.SetActive(isDiscovered);
		m_Questionmark.gameObject.SetActive(!isDiscovered);
	}

	public void PlayState(State state) {
		switch(state) {
			case State.FirstCam:
				m_Animation.CrossFade(FirstCam);
				break;
			case State.ClueIdle:
				m_Animation.CrossFade(ClueIdle);
				break;
			case State.Idle:
				m_Animation.CrossFade(Idle);
				break;
			default:
				break;
		}
	}

	void InRangeHandler(TH_Tappable tappable) {
		PlayState(State.Idle);
	}

	void OutOfRangeHandler(TH_Tappable tappable) {
		if(HasClue) {
			PlayState(State.ClueIdle);
		} else {
			PlayState(State.Idle);
		}
	}

	void ConversationStartedHandler() {
	}

	void ConversationEndedHandler() {
	}
}
