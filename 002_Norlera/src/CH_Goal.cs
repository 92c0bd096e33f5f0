/*
 * Shared goal area whose sprite, arrow and ready label follow CH_Dish events (rotten, full, full
 * over, pan has items, pan empty). It forwards items entering the child TriggerUpwards as
 * EnterGoalEvent. It also relays recipe-finished and ingredient-arrived calls as events for
 * sibling goal variants, which react with their own animations and call back into
 * PlayFinishedFeedback, ClearGoal and ResetVisual. Awake subscribes through CH_Dish.Instance, so a
 * CH_Dish must be findable when this object wakes.
 */
using System;

using UnityEngine;

public class CH_Goal : MonoBehaviour 
{
	#region Vars

	// Singleton method:
	private static CH_Goal m_Instance;

	public UISprite SprtGoal;
	
	/// <summary>
	/// Arrow and goal tints for the three states: can send, dish full and ready, and rotten.
	/// </summary>
	public Color ArrowCanSend = Color.white;
	public Color ArrowReady = Color.green;
	public Color ArrowRotten = Color.red;
	public Color GoalStandard = Color.white;
	public Color GoalReady = Color.green;
	public Color GoalRotten = Color.red;
	
	public Transform CurrentPanCenter;
	
	private Transform m_GrpPan;
	private UISprite m_SprtArrow;
	private UILabel m_LblReady;
	private ParticleSystem m_PSRotten;
	
	private UITweener m_TweenComboFinish;
	private UITweener m_TweenGoldFinish;
	private UITweener m_TweenRicochet;
	
	private ParticleSystem m_PSDisorder;
	private ParticleSystem m_PSCombo;
	private ParticleSystem m_PSGoldCombo;
	
	#endregion
	#region Events

	/// <summary>
	/// Each event starts with an empty handler, so raising it needs no null check when nobody has
	/// subscribed.
	/// </summary>
	public event Action<CH_PooledRigidbody> EnterGoalEvent = (obj) => {};
	public event Action GoalClearedEvent = () => {};
	public event Action<CH_Ingredient> IngredientArrivedInGoalEvent = (ingredient) => {};
	public event FinishedRecipeAction FinishedRecipeEvent = (finished, comboFinish, allGold) => {};
	
	#endregion
	#region Properties

