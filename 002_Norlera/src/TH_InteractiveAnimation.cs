/*
 * Plays a character's animations as the player comes into and leaves the range of the required
 * interactive item. Entering range cross-fades to the enter clip. Leaving cross-fades to the exit
 * clip, then back to the looping idle clip once the exit clip's length has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(TH_InteractiveItem))]
public class TH_InteractiveAnimation : MonoBehaviour {

	public GameObject Char;

	public string AnimIdle;
	public string AnimEnter;
	public string AnimExit;

	private TH_InteractiveItem m_InteractiveItem;
	private Animation m_Animation;


	void Awake () 
	{	
		m_InteractiveItem = GetComponent<TH_InteractiveItem>();
		m_InteractiveItem.InRangeEvent += InRangeHandler;
		m_InteractiveItem.OutOfRangeEvent += OutOfRangeHandler;

		m_Animation = Char.GetComponent<Animation>();

		m_Animation[AnimIdle].wrapMode = WrapMode.Loop;
		m_Animation[AnimEnter].wrapMode = WrapMode.Once;
		m_Animation[AnimExit].wrapMode = WrapMode.Once;
	}
	
	void Start () 
	{
	}

	void OnDestroy () {
	}

	private void InRangeHandler(TH_Tappable tappable) {
		if(gameObject.activeSelf) {
			m_Animation.CrossFade(AnimEnter);
		}
	}

	private void OutOfRangeHandler(TH_Tappable tappable) {
		if(gameObject.activeSelf) {
			m_Animation.CrossFade(AnimExit);
			// Waits exactly the exit clip's length, so the idle clip starts as the one-shot exit
			// clip finishes.
			StartCoroutine(PlayAnimAfterWait(m_Animation[AnimExit].length, AnimIdle));
		}
	}

	IEnumerator PlayAnimAfterWait(float duration, string animation) {
		yield return new WaitForSeconds(duration);
		m_Animation.CrossFade(animation);
	}
}
