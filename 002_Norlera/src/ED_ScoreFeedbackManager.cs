/*
 * Runs a pool of PoolSize score popups created in Awake and keeps at most VisibleChainSize of them
 * shown per combo, in a first-in first-out queue. ShowFeedback takes a free popup, hides the
 * oldest once the queue overflows, and plays light and multiplier sounds. When ED_ScoreManager
 * reports the combo bar at 0 with a base score, every queued popup is hidden and a cash-in popup
 * appears above the player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ED_ScoreFeedbackManager : MonoBehaviour {

	public int VisibleChainSize = 3;
	public int PoolSize = 6;
	
	public GameObject ScoreFeedbackPrefab;
	
	ED_ScoreManager m_ScoreManager;
	
	List<ED_ScoreFeedback> m_ScoreFeedbackInstances;
	Queue<ED_ScoreFeedback> m_FeedbackQueue;
	
	int m_LastMultiplier;
	
	void Awake(){
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		m_ScoreManager = GetComponent<ED_ScoreManager>();
		m_ScoreManager.ComboBarChangedEvent += ComboBarChangedHandler;
		
		m_ScoreFeedbackInstances 	= new List<ED_ScoreFeedback>();
		m_FeedbackQueue 			= new Queue<ED_ScoreFeedback>();
		
		for (int i = 0; i < PoolSize; i++){
			GameObject go = (GameObject)Instantiate(ScoreFeedbackPrefab);
			go.transform.parent = transform;
			m_ScoreFeedbackInstances.Add(go.GetComponent<ED_ScoreFeedback>());
		}
	}
	
	void ComboBarChangedHandler (int cbValue){
		// BaseScore still holds the finished combo's value here, because the score manager clears
		// the bar before the base score.
		if (cbValue == 0 && m_ScoreManager.BaseScore > 0){
			while(m_FeedbackQueue.Count > 0){
				ED_ScoreFeedback feedbackToHide = m_FeedbackQueue.Dequeue();
				feedbackToHide.Hide();
			}
			Vector3 scorePosition = ED_Controller.Instance.PlayerPos() + new Vector3(0, 1.9f, -2f);
			GetFreeInstance().CashIn(scorePosition, m_ScoreManager.BaseScore, m_ScoreManager.Multiplier);
		}
	}
	
	ED_ScoreFeedback GetFreeInstance(){
		for(int i= 0; i < PoolSize; i++){
			if (!m_ScoreFeedbackInstances[i].enabled){
				return m_ScoreFeedbackInstances[i];
			}
		}
		// Returns null when every instance is showing. ShowFeedback then shows no popup; the
		// cash-in needs a free one, so the pool must be large enough for the chain plus popups
		// still fading out.
		return null;
	}
	
	public void ShowFeedback (Vector3 position){
		
		ED_ScoreFeedback scoreFeedback = GetFreeInstance();
		if (scoreFeedback != null){
			m_FeedbackQueue.Enqueue(scoreFeedback);
		}
		// For example, with VisibleChainSize 3 the fourth queued popup pushes out and hides the
		// first. A hidden popup stays enabled, and so stays busy, until its HideDuration ends.
		if (m_FeedbackQueue.Count > VisibleChainSize){
			ED_ScoreFeedback feedbackToHide = m_FeedbackQueue.Dequeue();
			feedbackToHide.Hide();
		}
		int multiplier = m_ScoreManager.Multiplier;
		bool multChanged = m_LastMultiplier != multiplier;
		m_LastMultiplier = multiplier;
		if (scoreFeedback != null){
			scoreFeedback.Show(position, m_ScoreManager.BaseScore, multiplier, multChanged);
		}
        ED_AudioManager.Instance.LightOn.AS.Play();
        if (multChanged && multiplier > 1) {
            ED_AudioManager.Instance.PlayMultiplier(multiplier);
        }
	}
	
	void ResetLevelHandler () {
		// Setting -1 makes the first popup after a reset count as a multiplier change.
		m_LastMultiplier = -1;
	}
}
