/*
 * Builds and animates the recipe strip of ingredient slots. When a recipe loads, consecutive
 * identical ingredients are grouped into rows and one slot is created per recipe ingredient. Each
 * slot's list index equals that ingredient's recipe index, which the dish events index by. Dish
 * events then mark slots collected, reset, rotten or in combo, and a combo arrow slides beside the
 * row of the current combo slot. In first-in-order mode only the first slot stays visible until an
 * ingredient is scored.
 */
using UnityEngine;
using System.Collections.Generic;
using static Norlera.Model.Chef;

public class CH_UIRecipe : MonoBehaviour
{
	private const float ComboArrowXTarget = -190f;
	
	public float XStart;
	public float XSpacing;
	public float YStart;
	public float YSpacing;
	public Transform IngredientParent;
	public UISprite SprtComboArrow;

	private UITweener m_SprtComboTween;
	
	private List<CH_UIIngredientSlot> m_UIIngredients;

	private int m_LastComboIndex;

	/// <summary>
	/// Row number for each recipe ingredient index, filled in OnNewRecipeLoaded.
	/// </summary>
	private List<int> m_IndexRowLookup;
	
	private void Awake()
	{
		m_SprtComboTween = SprtComboArrow.GetComponent<UITweener>();
		m_UIIngredients = new List<CH_UIIngredientSlot>();

		CH_Dish.Instance.NewComboIndexEvent += NewComboIndex;
		CH_Dish.Instance.ComboStoppedEvent += StopCombo;
		CH_Dish.Instance.IngredientScoreEvent += IngredientScore;
		CH_Dish.Instance.IngredientRemovedEvent += IngredientRemoved;
		CH_Dish.Instance.RottenHitDishEvent += DishIsRotten;
		CH_Dish.Instance.DishResetEvent += OnDishReset;
		
		CH_Recipe.Instance.NewRecipeLoadedEvent += OnNewRecipeLoaded;

		// Loops the arrow tween: after playing forward it plays back, and after playing back it
		// waits 1.2 s and plays forward again.
		m_SprtComboTween.onFinished += delegate(UITweener tweener)
		{
			bool playOut = tweener.direction == AnimationOrTween.Direction.Forward;

			if(playOut)
			{
				tweener.Play(false);
			}
			else
			{
				WaitManager.Instance.WaitAndCall(1.2f, delegate
				{
					tweener.Play(true);
				}, false);
			}
		};
	}

	/// <summary>
	/// Needs at least one ingredient, since the first one seeds the row comparison. Slots from the
	/// previous recipe are destroyed before new ones are built.
	/// </summary>
	private void OnNewRecipeLoaded()
	{
		Ingredient last = CH_Recipe.Instance.Ingredients[0];

		foreach(CH_UIIngredientSlot oldSlot in m_UIIngredients)
		{
			Destroy(oldSlot.gameObject);
		}
		m_UIIngredients.Clear();

		m_IndexRowLookup = new List<int>(CH_Recipe.Instance.Ingredients.Length);

		int rowIndex = 0;
		// A new row starts whenever an ingredient differs from the one before it, e.g. A, A, B, A
		// gives rows 0, 0, 1, 2.
		foreach(Ingredient ingre in CH_Recipe.Instance.Ingredients)
		{
			if(last != ingre)
			{
				last = ingre;
				rowIndex++;
			}

			m_IndexRowLookup.Add(rowIndex);
		}

		// The last lookup entry is the highest row, so rows 0 through that row are built.
		for(int i = 0; i < m_IndexRowLookup[m_IndexRowLookup.Count - 1] + 1; i++)
		{
			AddRow(i);
		}

		if(CH_Controller.Instance.FirstInOrderActive)
		{
			HideAllButFirst();
		}

		// Places the arrow off-screen and clears the combo index, the same reset that disabling
		// the component does.
		OnDisable();
	}

	/// <summary>
	/// Also sets the controller's first-in-order flag, which later score and remove events check.
	/// </summary>
	private void HideAllButFirst()
	{
		CH_Controller.Instance.SetFirstInOrder(true);

		for(int i = 1; i < m_UIIngredients.Count; i++)
		{
			m_UIIngredients[i].Hide();
		}
	}

	private void ShowAllButFirst()
	{
		CH_Controller.Instance.SetFirstInOrder(false);

		for(int i = 1; i < m_UIIngredients.Count; i++)
		{
			m_UIIngredients[i].Show();
		}
	}
	
	/// <summary>
	/// A row's slots run right to left from XStart, each XSpacing further left, and each row sits
	/// YSpacing below the previous one.
	/// </summary>
	private void AddRow(int rowIndex)
	{
		int firstIndex = m_IndexRowLookup.FindIndex( e => e == rowIndex);
		int lastIndex = m_IndexRowLookup.FindLastIndex( e => e == rowIndex);

		float y = YStart - rowIndex * YSpacing;
		float x = XStart;

		Ingredient ingredient = CH_Recipe.Instance.Ingredients[firstIndex];

		for(int i = firstIndex; i <= lastIndex; i++)
		{
			GameObject uiIngredient = (GameObject)Instantiate(CH_UIIngredientManager.Instance.UIIngredientSlotPrefab);

			uiIngredient.transform.parent = IngredientParent;
			uiIngredient.transform.localScale = CH_UIIngredientManager.Instance.UIIngredientSlotPrefab.transform.localScale;
			
			CH_UIIngredientSlot slot = uiIngredient.GetComponent<CH_UIIngredientSlot>();

			slot.Setup(new Vector3(x, y), ingredient, CH_UIIngredientManager.Instance.GetUIScale(ingredient), CH_UIIngredientManager.Instance.GetUIAngle(ingredient));
			
			m_UIIngredients.Add(slot);

			x -= XSpacing;
		}
	}