	public static CH_Goal Instance
	{
		get
		{
			if(!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(CH_Goal)) as CH_Goal;
			}
			
			return m_Instance;
		}
	}

	/// <summary>
	/// World position of CurrentPanCenter, captured once in Start.
	/// </summary>
	public Vector3 OriginalPanCenter { get; private set; }
	
	#endregion
	#region Unity Callbacks
	
	void OnDestroy()
	{
		m_Instance = null;
	}

	void Awake()
	{
		m_GrpPan = transform.FindChild("GrpPan");
		m_SprtArrow = transform.FindChild("SprtArrow").GetComponent<UISprite>();
		m_LblReady = transform.FindChild("LblReady").GetComponent<UILabel>();
		m_PSRotten = m_GrpPan.FindChild("PSRotten").GetComponent<ParticleSystem>();

		
		m_TweenComboFinish = transform.FindChild("LblComboFinish").GetComponent<UITweener>();
		m_TweenGoldFinish = transform.FindChild("LblAllGold").GetComponent<UITweener>();
		m_TweenRicochet = transform.FindChild("LblRicochet").GetComponent<UITweener>();
		
		m_PSDisorder = transform.FindChild("PS_Disorder").GetComponent<ParticleSystem>();
		m_PSCombo = transform.FindChild("PS_Combo").GetComponent<ParticleSystem>();
		m_PSGoldCombo = transform.FindChild("PS_GoldCombo").GetComponent<ParticleSystem>();

		
		// Advances every effect system by 0.2 seconds and then stops and clears it, so each one
		// starts idle and empty.
		m_PSDisorder.Simulate(0.2f, true);
		m_PSCombo.Simulate(0.2f, true);
		m_PSGoldCombo.Simulate(0.2f, true);
		m_PSRotten.Simulate(0.2f, true);
		
		m_PSDisorder.Stop();
		m_PSCombo.Stop();
		m_PSGoldCombo.Stop();
		
		m_PSDisorder.Clear();
		m_PSCombo.Clear();
		m_PSGoldCombo.Clear();
		
		// Both finish labels start disabled, and the arrow and ready label start hidden until a
		// dish event shows them.
		m_TweenComboFinish.enabled = false;
		m_TweenGoldFinish.enabled = false;
		
		m_SprtArrow.enabled = false;
		m_LblReady.enabled = false;
		
		m_PSRotten.Stop();
		m_PSRotten.Clear();
		
		CH_Dish.Instance.RottenHitDishEvent += DishRottenHandler;
		CH_Dish.Instance.DishFullEvent += DishFullHandler;
		CH_Dish.Instance.DishFullOverEvent += DishFullOverHandler;
		
		CH_Dish.Instance.PanHasItemsEvent += PanHasItemsHandler;
		CH_Dish.Instance.PanEmptyEvent += PanEmptyHandler;
		
		// Goal hits arrive through the TriggerUpwards child rather than through a trigger callback
		// on this object.
		GetComponentInChildren<TriggerUpwards>().OnTriggerEnterEvent += OnGoalTriggerEnterHandler;
	}
	
	void Start()
	{
		OriginalPanCenter = CurrentPanCenter.position;
	}
	
	#endregion

	#region Public Methods
	
	/// <summary>
	/// Only raises the event; the feedback itself is played by listeners such as the milkshake and
	/// oven goals, which call PlayFinishedFeedback.
	/// </summary>
	public void FinishedRecipe(bool finished, bool comboFinish, bool allGold)
	{
		FinishedRecipeEvent(finished, comboFinish, allGold);
	}
	
	public void PlayRicochet()
	{
		// Resets before playing, so a repeated ricochet restarts the tween from its beginning.
		m_TweenRicochet.Reset();
		m_TweenRicochet.Play(true);
	}
	
	/// <summary>
	/// The label tweens depend only on their own flags, while the particles and sound pick exactly
	/// one tier. For example, finished with combo but without gold shows the combo label, plays
	/// PS_Combo and plays SendCombo; not finished plays only the incomplete sound.
	/// </summary>
	public void PlayFinishedFeedback(bool finished, bool comboFinish, bool allGold)
	{
		if(comboFinish)
		{
			PlayComboFinish();
		}
		
		if(allGold)
		{
			PlayAllGold();
		}
		
		if(finished && allGold && comboFinish)
		{
			m_PSGoldCombo.Play();
			CH_AudioManager.Instance.SendComboGold.AS.Play();
		}
		else if(finished && (allGold || comboFinish))
		{
			m_PSCombo.Play();
			CH_AudioManager.Instance.SendCombo.AS.Play();
		}
		else if(finished)
		{
			m_PSDisorder.Play();
			CH_AudioManager.Instance.SendComplete.AS.Play();
		}
		else
		{
			CH_AudioManager.Instance.SendIncomplete.AS.Play();
		}
	}
	
	#endregion
	#region Private Methods
	
	/// <summary>
	/// Plays the combo label forward after 0.2 seconds; the finish handler then reverses it.
	/// </summary>
	private void PlayComboFinish()
	{
		m_TweenComboFinish.delay = 0.2f;
		m_TweenComboFinish.onFinished += OnComboTweenFinished;
		m_TweenComboFinish.Play(true);
	}
	
	/// <summary>
	/// Unsubscribes itself so the reverse play does not call it again, then plays backward after a
	/// 0.5 second delay.
	/// </summary>
	private void OnComboTweenFinished(UITweener tweener)
	{
		m_TweenComboFinish.onFinished -= OnComboTweenFinished;
		m_TweenComboFinish.delay = 0.5f;
		m_TweenComboFinish.enabled = false;
		m_TweenComboFinish.Play(false);
	}
	
	private void PlayAllGold()
	{
		// Same forward-then-reverse pattern as the combo label, but with no delay on the way in.
		m_TweenGoldFinish.delay = 0;
		m_TweenGoldFinish.onFinished += OnGoldTweenFinished;
		m_TweenGoldFinish.Play(true);
	}
	
	private void OnGoldTweenFinished(UITweener tweener)
	{
		m_TweenGoldFinish.onFinished -= OnGoldTweenFinished;
		m_TweenGoldFinish.delay = 0.5f;
		m_TweenGoldFinish.enabled = false;
		m_TweenGoldFinish.Play(false);
	}
	
	private void GoalHit(CH_PooledRigidbody prb)
	{
		EnterGoalEvent(prb);
	}
	
	public void IngredientArrivedInGoal(CH_Ingredient ingredient)
	{
		IngredientArrivedInGoalEvent(ingredient);
	}
	
	#endregion
	#region Dish Events
	
	/// <summary>
	/// Turns the goal and arrow to the rotten colours, shows the arrow, hides the ready label and
	/// starts the rotten smoke; ResetVisual is what stops that smoke again.
	/// </summary>
	private void DishRottenHandler()
	{
		SprtGoal.color = GoalRotten;
		m_SprtArrow.color = ArrowRotten;
		m_SprtArrow.enabled = true;
		m_LblReady.enabled = false;
		
		m_PSRotten.Play();
	}
	
	/// <summary>
	/// Recolours the arrow without enabling it, so the arrow only appears if another handler has
	/// already shown it.
	/// </summary>
	private void DishFullHandler()
	{
		SprtGoal.color = GoalReady;
		m_SprtArrow.color = ArrowReady;
		m_LblReady.enabled = true;
	}
	
	private void DishFullOverHandler()
	{
		SprtGoal.color = GoalStandard;
		m_LblReady.enabled = false;
	}
	
	/// <summary>
	/// Hides the arrow and ready label and notifies listeners; colours and rotten particles are
	/// left for ResetVisual.
	/// </summary>
	public void ClearGoal()
	{
		m_LblReady.enabled = false;
		m_SprtArrow.enabled = false;
		
		GoalClearedEvent();
	}
	
	public void ResetVisual()
	{
		SprtGoal.color = GoalStandard;
		
		m_PSRotten.Stop();
		m_PSRotten.Clear();
	}
	
	private void PanHasItemsHandler()
	{
		m_SprtArrow.color = ArrowCanSend;
		m_SprtArrow.enabled = true;
	}
	
	private void PanEmptyHandler()
	{
		m_SprtArrow.enabled = false;
	}
	
	#endregion
	#region Collision Enter
	
	private void OnGoalTriggerEnterHandler(object sender, Collider other)
	{
		if(other.gameObject.tag == "CH_Item")
		{
			// As in the fridge, the tagged collider's parent is expected to carry the pooled body.
			var prb = other.transform.parent.GetComponent<CH_PooledRigidbody>();
			
			GoalHit(prb);
		}
	}
	
	#endregion
}
