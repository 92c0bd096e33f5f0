using System;
using System.Collections.Generic;

using UnityEngine;

using static Norlera.Model.Chef;

public class CH_Spawner : MonoBehaviour
{
	// SINGLETON
	// Create a global instance
	static CH_Spawner m_Instance;
	/// <summary>
	/// The instance is found lazily on first access.
	/// </summary>
	public static CH_Spawner Instance {
		get {
			if (!m_Instance) {
				m_Instance = FindObjectOfType(typeof(CH_Spawner)) as CH_Spawner;
			}
			
			return m_Instance;
		}
	}
	void OnDestroy() 
	{
		// Cleared so the next access finds a newly loaded spawner rather than a destroyed one.
		m_Instance = null;
	}

	// VARIABLES
	
	// Determine the sceen on which the items are spawning. The manager will determine one random X coordinate for every spawn, based on these two variables
	// How far is the left spawn-border away from the y-axis of the scene?
	public float SpawnZoneBorderLeft = 300;
	// How far is the right spawn-border away from the y-axis of the scene (in the logic of division of 2 )
	public float SpawnZoneBorderRight = 300;
	// How fast are the items supposed to fall?
	Vector2 m_FallspeedRange = new Vector2(-4, -3);				
	
	// the maximum angular velocity of spawned items
	const float MaxAngularVelocity = 5f;
	
	/// The list of all ingredient-items that are active in the game 
	List<CH_Ingredient> m_IngredientsInGame;
	/// How many items of each ingredient type are in the game
	Dictionary<Ingredient, int> m_IngredientsInGameCount;
	
	/// The list of all special items (powerups, cutters, gears, ...) that are active in the game 
	List<CH_PooledRigidbody> m_SpecialInGame;
	
	Ingredient ComboIngredient;

	/// exclude the following ingredients from spawning (imitates the logic of a gamemodel
	/// and gets updated with a new spawnphase) 
	List<Ingredient> m_IgnoreItems;
	
	void Awake()
	{
		// CH_Recipe and CH_Dish instances must already exist when this Awake runs.
		CH_Recipe.Instance.NewRecipeLoadedEvent += HandleRecipeLoaded;

		// create instances of the stuff that was described above in <... VARIABLES>
		m_IngredientsInGame = new List<CH_Ingredient>();
		// Counts fresh items outside the pan per type. Keys exist only for ingredients from
		// GetIngredientsNeeded, so counting any other spawned type throws KeyNotFoundException.
		m_IngredientsInGameCount = new Dictionary<Ingredient, int>();
		m_SpecialInGame = new List<CH_PooledRigidbody>();

		// variable ComboIngredient is now equal to Newly incremented index
		CH_Dish.Instance.NewComboIndexEvent += (int index) => {
			UpdateComboState(CH_Recipe.Instance.Ingredients[index]);
		};
		// Variable Combo Ingredient is now set to Null (no combo)
		CH_Dish.Instance.ComboStoppedEvent += (int index) => {
			UpdateComboState(Ingredient.Invalid);
		};
		CH_Dish.Instance.DishFullEvent += () => {
			UpdateComboState(Ingredient.Invalid);
		};
	}
		
	void UpdateComboState (Ingredient newComboIngredient) 
	{
		// An unchanged combo ingredient changes no flames.
		if (newComboIngredient != ComboIngredient) {
			// stop the combo flame for the last combo Ingredient
			foreach (CH_Ingredient ingredient in m_IngredientsInGame) {
				
				// if the ingredient is not null
				if (ingredient != null) {
					// if that combo Ingredient is found to have the same type of ingredient object, turn off the combo sign
					// because the combo has ended...
					if (ingredient.IngredientData.IngredientType == ComboIngredient 
					    && !ingredient.IngredientData.IsRotten) {
						ingredient.StopCombo();
					}
					// ... and if the ingredient is of the new combo type, start the flames and "sign" it
					else if (ingredient.IngredientData.IngredientType == newComboIngredient 
					         && !ingredient.IngredientData.IsRotten) {
						ingredient.ActivateCombo();
					}
				}
			}
		}
		
		// Assigned after the loop, because the loop compares against the previous combo
		// ingredient.
		ComboIngredient = newComboIngredient;
	}

