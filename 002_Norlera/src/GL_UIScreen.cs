using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One screen of the garden_menu. Show activates it and plays its Tweens forward, Hide plays them
/// back and deactivates it; each raises its Start event at once and its Complete event when the
/// tweens are done (at once when there are none).
/// </summary>
public class GL_UIScreen : MonoBehaviour
{
	public UITweener[] Tweens = new UITweener[0];

	public event Action ShowStartEvent = delegate { };
	public event Action ShowCompleteEvent = delegate { };
	public event Action HideStartEvent = delegate { };
	public event Action HideCompleteEvent = delegate { };

	public void Show ()
	{
		gameObject.SetActive(true);
		StopCoroutine("TransitionCR");
		ShowStartEvent();
		StartCoroutine("TransitionCR", true);
	}

	public void Hide ()
	{
		HideStartEvent();
		if (gameObject.activeInHierarchy)
		{
			StopCoroutine("TransitionCR");
			StartCoroutine("TransitionCR", false);
		}
		else HideCompleteEvent();
	}

	IEnumerator TransitionCR (bool show)
	{
		foreach (UITweener t in Tweens) t.Play(show);
		while (Array.Exists(Tweens, t => t.enabled)) yield return null;
		if (show) ShowCompleteEvent();
		else
		{
			HideCompleteEvent();
			gameObject.SetActive(false);
		}
	}
}
