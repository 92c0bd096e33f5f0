/*
 * Milkshake goal variant. A filled milk sprite rises by 1/recipe length for each arriving
 * ingredient and falls by the same step when a fly takes one. Holding the blender drains the
 * sprite to zero, and reaching zero cashes in and clears the goal. m_CurrentFullHeight is the
 * target level, while the sprite's fillAmount is the displayed level. iTween value tweens named
 * "MilkRefill" and "MilkRunEmpty" move between the two through OnFillUpdate.
 */
using System;
using UnityEngine;

public class CH_GoalMilkshake : MonoBehaviour 
{
	#region Vars

	// Singleton method:
	private static CH_GoalMilkshake m_Instance;
	
	private CH_Goal m_Goal;
	
	private Transform m_GrpPan;
	private UISpriteAnimation m_AnimMilk;
	private UIFilledSprite m_SprtMilk;
	private CH_Pressable m_Pressable;
	
	/// <summary>
	/// Target fill in the 0–1 range of fillAmount; the displayed fill tweens toward it.
	/// </summary>
	private float m_CurrentFullHeight;
	private float m_MilkHeightStep;
	private bool m_Rotten;
	
	/// <summary>
	/// Seconds to drain a full cup while blending; RottenDuration replaces it when the dish is
	/// rotten, and RefillDuration sets seconds per full cup of refill.
	/// </summary>
	public float MixDuration = 1.5f;
	public float RottenDuration = 0.5f;
	public float RefillDuration = 0.5f;
	


	#endregion
	#region Properties