	void OnEnable() 
	{					
	}

	void OnDisable()  
	{
	}
	
	void HandleRecipeLoaded() 
	{
		// Counts restart with every recipe.
		m_IngredientsInGameCount.Clear();

		// start a count of zero for every ingredient needed in the dish
		List<Ingredient> ingrNeeded = CH_Recipe.Instance.GetIngredientsNeeded();

		foreach (Ingredient ing in ingrNeeded) {
			// Add throws on a duplicate key, so each needed ingredient must appear only once in
			// this list.
			m_IngredientsInGameCount.Add(ing, 0);
		}
	}
	
	public void TurnEverythingInto(CH_PooledRigidbody.Type type)
	{
		// Copied first, because spawning below adds to m_SpecialInGame and would break enumeration
		// of the live list.
		List<CH_PooledRigidbody> objectsOnScene = new List<CH_PooledRigidbody>();
		foreach (CH_Ingredient ingredient in m_IngredientsInGame) {
			objectsOnScene.Add(ingredient.GetComponent<CH_PooledRigidbody>());
		}
		objectsOnScene.AddRange(m_SpecialInGame);

		// Type.Ingredient means everything turns into ingredients. The ideal type is chosen once, so
		// all become the same ingredient.
		CH_IngredientData data = new CH_IngredientData(Ingredient.Invalid);
		if (type == CH_PooledRigidbody.Type.Ingredient) {
			data.IngredientType = SelectNextIdealItem();
		}
		
		foreach (CH_PooledRigidbody o in objectsOnScene) {
			bool spawnNew = true;
			// Ingredients already in the pan and powerups are
			// left alone.
			if (o.RBType == CH_PooledRigidbody.Type.Ingredient) {
				spawnNew = (o.GetComponent<CH_Ingredient>().CurrentState != CH_Ingredient.State.InPan);
			} 
			else {
				spawnNew = (o.RBType != CH_PooledRigidbody.Type.Powerup);
			}
			
			if (spawnNew) {
				if (type != CH_PooledRigidbody.Type.Ingredient) {
					// The replacement takes the old item's position and an upward velocity of 4
					// before the old item is ditched.
					SpawnPrbAt(type, (Vector2)o.transform.localPosition, Vector3.up * 4f);
				}
				else {
					SpawnIngredientAt(data, (Vector2)o.transform.localPosition, Vector3.up * 4f);
				}
				o.GetComponent<PoolComponent>().Ditch();
			}
		}
	}

	void OnResetDish()
	{
	}
	
	// Called from time to time in the spawnManager. updates the game every once in a while
	public void SetIngoreItems (List<Ingredient> ignoreItems) 
	{
		m_IgnoreItems = ignoreItems;
	}

	public void SpawnFromFridge(List<Ingredient> ingredients, Vector3 localPosition)
	{
		float locX = localPosition.x;
		float locY = localPosition.y;
		// locZ and locW are the x and y of the start velocity. Each next item is 60 units further
		// right, with velocity x 0.2 and y 0.5 lower, so the third starts at (2.6, 6.0). All of
		// them are rotten.
		float locZ = 3f;
		float locW = 7f;
		
		foreach (Ingredient ing in ingredients) {
			CH_IngredientData data = new CH_IngredientData(ing);
			data.IsRotten = true;
			Vector2 pos = new Vector2(locX, locY);
			
			SpawnIngredientAt(data, pos, new Vector3(locZ, locW, 0));
			
			locX += 60;
			locW -= 0.5f;
			locZ -= 0.2f;
		}
	}
	