	private void OnEnable()
	{
		m_SprtComboTween.enabled = true;
	}

	private void OnDisable()
	{
		SprtComboArrow.transform.localPosition = GetComboPosition(0, false);

		m_SprtComboTween.enabled = false;
		m_LastComboIndex = -1;
	}
	
	private void Start () 
	{

	}

	/// <summary>
	/// Visible puts the arrow at x -190 beside the row, hidden at x 200; y uses the same row
	/// spacing as AddRow.
	/// </summary>
	private Vector2 GetComboPosition(int index, bool visible)
	{
		return new Vector2( visible ? ComboArrowXTarget : 200f, YStart - index * YSpacing );
	}

	#region Callbacks

	/// <summary>
	/// Scoring any ingredient while first-in-order is active reveals the rest of the strip.
	/// </summary>
	private void IngredientScore(Ingredient ingredient, int freeIndex, bool isGolden)
	{
		m_UIIngredients[freeIndex].StartCollected(isGolden);

		if(CH_Controller.Instance.FirstInOrderActive)
		{
			ShowAllButFirst();
		}
	}

	private void IngredientRemoved(int index)
	{
		m_UIIngredients[index].Reset();

		// Hides the strip again only when first-in-order is enabled, not currently active, and the
		// removed slot belongs to the first row.
		if(CH_Controller.Instance.FirstInOrder && !CH_Controller.Instance.FirstInOrderActive && m_IndexRowLookup[index] == 0)
		{
			HideAllButFirst();
		}
	}
	
	/// <summary>
	/// A negative index ends the combo without touching a slot; the arrow then leaves from the last
	/// combo row, or row 0 if there is none. iTween calls OnComboArrowOffScreen by name when the
	/// slide ends, and that hides the sprite.
	/// </summary>
	private void StopCombo(int index)
	{
		int realIndex = index;

		if(index >= 0)
		{
			m_UIIngredients[index].StopCombo();
		}
		else if(m_LastComboIndex >= 0)
		{
			realIndex = m_LastComboIndex;
		}
		else
		{
			realIndex = 0;
		}

		Vector2 pos = GetComboPosition(m_IndexRowLookup[realIndex], false);

		iTween.MoveTo(SprtComboArrow.gameObject, iTween.Hash(	"x", pos.x,
																"y", pos.y,
																"islocal", true,
																"time", 0.4f,
																"oncompletetarget", gameObject,
																"oncomplete", "OnComboArrowOffScreen",
																"easetype", iTween.EaseType.easeOutBack
															));
		m_LastComboIndex = -1;
	}

	private void NewComboIndex(int index)
	{
		m_UIIngredients[index].StartCombo();

		// On a fresh combo the arrow is shown and snapped off-screen before it slides in.
		if(m_LastComboIndex == -1)
		{
			SprtComboArrow.enabled = true;
			SprtComboArrow.transform.localPosition = GetComboPosition(index, false);
		}
		
		// The arrow moves only when a combo begins or jumps to another row; consecutive slots in
		// one row leave it in place.
		if(m_LastComboIndex == -1 || m_IndexRowLookup[index] != m_IndexRowLookup[m_LastComboIndex])
		{
			Vector2 pos = GetComboPosition(m_IndexRowLookup[index], true);
		
			iTween.MoveTo(SprtComboArrow.gameObject, iTween.Hash(	"x", pos.x,
																	"y", pos.y,
																	"islocal", true,
																	"time", 0.4f,
																	"easetype", iTween.EaseType.easeOutBack
																));
		}
		
		m_LastComboIndex = index;
	}
	
	private void OnComboArrowOffScreen()
	{
		SprtComboArrow.enabled = false;
	}

	/// <summary>
	/// When first-in-order is enabled, the hidden slots are revealed so every slot can show the
	/// rotten state.
	/// </summary>
	private void DishIsRotten()
	{
		if(CH_Controller.Instance.FirstInOrder)
		{
			ShowAllButFirst();
		}

		foreach(CH_UIIngredientSlot slot in m_UIIngredients)
		{
			slot.StartRotten();
		}
	}

	/// <summary>
	/// Resets every slot, then hides all but the first again when first-in-order is enabled.
	/// </summary>
	private void OnDishReset()
	{
		foreach(CH_UIIngredientSlot slot in m_UIIngredients)
		{
			slot.Reset();
		}

		if(CH_Controller.Instance.FirstInOrder)
		{
			HideAllButFirst();
		}
	}

	#endregion
}