	public static CH_GoalMilkshake Instance
	{
		get
		{
			if(!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(CH_GoalMilkshake)) as CH_GoalMilkshake;
			}
			
			return m_Instance;
		}
	}
	
	#endregion
	#region Unity Callbacks
	
	void OnDestroy()
	{
		m_Instance = null;
	}
	
	void Awake()
	{
		m_Goal = GetComponent<CH_Goal>();
		
		m_GrpPan = transform.FindChild("GrpPan");
		m_SprtMilk = m_GrpPan.FindChild("GrpMixer").FindChild("SprtAnimMilk").GetComponent<UIFilledSprite>();
		m_AnimMilk = m_SprtMilk.GetComponent<UISpriteAnimation>();
		
		m_Pressable = GetComponentInChildren<CH_Pressable>();
		
		m_Pressable.PressStartEvent += PressStartHandler;
		m_Pressable.PressEndEvent += PressEndHandler;
		
		CH_Dish.Instance.RottenHitDishEvent += DishRottenHandler;
		CH_Dish.Instance.DishFullEvent += DishFullHandler;
		CH_Dish.Instance.DishFullOverEvent += DishFullOverHandler;
		
		CH_Dish.Instance.PanHasItemsEvent += PanHasItemsHandler;
		CH_Dish.Instance.PanEmptyEvent += PanEmptyHandler;
		
		CH_Dish.Instance.FlyTakesIngredientEvent += FlyTakesIngredienHandler;
		
		// The blender cannot be pressed at game start until the pan reports items.
		CH_Controller.Instance.GameStartedEvent += () =>
		{
			m_Pressable.enabled = false;
		};
		
		CH_Recipe.Instance.NewRecipeLoadedEvent += () =>
		{
			// One ingredient's share of the cup, e.g. a four-ingredient recipe gives 0.25.
			m_MilkHeightStep = 1f / CH_Recipe.Instance.Ingredients.Length;
		};
		
		m_Goal.FinishedRecipeEvent += HandleFinishedRecipeEvent;
		m_Goal.IngredientArrivedInGoalEvent += HandleIngredientArrivedInGoal;
		
		m_SprtMilk.fillAmount = 0;
		
		m_AnimMilk.enabled = false;
		
		m_Rotten = false;


	}
	
	#endregion
	#region Event Handlers
	
	private void HandleFinishedRecipeEvent(bool finished, bool comboFinish, bool allGold)
	{
		m_Goal.PlayFinishedFeedback(finished, comboFinish, allGold);
	}
	
	#endregion
	#region Unity Callbacks
	
	void Start()
	{
	}
	
	private void HandleIngredientArrivedInGoal(CH_Ingredient ingredient)
	{
		var originalFullHeight = m_CurrentFullHeight;
		
		m_CurrentFullHeight += m_MilkHeightStep;
		
		// If the display had not reached the old target, because a tween or drain was running, it
		// snaps to the new target and stops the tweens, blender sound and animation. The refill
		// that follows then has zero length.
		if(m_SprtMilk.fillAmount != originalFullHeight)
		{
			m_SprtMilk.fillAmount = m_CurrentFullHeight;
			iTween.Stop(gameObject);
			CH_AudioManager.Instance.BlenderOn.AS.Stop();
			m_AnimMilk.enabled = false;
		}

		ingredient.Hide();

		// Otherwise the fill animates up one step, e.g. 0.25 × 0.5 s = 0.125 s with the default
		// RefillDuration.
		AnimateToCurrentHeight();
		
		// Each arrival moves the milk colour halfway toward the ingredient colour, so later
		// ingredients tint it more.
		m_SprtMilk.color = Color.Lerp(m_SprtMilk.color, ingredient.IngredientColor, 0.5f);
	}
	
	// Update cup appearance if ingredient has flown back
	private void FlyTakesIngredienHandler(CH_Ingredient ingredient)
	{
		if(iTween.Count(gameObject) > 0)
		{
			iTween.Stop(gameObject);
		}
		
		m_CurrentFullHeight -= m_MilkHeightStep;

		AnimateToCurrentHeight();
	}
	
	#endregion
	#region Dish Events
	
	private void DishRottenHandler()
	{
		if(iTween.Count(gameObject) > 0)
		{
			iTween.Stop(gameObject);
		}
		
		m_Rotten = true;
		m_Pressable.enabled = true;
		// A rotten hit sets the target to a full cup, tints it toward green and enables the
		// blender so the player can drain it away.
		m_CurrentFullHeight = 1;
		
		m_SprtMilk.color = Color.Lerp(m_SprtMilk.color, Color.green, 0.5f);
		
		AnimateToCurrentHeight();
	}
	
	private void DishFullHandler()
	{}
	
	private void DishFullOverHandler()
	{}
	
	/// <summary>
	/// Resets the target level, colour and rotten flag, then clears the goal and its visuals.
	/// </summary>
	private void StartCashIn()
	{
		m_Rotten = false;
		m_CurrentFullHeight = 0;
		
		m_SprtMilk.color = Color.white;
		
		m_Goal.ClearGoal();
		m_Goal.ResetVisual();
	}
	
	private void PanHasItemsHandler()
	{
		m_Pressable.enabled = true;
	}
	
	private void PanEmptyHandler()
	{
		m_Pressable.enabled = false;
	}
	
	#endregion
	#region Pressable

	private void PressStartHandler()
	{
		CH_AudioManager.Instance.BlenderOn.AS.Play();
		
		// Drain time scales with the current fill, e.g. 0.75 × 1.5 s = 1.125 s normally, or 0.75 ×
		// 0.5 s when rotten.
		var durationMod = m_Rotten ? RottenDuration : MixDuration;
		
		m_AnimMilk.enabled = true;
		
		if(iTween.Count(gameObject) > 0)
		{
			// Only the refill tween is stopped, so the drain starts from wherever the displayed
			// fill currently is.
			iTween.StopByName("MilkRefill");
		}
		
		iTween.ValueTo(gameObject, iTween.Hash("name", "MilkRunEmpty", "from", m_SprtMilk.fillAmount, "to", 0, "time", m_SprtMilk.fillAmount * durationMod, "onupdate", "OnFillUpdate", "oncomplete", "OnMilkRunEmptyComplete"));
	}

	private void OnMilkRunEmptyComplete()
	{
		m_AnimMilk.enabled = false;
		
		StartCashIn();
	}
	
	private void OnFillUpdate(float val)
	{
		m_SprtMilk.fillAmount = val;
	}
	
	private void PressEndHandler()
	{
		CH_AudioManager.Instance.BlenderOn.AS.Stop();
		
		m_AnimMilk.enabled = false;
		
		if(iTween.Count(gameObject) > 0)
		{
			iTween.StopByName("MilkRunEmpty");
		}
		
		// Releasing part-way through a drain refills toward the target; at zero the drain has
		// completed and cash-in has already run.
		if(m_SprtMilk.fillAmount > 0 && m_SprtMilk.fillAmount < m_CurrentFullHeight)
		{
			AnimateToCurrentHeight();
		}
	}

	private void AnimateToCurrentHeight()
	{
		// Tween time is proportional to the distance, e.g. going from 0.25 to 0.75 takes 0.5 × 0.5
		// s = 0.25 s.
		var heightDiff = Mathf.Abs(m_SprtMilk.fillAmount - m_CurrentFullHeight);
		
		iTween.ValueTo(gameObject, iTween.Hash("name", "MilkRefill", "from", m_SprtMilk.fillAmount, "to", m_CurrentFullHeight, "time", heightDiff * RefillDuration, "onupdate", "OnFillUpdate", "oncomplete", "OnMilkRefillComplete"));
	}

	private void OnMilkRefillComplete()
	{}
	
	#endregion
}