	public CH_PooledRigidbody SpawnPowerup(Vector3 localPosition) 
	{
		return SpawnPrbAt(CH_PooledRigidbody.Type.Powerup,
		                  new Vector3(localPosition.x, localPosition.y, 0f),
		                  new Vector3(2f, 7f, 0f));
	}

	public CH_PooledRigidbody Spawn(SpawnType spawnType, bool boxed = false)
	{
		return Spawn(spawnType, RandomSpawnPosition(), Vector2.zero, boxed);
	}
	
	public CH_PooledRigidbody Spawn(SpawnType spawnType, Vector2 startPos, Vector2 velocity, bool boxed = false)
	{			
		if (boxed) {
			// A boxed item is always a package carrying spawnType, so the cutter's own start
			// position is not used in that case.
			CH_PooledRigidbody prb = SpawnPrbAt(CH_PooledRigidbody.Type.Package, startPos, velocity);
			prb.GetComponent<CH_Package>().ContentType = spawnType;
			return prb;
		}
		
		switch (spawnType) {
		case SpawnType.Cutter:
			// Cutters ignore startPos and enter from x -200, left of the scene, at a height kept
			// 100 units inside the top and bottom.
			return SpawnPrbAt(CH_PooledRigidbody.Type.Cutter,
			                  new Vector2(-200, UnityEngine.Random.Range(100, CH_ScaleInfo.SceneHeight - 100)),
			                  velocity);
		case SpawnType.OptimalGold:
			return SpawnIngredient(SelectNextIdealItem(), true, false, startPos, velocity).GetComponent<CH_PooledRigidbody>();
		case SpawnType.OptimalIngredient:
			return SpawnIngredient(SelectNextIdealItem(), GetGoldByLuck(), false, startPos, velocity)
				.GetComponent<CH_PooledRigidbody>();
		case SpawnType.RandomGold:
			return SpawnIngredient(GetRandomRecipeIngredient(), true, false, startPos, velocity).GetComponent<CH_PooledRigidbody>();
		case SpawnType.RandomIngredient:
			return SpawnIngredient(GetRandomRecipeIngredient(), GetGoldByLuck(), false, startPos, velocity)
				.GetComponent<CH_PooledRigidbody>();
		case SpawnType.Rotten:
			return SpawnIngredient(GetRandomRecipeIngredient(), false, true, startPos, velocity)
				.GetComponent<CH_PooledRigidbody>();
		case SpawnType.Gear:
			return SpawnPrbAt(CH_PooledRigidbody.Type.Gear, startPos, velocity)
				.GetComponent<CH_PooledRigidbody>();
		case SpawnType.SecretIngredient:
			return SpawnPrbAt(CH_PooledRigidbody.Type.SecretIngredient, startPos, velocity)
				.GetComponent<CH_PooledRigidbody>();
		case SpawnType.RandomUnwanted:
			return SpawnIngredient(SelectRandomUnwantedItem(), false, false, startPos, velocity).GetComponent<CH_PooledRigidbody>();
		default:
			break;
		}
		
		// Types without a case return null.
		return null;
	}

	bool GetGoldByLuck()
	{
		if (CH_Controller.Instance.UpgradeGoldFingerActive) {
			// Gives a 5% chance of gold, only while UpgradeGoldFingerActive is set.
			return UnityEngine.Random.Range(0f, 1f) < 0.05f;
		}
		
		return false;
	}

