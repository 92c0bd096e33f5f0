/*
 * Re-raises the pause screen's continue, retry and exit clicks as its own events. They default to
 * empty delegates, so they can be raised with no subscribers.
 */
using UnityEngine;

public class ED_UIPaused : MonoBehaviour 
{
	public GameObject BtnContinue;
	public GameObject BtnRetry;
	public GameObject BtnExit;
	public UIAudioToggle AudioToggle;
	public UIMusicToggle MusicToggle;
	
	public event System.Action BtnContinueEvent = delegate {};
	public event System.Action BtnRetryEvent = delegate {};
	public event System.Action BtnExitEvent = delegate {};
	
	void Awake()
	{
		BtnContinue.GetComponent<UIButtonEvent>().OnClickEvent += delegate{
			BtnContinueEvent();
		};
		
		BtnRetry.GetComponent<UIButtonEvent>().OnClickEvent += delegate{
			BtnRetryEvent();
		};
		
		BtnExit.GetComponent<UIButtonEvent>().OnClickEvent += delegate{
			BtnExitEvent();
		};
	}
}
