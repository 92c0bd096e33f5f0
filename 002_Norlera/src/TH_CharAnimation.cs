/*
 * Switches a character's looping animation clips in response to a sibling TH_InteractiveItem's
 * range events and a TH_Conversation's start and end events. Each State maps to one inspector clip
 * name and is applied by crossfade. Range events do nothing until the FistIdle state has been
 * played once. After that, entering range shows Idle and leaving range shows FistIdle.
 */
using UnityEngine;

public class TH_CharAnimation : MonoBehaviour
{
	public TH_Conversation Conversation;

	public GameObject Char;

	public string FirstCam;
	public string FistIdle;
	public string Idle;
	public string Talk;

	TH_InteractiveItem m_InteractiveItem;

	bool m_IsFirstIdle;

	Animation m_Animation;

	public enum State
	{
		FirstCam = 0,
		FistIdle = 1,
		Idle = 2,
		Talk = 3,
	}

	void Awake()
	{
		m_InteractiveItem = GetComponent<TH_InteractiveItem>();
		m_InteractiveItem.InRangeEvent += InRangeHandler;
		m_InteractiveItem.OutOfRangeEvent += OutOfRangeHandler;

		m_Animation = Char.GetComponent<Animation>();

		Conversation.ConversationStartedEvent += ConversationStartedHandler;
		Conversation.ConversationEndedEvent += ConversationEndedHandler;

		// The Animation indexer needs each of the four names to be a clip on Char, or these lines
		// throw at Awake.
		m_Animation[FirstCam].wrapMode = WrapMode.Loop;
		m_Animation[FistIdle].wrapMode = WrapMode.Loop;
		m_Animation[Idle].wrapMode = WrapMode.Loop;
		m_Animation[Talk].wrapMode = WrapMode.Loop;

		m_IsFirstIdle = false;
	}

	public void PlayState(State state)
	{
		switch(state)
		{
		case State.FirstCam:
			m_Animation.CrossFade(FirstCam);
			break;
		case State.FistIdle:
			m_Animation.CrossFade(FistIdle);
			// This flag is never cleared here, so range switching stays on once FistIdle has
			// played.
			m_IsFirstIdle = true;
			break;
		case State.Idle:
			m_Animation.CrossFade(Idle);
			break;
		case State.Talk:
			m_Animation.CrossFade(Talk);
			break;
		default:
			break;
		}
	}

	void InRangeHandler(TH_Tappable tappable)
	{
		if(m_IsFirstIdle)
		{
			PlayState (State.Idle);
		}
	}

	void OutOfRangeHandler(TH_Tappable tappable)
	{
		if(m_IsFirstIdle)
		{
			PlayState (State.FistIdle);
		}
	}

	void ConversationStartedHandler()
	{
		PlayState (State.Talk);
	}

	void ConversationEndedHandler()
	{
		// Returns to Idle even if the player has already left range.
		PlayState (State.Idle);
	}
}