	public void SpawnBurst(SpawnType spawnType, int Amount, float interval, float spread, bool boxed)
	{
		// Items are placed from the centre minus half the spread, in steps of spread / Amount.
		// SceneWidth 1024, spread 400 and Amount 4 give x 312, 412, 512 and 612.
		float locX = CH_ScaleInfo.SceneWidth / 2 - spread / 2;
		float locY = CH_ScaleInfo.SceneHeight+200;
		
		for (int i = 0; i < Amount; i++) {
			// Declared inside the loop so each delayed call keeps its own x.
			float xVal = locX + ((i * spread) / Amount);
			// Item i waits i times interval, so the first one spawns without delay.
			WaitManager.Instance.WaitAndCall(i * interval,
			                                 () => {if (boxed) {
					Spawn(spawnType, new Vector2(xVal, locY), Vector2.zero, true);
				}
				else {
					Spawn(spawnType, new Vector2(xVal, locY), Vector2.zero, false);
				}
			},
			                                 false);
		}
	}

	CH_Ingredient SpawnIngredient(Ingredient ingType, bool golden, bool rotten, Vector2 spawnPos, Vector3 velocity)
	{
		CH_IngredientData data = new CH_IngredientData();
		data.IngredientType = ingType;
		data.IsRotten = rotten;
		data.IsGolden = golden;
		
		return SpawnIngredientAt(data, spawnPos, velocity);
	}
	
	Vector2 RandomSpawnPosition()
	{
		// x runs from SpawnZoneBorderLeft to SceneWidth minus twice SpawnZoneBorderRight.
		// SceneWidth 1024 with 300 and 300 gives 300 to 424.
		float xVal = UnityEngine.Random.Range(SpawnZoneBorderLeft, CH_ScaleInfo.SceneWidth - 2 * SpawnZoneBorderRight);
		// 200 units above the top, so items fall in from off-screen.
		float yVal = CH_ScaleInfo.SceneHeight + 200;	
		
		return new Vector2(xVal, yVal);
	}

	// spawns an ingredient from the pool at a scene position
	public CH_Ingredient SpawnIngredientAt(CH_IngredientData ingrData, Vector2 startPos, Vector3 startVelocity)
	{
		Ingredient ingrType = ingrData.IngredientType;
		
		// fetch the ingredient from the pool and put it on its start position
		GameObject go = CH_PoolManager.Instance.FetchIngredient(ingrType);		
		go.transform.localPosition = startPos;
		CH_Ingredient ingredient = go.GetComponent<CH_Ingredient>();						
		PoolComponent pc = go.GetComponent<PoolComponent>();
		
		// Set the ingredient into the game
		SetIngredientInGame(ingredient);

		// set the game to handle events: after deactivate (getting rid of the item), remove it entirely, also out of the ingredient in game
		Action enterPanHandler = null;
		Action deactivateHandler = null;
		deactivateHandler = () => {
			// Removes itself because pooled objects are reused, so a handler from an earlier life
			// does not run again.
			pc.DeactivateEvent -= deactivateHandler;
			ingredient.EnterPanEvent -= enterPanHandler;
			
			m_IngredientsInGame.Remove(ingredient);
			// if the ingredient was neither rotten nor in the cooking pan
			if (!ingredient.IngredientData.IsRotten && ingredient.CurrentState != CH_Ingredient.State.InPan) {				
				// Rotten items and items in the pan were already decremented by their own events.
				m_IngredientsInGameCount[ingredient.IngredientData.IngredientType]--;
			}
		};
		pc.DeactivateEvent += deactivateHandler;
				
		// rotten ingredients do not count, cured ones count again
		ingredient.EnterRottenEvent += () => {
			m_IngredientsInGameCount[ingrType]--;
		};
		ingredient.CuredFromRottenEvent += () => {
			m_IngredientsInGameCount[ingrType]++;
		};
		
		// decrement if ingredient enters pan
		enterPanHandler = () => {
			// Fires once per life, since entering the pan ends its count.
			ingredient.EnterPanEvent -= enterPanHandler;
			m_IngredientsInGameCount[ingrType]--;
		};
		ingredient.EnterPanEvent += enterPanHandler;
		
		// Rotten wins over golden.
		if (ingrData.IsRotten) {
			ingredient.SetRotten();
		}
		else if (ingrData.IsGolden) {
			ingredient.SetGolden();
		}
		
		// Only a non-rotten item of the combo type gets the combo flame at spawn.
		if (!ingredient.IngredientData.IsRotten && 
		    ingredient.IngredientData.IngredientType == ComboIngredient) {
			ingredient.ActivateCombo();
		}
		
		go.rigidbody.velocity = startVelocity;
		go.rigidbody.angularVelocity = new Vector3(0f, 0f, UnityEngine.Random.Range(-MaxAngularVelocity, MaxAngularVelocity));
		// Negative is downward, and each item gets a random cap between -4 and -3.
		go.GetComponent<LimitVelocity>().MaxFallspeed = UnityEngine.Random.Range(m_FallspeedRange.x, m_FallspeedRange.y);
		
		return ingredient;
	}
	
