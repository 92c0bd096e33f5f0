/*
 * Oven goal variant. Tapping, which is enabled when the pan has items or the dish turns rotten,
 * slides the pan off screen and clears the goal. It then runs a timed oven sequence and slides the
 * pan back. The goal trigger is disabled from the slide-out until the slide-back finishes, so no
 * items can enter meanwhile. Each arriving ingredient plays one of two pan wobble animations.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(CH_Goal))]
public class CH_GoalOven : MonoBehaviour 
{
	#region Vars

	// Singleton method:
	private static CH_GoalPan m_Instance;

	public UISprite SprtOvenBg;
	
	/// <summary>
	/// Local x distance the pan slides right to leave the screen, and seconds the oven stays shut
	/// after closing.
	/// </summary>
	public float GoalOffScreenDistance = 400;
	public float OvenClosedDuration = 1.5f;
	
	private CH_Goal m_Goal;
	
	private Transform m_GrpPan;
	private float m_OriginalX;
	private float m_NewX;
	
	private Animation m_AnimPan;
	
	private CH_Tappable m_Tappable;
	private Collider m_GoalCollider;

	private ParticleSystem m_PSSmoke;
	#endregion
	#region Properties

	public static CH_GoalPan Instance
	{
		get
		{
			if(!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(CH_GoalPan)) as CH_GoalPan;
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
		
		m_GoalCollider = transform.FindChild("Trigger").GetComponent<Collider>();
		m_Tappable = GetComponentInChildren<CH_Tappable>();
		
		m_GrpPan = transform.FindChild("GrpPan");
		m_AnimPan = m_GrpPan.GetComponent<Animation>();
		
		m_Tappable.enabled = false;

		m_PSSmoke = transform.FindChild("PSSmoke").GetComponent<ParticleSystem>();

		
		m_Tappable.TapEvent += TapHandler;
		
		CH_Dish.Instance.RottenHitDishEvent += DishRottenHandler;
		CH_Dish.Instance.DishFullEvent += DishFullHandler;
		CH_Dish.Instance.DishFullOverEvent += DishFullOverHandler;
		
		CH_Dish.Instance.PanHasItemsEvent += PanHasItemsHandler;
		CH_Dish.Instance.PanEmptyEvent += PanEmptyHandler;
		
		m_Goal.FinishedRecipeEvent += HandleFinishedRecipeEvent;
		m_Goal.IngredientArrivedInGoalEvent += HandleIngredientArrivedInGoal;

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
		// Captures the pan's resting x, which both slide tweens use.
		m_OriginalX = m_GrpPan.localPosition.x;
	}
	
	private void HandleIngredientArrivedInGoal(CH_Ingredient ingredient)
	{
		// The integer Range excludes 4, giving 0 to 3, so CH_PanMove2 plays on about one arrival
		// in four.
		if (UnityEngine.Random.Range(0, 4) == 0)
		{
			m_AnimPan.Play("CH_PanMove2");
		}
		else
		{
			m_AnimPan.Play("CH_PanMove1");	
		}
		
	}
	
	#endregion
	#region Dish Events
	
	private void DishRottenHandler()
	{
		m_Tappable.enabled = true;
	}
	
	private void DishFullHandler()
	{}
	
	private void DishFullOverHandler()
	{}
	
	private void StartCashIn()
	{
		m_AnimPan.Stop();
		m_AnimPan.enabled = false; // causes error when starting tween
		
		
		CH_AudioManager.Instance.SendPan.AS.Play();
		
		// Slides the pan to the original x plus GoalOffScreenDistance, with local y set to 0, over
		// 0.3 s, then calls OnArrivedOffScreen on this object.
		iTween.MoveTo(m_GrpPan.gameObject, iTween.Hash("x", m_OriginalX + GoalOffScreenDistance, "y", 0, "islocal", true, "time", .3f, "oncompletetarget", gameObject, "oncomplete", "OnArrivedOffScreen"));
		
		m_Goal.ClearGoal();
		
		m_GoalCollider.enabled = false;
	}
	
	
	private void OnArrivedOffScreen()
	{
		m_AnimPan.enabled = true;
		m_AnimPan.Stop();
		
		m_Goal.ResetVisual();
		// Timeline after reaching off screen, with default values: close sound at 0.3 s, closed
		// sprite and smoke at 0.4 s, reopen and slide back at 0.4 + 1.5 = 1.9 s, and grease sound
		// at 2.0 s.
		WaitManager.Instance.WaitAndCall(0.3f, () =>
		{
			CH_AudioManager.Instance.OvenClose.AS.Play();
		});
		WaitManager.Instance.WaitAndCall(0.4f, () =>
		{
			SprtOvenBg.spriteName = "CH_tableCloseD7";
			m_PSSmoke.Play();
		});
		
		WaitManager.Instance.WaitAndCall(2f, () =>
		{
			CH_AudioManager.Instance.GreaseInPan.AS.Play ();
		});
		
		WaitManager.Instance.WaitAndCall(0.4f + OvenClosedDuration, () =>
		{
			SprtOvenBg.spriteName = "CH_table_backgroundD7";
			iTween.MoveTo(m_GrpPan.gameObject, iTween.Hash("x", m_OriginalX, "y", 0, "islocal", true, "time", .3f, "oncompletetarget", gameObject, "oncomplete", "OnSendFinished"));
			CH_AudioManager.Instance.OvenOpen.AS.Play();
		});
		
	}
	
	private void OnSendFinished() {

        // Re-opens the goal to items only once the pan is back at its resting x.
        m_GoalCollider.enabled = true;

    }
	
	private void PanHasItemsHandler()
	{
		m_Tappable.enabled = true;
	}
	
	private void PanEmptyHandler()
	{
		m_Tappable.enabled = false;
	}
	
	#endregion
	#region Pressable

	private void TapHandler()
	{
		// Disabled first so repeated taps cannot start a second send while one is running.
		m_Tappable.enabled = false;
		
		StartCashIn();
	}
	
	#endregion
}
