/*
 * Holds the current recipe as a scene singleton: an ordered list of ingredient types plus extra
 * types. LoadRecipe either pulls both lists from the chef level data or takes them directly,
 * stores them and raises NewRecipeLoadedEvent, which CH_Dish uses to rebuild its slots.
 * GetIngredientsNeeded merges the two into a list with no duplicates.
 */
using UnityEngine;
using System.Collections.Generic;
using static Norlera.Model.Chef;

public class CH_Recipe : MonoBehaviour {
	
	/// <summary>
	/// Singleton instance used for quick access.
	/// </summary>
	private static CH_Recipe m_Instance;
	public static CH_Recipe Instance {
		get {
			if (!m_Instance) {
				m_Instance = FindObjectOfType(typeof(CH_Recipe)) as CH_Recipe;
			}
			return m_Instance;
		}
	}
	void OnDestroy() {
		m_Instance = null;
	}

	/// <summary>
	/// Has no default handler, so LoadRecipe needs at least one subscriber, such as CH_Dish, or the
	/// raise throws.
	/// </summary>
	public event System.Action NewRecipeLoadedEvent;

	/// <summary>
	/// The ingredients order.
	/// </summary>
	[HideInInspector]
	public Ingredient[] Ingredients;
	
	public Ingredient[] ExtraIngredients;

	public void LoadRecipe() {
		var chefData = DataController.Instance.GameData.ChefController.Level();
		LoadRecipe(chefData.Recipe.ToArray (),  chefData.ExtraIngredients.ToArray ());
	}

	public void LoadRecipe(Ingredient[] ingredients, Ingredient[] extraIngredients) {
		// The arrays are stored by reference.
		Ingredients = ingredients;
		ExtraIngredients = extraIngredients;
		NewRecipeLoadedEvent ();
	}
	
	void Awake () {
		
	}

	/// <summary>
	/// Keeps first-seen order with recipe types first. Example: recipe [Egg, Milk, Egg] and extras
	/// [Milk, Salt] give [Egg, Milk, Salt].
	/// </summary>
	public List < Ingredient > GetIngredientsNeeded () {
		List<Ingredient> result = new List<Ingredient>();
		foreach ( Ingredient ingredient in Ingredients){
			if ( !result.Contains( ingredient )){
				result.Add( ingredient );
			}
		}
		foreach ( Ingredient extraIngredient in ExtraIngredients){
			if ( !result.Contains( extraIngredient )){
				result.Add( extraIngredient );
			}
		}
		return result;
	}
}