	void SetIngredientInGame (CH_Ingredient ingredient) 
	{
		m_IngredientsInGame.Add(ingredient);
		m_IngredientsInGameCount[ingredient.IngredientData.IngredientType]++;
	}
	
	// spawns a pooled rigidbody item (powerup, cutter, gear, ...) at a scene position
	public CH_PooledRigidbody SpawnPrbAt(CH_PooledRigidbody.Type type, Vector2 startPos, Vector3 startVelocity)
	{
		// Types without a case, such as Ingredient, fall back to the Powerup pool.
		CH_PoolManager.CH_PoolElement element = CH_PoolManager.CH_PoolElement.Powerup;
		
		// select the pool element by type		
		switch (type) {
		case CH_PooledRigidbody.Type.Powerup: element = CH_PoolManager.CH_PoolElement.Powerup;break;
		case CH_PooledRigidbody.Type.Cutter: element = CH_PoolManager.CH_PoolElement.Cutter;break;
		case CH_PooledRigidbody.Type.Gear: element = CH_PoolManager.CH_PoolElement.Gear;break;
		case CH_PooledRigidbody.Type.Fly: element = CH_PoolManager.CH_PoolElement.Fly;break;
		case CH_PooledRigidbody.Type.SecretIngredient: element = CH_PoolManager.CH_PoolElement.SecretIngredient;break;
		case CH_PooledRigidbody.Type.Package: element = CH_PoolManager.CH_PoolElement.Package;break;
		default: break;
		}
		
		// set the object as it had been spawned from the pool on the correct starting position and write down the component that just has been spawned
		GameObject go = CH_PoolManager.Instance.Fetch(element);
		go.transform.localPosition = startPos;
		CH_PooledRigidbody prb = go.GetComponent<CH_PooledRigidbody>();
		PoolComponent pc = go.GetComponent<PoolComponent>();
		
		// add the item into the list of items that are active in the fully game
		m_SpecialInGame.Add(prb);
		
		// remove the item from the list when it gets deactivated
		Action deactivateHandler = null;
		deactivateHandler = () => {
			pc.DeactivateEvent -= deactivateHandler;
			
			m_SpecialInGame.Remove(prb);
		};
		pc.DeactivateEvent += deactivateHandler;
		
		// set the velocity and angular velocity of the object if it is not kinematic
		if (!go.rigidbody.isKinematic) {
			// Kinematic bodies get no velocity or spin here.
			go.rigidbody.velocity = startVelocity;
			go.rigidbody.angularVelocity = new Vector3(0f, 0f, UnityEngine.Random.Range(-MaxAngularVelocity, MaxAngularVelocity));
		}
		
		return prb;
	}
	
	Ingredient SelectNextIdealItem()
	{
		Ingredient ingrType = Ingredient.Invalid;
		
		// switch calculation: wheter there is a combo or there is a missing item that needs to be in the recipe, calculate them all into "ingrType"
		if (CH_Dish.Instance.ComboActive) {
			// During a combo, the next recipe ingredient from the combo index is favoured.
			// Otherwise it is a missing dish ingredient.
			ingrType = NextForCombo();
		} 
		else {
			ingrType = NextRandomNeeded();
		}
		
		return ingrType;
	}

