/*
 * Shows one pooled score popup with a base score and an optional multiplier label. Awake sorts the
 * TwnParent tweeners by tweenGroup into normal (0), cash-in (1) and hide (2) sets. Show, CashIn
 * and Hide each play one set, and CashIn and Hide disable the component again after a delay. The
 * enabled flag marks the popup as busy for the pool that hands it out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ED_ScoreFeedback : MonoBehaviour {

	UILabel m_LblBaseScore;
	UILabel m_LblMultiplier;
	
	List<UITweener> m_TwnNormal;
	List<UITweener> m_TwnComplete;
	List<UITweener> m_TwnHide;
	
	public float ScoreDuration = 1.5f;
	public float HideDuration = 1.5f;
	
	void Awake(){
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		m_LblBaseScore = transform.FindChild("TwnParent").FindChild("LblBase").GetComponent<UILabel>();
		m_LblMultiplier = transform.FindChild("TwnParent").FindChild("LblMult").GetComponent<UILabel>();
		m_TwnNormal = new List<UITweener>();
		m_TwnComplete = new List<UITweener>();
		m_TwnHide = new List<UITweener>();
		UITweener[] tweeners = transform.FindChild("TwnParent").GetComponents<UITweener>();
		foreach (UITweener tweener in tweeners){
			if (tweener.tweenGroup == 0){
				m_TwnNormal.Add(tweener);
			}
			if (tweener.tweenGroup == 1){
				m_TwnComplete.Add(tweener);
			}
			if (tweener.tweenGroup == 2){
				m_TwnHide.Add(tweener);
			}
		}
	}
	
	public void Show (Vector3 position, int baseScore, int multiplier, bool multChanged){
		Setup(position, baseScore, multiplier, multChanged);	
		foreach(UITweener tweener in m_TwnNormal){
			tweener.Play(true);
		}
	}
	
	public void CashIn (Vector3 position, int baseScore, int multiplier) {
		Setup(position, baseScore, multiplier, true, true);
		foreach(UITweener tweener in m_TwnComplete){
			tweener.Play(true);
		}
		// The coroutine is started by name so ResetLevelHandler can stop it with StopCoroutine by
		// name.
		StartCoroutine("DisableAfterDelayCR", ScoreDuration);
	}
		
	void Setup (Vector3 position, int baseScore, int multiplier, bool multChanged, bool finished = false) {
		// Enabling here runs OnEnable, which reactivates the labels and resets every tweener
		// before the caller plays its set.
		enabled = true;
		transform.position = position;		
		if (finished){
			// The bracketed hex codes are NGUI colour markup, used to highlight a final score or a
			// changed multiplier.
			m_LblBaseScore.text = "[FFF36B]" + baseScore.ToString() + "[-]";
		} else {
			m_LblBaseScore.text = baseScore.ToString();
		}
		// Multipliers of 1 or less hide the multiplier label.
		if (multiplier > 1){
			
			m_LblMultiplier.enabled = true;
			
			if (multChanged){
				m_LblMultiplier.text = "[FFF36B] x" + multiplier.ToString() + "[-]";
			} else {
				m_LblMultiplier.text = "x" + multiplier.ToString();
			}
		} else {
			m_LblMultiplier.enabled = false;
		}
	}
	
	public void Hide(){
		foreach(UITweener tweener in m_TwnHide){
			tweener.Play(true);
		}
		StartCoroutine("DisableAfterDelayCR", HideDuration);
	}
	
	void OnEnable(){
		m_LblBaseScore.gameObject.SetActive(true);
		m_LblMultiplier.gameObject.SetActive(true);
		foreach(UITweener tweener in m_TwnNormal){
			tweener.ResetVisual(false);
		}
		foreach(UITweener tweener in m_TwnComplete){
			tweener.ResetVisual(false);
		}
		foreach(UITweener tweener in m_TwnHide){
			tweener.ResetVisual(false);
		}
	}
	
	void OnDisable(){
		m_LblBaseScore.gameObject.SetActive(false);
		m_LblMultiplier.gameObject.SetActive(false);
	}
	
	IEnumerator DisableAfterDelayCR (float delay) {
		yield return new WaitForSeconds(delay);
		enabled = false;
	}
	
	void ResetLevelHandler () {
		StopCoroutine("DisableAfterDelayCR");
		enabled=false;
	}
}
