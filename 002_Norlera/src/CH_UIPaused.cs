/*
 * Relays clicks on the continue, retry and exit buttons as its own events. Those events start as
 * empty delegates, so they can be raised with no subscribers. The audio and music toggles are
 * exposed for other scripts to hook.
 */
using UnityEngine;
using System;

public class CH_UIPaused : MonoBehaviour
{
	public GameObject BtnContinue;
	public GameObject BtnRetry;
	public GameObject BtnExit;

	public UIAudioToggle AudioToggle;
	public UIMusicToggle MusicToggle;

	public event Action BtnContinueEvent = delegate {};
	public event Action BtnRetryEvent = delegate {};
	public event Action BtnExitEvent = delegate {};

	private void Awake()
	{
		BtnContinue.GetComponent<UIButtonEvent>().OnClickEvent += delegate
		{
			BtnContinueEvent();
		};
		BtnRetry.GetComponent<UIButtonEvent>().OnClickEvent += delegate
		{
			BtnRetryEvent();
		};
		BtnExit.GetComponent<UIButtonEvent>().OnClickEvent += delegate
		{
			BtnExitEvent();
		};
	}

}