	Ingredient SelectRandomUnwantedItem()
	{
		// The int Range excludes its max, so every index can be picked. ExtraIngredients must not
		// be empty.
		return CH_Recipe.Instance.ExtraIngredients[UnityEngine.Random.Range(0, CH_Recipe.Instance.ExtraIngredients.Length)];
	}

	Ingredient NextForCombo()
	{
		// walk the recipe from the combo index on and return the first ingredient of which not enough items are in the game.
		// ignored ingredients are skipped; if all are present, a random recipe ingredient is returned
		Dictionary<Ingredient, int> ongoingCount = new Dictionary<Ingredient, int>();		
		
		// ongoingCount counts repeats, so an ingredient listed twice needs two in game. Example:
		// for recipe A, B, A with one A present, A passes and B is missing, so B is returned.
		for (int i = CH_Dish.Instance.ComboIndex; i < CH_Recipe.Instance.Ingredients.Length; i++) {
			Ingredient ingrType = CH_Recipe.Instance.Ingredients[i];
			
			// m_IgnoreItems must be set by a phase through SetIngoreItems before this runs, or
			// Contains throws on null.
			if (!m_IgnoreItems.Contains(ingrType)) {
				if (!ongoingCount.ContainsKey(ingrType)) {
					ongoingCount.Add(ingrType, 1);
				}
				else {
					ongoingCount[ingrType]++;
				}

				if (!IngredientExisting(ingrType, ongoingCount[ingrType])) {
					return ingrType;
				}
			}
		}
		
		return GetRandomRecipeIngredient();
	}

	// For the normal, non-combo food spawn, this covers: calculate how many items are still available, and if there are none, spawn the missing items left in the dish 
	Ingredient NextRandomNeeded()
	{
		// calculate the missing items in the dish: The dish need is calculateted by check for the quantity of items in the plate needed in the dish, but not available. So a new item is spawned
		Dictionary<Ingredient, int> ongoingCount = new Dictionary<Ingredient, int>();
		Ingredient ret = Ingredient.Invalid;
				
		// Uses the same per-repeat count as NextForCombo, over the whole dish need list.
		foreach (Ingredient ingrType in CH_Dish.Instance.IngredientsNeeded) {
			if (!m_IgnoreItems.Contains(ingrType)) {
				if (!ongoingCount.ContainsKey(ingrType)) {
					ongoingCount.Add(ingrType, 1);
				}
				else {
					ongoingCount[ingrType]++;
				}
				
				if (!IngredientExisting(ingrType, ongoingCount[ingrType])) {
					ret = ingrType;
					break;
				}
			}
		}
		
		// if nothing is missing, fetch a random ingredient from the recipe
		if (ret == Ingredient.Invalid) {
			ret = GetRandomRecipeIngredient();
		}
		
		return ret;
	}

	bool IngredientExisting(Ingredient ingrType, int amount)
	{
		// helper method to check whether at least this amount of the ingredient is in the game
		return m_IngredientsInGameCount[ingrType] >= amount;
	}
	
	/// <summary>
	/// Needs at least one recipe ingredient outside the ignore list. With none, Range(0, 0) returns
	/// 0 and indexing the empty list throws.
	/// </summary>
	Ingredient GetRandomRecipeIngredient()
	{
		// fetch some random item from the recipe and return it
		List<int> validIndices = new List<int>();
		
		// exclude ignored items
		for (int i = 0; i < CH_Recipe.Instance.Ingredients.Length; i++) {
			if (!m_IgnoreItems.Contains(CH_Recipe.Instance.Ingredients[i])) {
				validIndices.Add(i);
			}
		}
		
		// get some random ingredient from the recipe and return it
		int idx = validIndices[UnityEngine.Random.Range(0, validIndices.Count)];
		return CH_Recipe.Instance.Ingredients[idx];
	}
}
