/*
 * Runs the goal's pan: a tap slides it off screen and clears the goal, then slides it back and
 * resets the goal's look. Dish events switch the tap target on when the pan has items or a rotten
 * item hits, and off when the pan empties. Arriving ingredients play a random pan clip, and
 * finished recipes go back to the goal for feedback. The two iTween moves chain through
 * OnArrivedOffScreen, which returns the pan to the x read in Start.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(CH_Goal))]
public class CH_GoalPan : MonoBehaviour
{
	public float GoalOffScreenDistance = 400f;
	
	private static CH_GoalPan m_Instance;
	private CH_Goal m_Goal;
	private Transform m_GrpPan;
	private float m_OriginalX;
	private Animation m_AnimPan;
	private CH_Tappable m_Tappable;
	private bool m_GoalClearEnabled;
	
	public static CH_GoalPan Instance
	{
		get
		{
			if (!m_Instance)
			{
				m_Instance = (CH_GoalPan)FindObjectOfType(typeof(CH_GoalPan));
			}
			return m_Instance;
		}
	}
	
	private void OnDestroy()
	{
		m_Instance = null;
	}
	
	/// <summary>
	/// Sets the flag and the tappable together; the dish handlers toggle the tappable directly, so
	/// the flag keeps only the last value set here.
	/// </summary>
	public bool GoalClearEnabled
	{
		get { return m_GoalClearEnabled; }
		set
		{
			m_GoalClearEnabled = value;
			m_Tappable.enabled = value;
		}
	}
	
	private void Awake()
	{
		m_Goal = GetComponent<CH_Goal>();
		m_Tappable = GetComponentInChildren<CH_Tappable>();
		m_GrpPan = transform.FindChild("GrpPan");
		m_AnimPan = m_GrpPan.GetComponent<Animation>();
		
		m_Tappable.enabled = false;
		m_Tappable.TapEvent += TapHandler;
		
		CH_Dish.Instance.RottenHitDishEvent += DishRottenHandler;
		CH_Dish.Instance.DishFullEvent += DishFullHandler;
		CH_Dish.Instance.DishFullOverEvent += DishFullOverHandler;
		CH_Dish.Instance.PanHasItemsEvent += PanHasItemsHandler;
		CH_Dish.Instance.PanEmptyEvent += PanEmptyHandler;
		
		m_Goal.FinishedRecipeEvent += HandleFinishedRecipeEvent;
		m_Goal.IngredientArrivedInGoalEvent += HandleIngredientArrivedInGoal;
	}
	
	private void HandleFinishedRecipeEvent(bool finished, bool comboFinish, bool allGold)
	{
		m_Goal.PlayFinishedFeedback(finished, comboFinish, allGold);
	}
	
	private void Start()
	{
		m_OriginalX = m_GrpPan.localPosition.x;
	}
	
	private void HandleIngredientArrivedInGoal(CH_Ingredient ingredient)
	{
		// Integer Random.Range excludes 4, so 0 comes up one time in four and plays CH_PanMove2.
		if (UnityEngine.Random.Range(0, 4) == 0)
			m_AnimPan.Play("CH_PanMove2");
		else
			m_AnimPan.Play("CH_PanMove1");
	}
	
	private void DishRottenHandler()
	{
		m_Tappable.enabled = true;
	}
	
	private void DishFullHandler()
	{
	}
	
	private void DishFullOverHandler()
	{
	}
	
	private void StartCashIn()
	{
		// Stopped and disabled so the clip cannot move GrpPan during the tween; OnArrivedOffScreen
		// re-enables it.
		m_AnimPan.Stop();
		m_AnimPan.enabled = false;
		m_GrpPan.localPosition = Vector3.zero;
		m_GrpPan.localRotation = Quaternion.identity;
		
		CH_AudioManager.Instance.SendPan.AS.Play();
		
		// With m_OriginalX 0 and the default 400, the pan moves to local x 400 in 0.3 s; ClearGoal
		// below runs at once, not after the move.
		iTween.MoveTo(m_GrpPan.gameObject, iTween.Hash(
			"x", m_OriginalX + GoalOffScreenDistance,
			"y", 0,
			"islocal", true,
			"time", 0.3f,
			"oncompletetarget", gameObject,
			"oncomplete", "OnArrivedOffScreen"));
		
		m_Goal.ClearGoal();
	}
	
	private void OnArrivedOffScreen()
	{
		m_AnimPan.enabled = true;
		m_AnimPan.Stop();
		
		iTween.MoveTo(m_GrpPan.gameObject, iTween.Hash(
			"x", m_OriginalX,
			"y", 0,
			"islocal", true,
			"time", 0.3f,
			"oncompletetarget", gameObject,
			"oncomplete", "OnSendFinished"));
		
		m_Goal.ResetVisual();
	}
	
	private void PanHasItemsHandler()
	{
		m_Tappable.enabled = true;
	}
	
	private void PanEmptyHandler()
	{
		m_Tappable.enabled = false;
	}
	
	private void TapHandler()
	{
		m_Tappable.enabled = false;
		StartCashIn();
	}
}
