/*
 * Models the dish being built in the pan. Items reported by CH_Goal's enter event go through
 * m_ItemHitHandler, which the two-state machine points at the Active or Rotten handler set. In
 * Active, wanted ingredients fill recipe slots and an in-order combo is tracked. Three collections
 * must stay in step: m_IngredientsInDish with one slot per recipe entry, m_IngredientsNeeded with
 * the types still missing, and m_IngredientsInPan with the pooled objects on screen. A goal clear
 * scores the slots into CH_SessionDataLevel, and ResetRecipe then restores Active with empty
 * collections. A rotten hit switches to Rotten, which voids the current dish until the next reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using static Norlera.Model.Chef;

/// <summary>
/// Carries the ingredient type, the dish slot it filled and whether that copy was golden.
/// </summary>
public delegate void IngredientScoreAction ( Ingredient ingredient , int freeIndex , bool isGolden );

[Serializable]
public class CH_IngredientData: ICloneable{
		
	public Ingredient IngredientType;
	public IngredientFlags IngredientFlags;

	public CH_IngredientData(Ingredient ingredientType){
		IngredientType = ingredientType;
		IngredientFlags = IngredientFlags.None;
	}

	/// <summary>
	/// Creates an empty slot with no flags.
	/// </summary>
	public CH_IngredientData() : this(Ingredient.None){
	}

	/// <summary>
	/// The setter changes only the Gold bit and leaves the other flags as they are.
	/// </summary>
	public bool IsGolden{
		get{
			return (IngredientFlags & IngredientFlags.Gold) == IngredientFlags.Gold;
		}
		set{
			if (value){
				IngredientFlags |= IngredientFlags.Gold;
			}
			else{
				IngredientFlags &= ~IngredientFlags.Gold;	
			}
		}
	}

	public bool IsRotten{
		get{
			return (IngredientFlags & IngredientFlags.Rotten) == IngredientFlags.Rotten;
		}
		set{
			if (value){
				IngredientFlags |= IngredientFlags.Rotten;
			}
			else{
				IngredientFlags &= ~IngredientFlags.Rotten;	
			}
		}
	}

	/// <summary>
	/// Returns a separate instance, so flag changes on a dish slot, such as EnterRotten marking it
	/// rotten, do not reach the flying ingredient's own data.
	/// </summary>
	public object Clone(){
		return new CH_IngredientData(){
			IngredientType = this.IngredientType ,
			IngredientFlags = this.IngredientFlags
		};
	}
}

public class CH_Dish : MonoBehaviour {
	
	/// <summary>
	/// Singleton instance used for quick access.
	/// </summary>
	private static CH_Dish m_Instance;
	/// <summary>
	/// The bool test on a UnityEngine.Object also treats a destroyed instance as missing, so a new
	/// lookup runs after the old dish is destroyed.
	/// </summary>
	public static CH_Dish Instance {
		get {
			if (!m_Instance) {
				m_Instance = FindObjectOfType(typeof(CH_Dish)) as CH_Dish;
			}
			return m_Instance;
		}}
	void OnDestroy() {
		m_Instance = null;
	}

	/// <summary>
	/// Triggers when a combo ends.
	/// </summary>
	public event Action<int> ComboStoppedEvent = delegate{};

	/// <summary>
	/// Triggers when the combo index changes.
	/// </summary>
	public event Action<int> NewComboIndexEvent = delegate{};

	/// <summary>
	/// Triggers when a rotten ingredient hits the dish.
	/// </summary>
	public event Action RottenHitDishEvent = delegate{};
	
	/// <summary>
	/// Triggers when it works on an ingredient in the pan.
	/// </summary>
	public event IngredientScoreAction IngredientScoreEvent = delegate{};
	
	/// <summary>
	/// Triggers when the some ingredient has left the pan.
	/// </summary>
	public event Action<int> IngredientRemovedEvent = delegate{};
	
	/// <summary>
	/// Triggers when the pan is full.
	/// </summary>
	public event Action DishFullEvent = delegate{};
	
	/// <summary>
	/// Triggers when the pan gets completely empty after having been full.
	/// </summary>
	public event Action DishFullOverEvent = delegate{};
	
	/// <summary>
	/// Triggers when a reset happens.
	/// </summary>
	public event Action DishResetEvent = delegate{};
	
	/// <summary>
	/// Triggers when the score changes.
	/// </summary>
	public event Action ScoreChangedEvent = delegate{};

	/// <summary>
	/// Triggers when the pan has food.
	/// </summary>
	public event Action PanHasItemsEvent = delegate{};

	/// <summary>
	/// Triggers when the pan gets empty.
	/// </summary>
	public event Action PanEmptyEvent = delegate {};
	
	/// <summary>
	/// Triggers when a fly takes away an ingredient.
	/// </summary>
	public event Action<CH_Ingredient> FlyTakesIngredientEvent = delegate {};
	
	/// <summary>
	/// Starts as an empty delegate, and each state's exit sets it back to one, so OnItemHit can
	/// invoke it at any time without a null check.
	/// </summary>
	private Action<CH_PooledRigidbody> m_ItemHitHandler = delegate{};
	
	private SimpleStateMachine < State > m_StateMachine;
	
	/// <summary>
	/// Recipe types not yet in the dish; duplicates are kept, so a recipe that lists Egg twice
	/// needs two Eggs.
	/// </summary>
	private List < Ingredient > m_IngredientsNeeded;
	/// <summary>
	/// Indexed like CH_Recipe.Ingredients; slot i can only hold the recipe's type at i.
	/// </summary>
	private List < CH_IngredientData > m_IngredientsInDish;
	/// <summary>
	/// Kept in arrival order; RemoveLastIngredient pops its end.
	/// </summary>
	private List < CH_Ingredient > m_IngredientsInPan;
	
	private bool m_ComboActive = true;
	public bool FoodInDish = false;
	
	/// <summary>
	/// Gets the current state of the state machine.
	/// </summary>
	public State CurrentState { get { return m_StateMachine.CurrentState; }}
	
	/// <summary>
	/// Combo index.
	/// </summary>
	public int ComboIndex { get; private set;}
	
	/// <summary>
	/// Sets and gets if the combo is active.
	/// </summary>
	public bool ComboActive {
		get {
			return m_ComboActive;
		}
		private set {
			// Only a change from true to false fires ComboStoppedEvent, marks the session combo as
			// broken and sets ComboIndex to -1; setting false twice fires once, and setting true
			// fires nothing.
			bool previousValue = m_ComboActive;
			m_ComboActive = value;
			if ( previousValue != m_ComboActive && !m_ComboActive ){
				ComboStoppedEvent( ComboIndex );
				CH_SessionDataLevel.ComboAliveFromStart = false;
				ComboIndex = -1;
			}
		}
	}
	
	/// <summary>
	/// Gets the ingredients needed.
	/// </summary>
	public List<Ingredient> IngredientsNeeded {get{
			return m_IngredientsNeeded;	}}
	
	/// <summary>
	/// Unity method, tasks initiated during awakening.
	/// </summary>
	void Awake () {
		// The other two collections are built in ResetIngredientCollections once a recipe exists.
		m_IngredientsInPan = new List<CH_Ingredient>();
		
		m_StateMachine = new SimpleStateMachine< State >();
		m_StateMachine.AddState( State.Active , new SimpleState(EnterActive , ExitActive ));
		m_StateMachine.AddState( State.Rotten , new SimpleState(EnterRotten , ExitRotten ));
		m_StateMachine.Initialize( State.Active );
		
		// CH_Goal and CH_Recipe must be findable in the scene when Awake runs.
		CH_Goal.Instance.EnterGoalEvent += OnItemHit;
		CH_Goal.Instance.GoalClearedEvent += OnGoalCleared;

		CH_Recipe.Instance.NewRecipeLoadedEvent += OnNewRecipeLoaded;
	}

	void OnNewRecipeLoaded() {
		ResetIngredientCollections ();
	}
	
	void OnEnable () {
		// Rebuilds the slots from whatever recipe CH_Recipe currently holds.
		ResetRecipe();
	}
	
	void OnDisable () {

	}
	
	void ResetIngredientCollections(){
		// Example: recipe [Egg, Milk, Egg] gives needed [Egg, Milk, Egg] and three empty slots.
		m_IngredientsNeeded = new List<Ingredient>(CH_Recipe.Instance.Ingredients);
		m_IngredientsInDish = new List<CH_IngredientData>();
		for (int i = 0; i < CH_Recipe.Instance.Ingredients.Length; i++){
			m_IngredientsInDish.Add(new CH_IngredientData());
		}
	}
	
	/// <summary>
	/// Invoked when the goal has been cleared.
	/// </summary>
	void OnGoalCleared () {
		CH_AudioManager.Instance.RecipeReady.AS.Stop();
		// A rotten dish scores nothing and just resets.
		if ( m_StateMachine.CurrentState == State.Rotten){
			ResetRecipe();
			return;
		}
		int amountGolden = 0;
		int ingredientsCollected = 0;
		foreach ( CH_IngredientData ingredientData in m_IngredientsInDish){
			if ( ingredientData.IngredientType != Ingredient.None ){
				ingredientsCollected++;
				if ( ingredientData.IsGolden ){
					amountGolden++;
				}
			}
		}
		// Slots can only hold their own recipe type, so a count equal to the recipe length means
		// every slot is filled.
		bool fullDishAchieved = ingredientsCollected == CH_Recipe.Instance.Ingredients.Length;
		bool comboBonusAchieved = ComboActive && ingredientsCollected == CH_Recipe.Instance.Ingredients.Length;
		// Requires every slot golden, which implies a full dish.
		bool goldBonusAchieved = amountGolden == CH_Recipe.Instance.Ingredients.Length;
		
		// Example: 4 slots all filled, 2 golden, combo still active: 4*5+2*5=30, plus 5 for full
		// is 35, doubled for combo is 70; with all 4 golden it is 45, doubled twice to 180.
		int score = ingredientsCollected * 5 + amountGolden * 5;
		
		if ( fullDishAchieved ){
			CH_SessionDataLevel.DishesCompleted ++;
			score += 5;
		}
		if ( comboBonusAchieved ){
			score *= 2;
		}
		if ( goldBonusAchieved ){
			score *= 2;
		}

		CH_SessionDataLevel.TotalScore += score;

		Vector3 scorePos = (Vector3)CH_ScaleInfo.WorldToLBScene(CH_Controller.Instance.ScoreTarget.position);
		
		if ( CH_Controller.Instance.UpgradeFridgeActive && fullDishAchieved ){
			// The time gain equals the collected count, shown near the score position.
			CH_Controller.Instance.ChangeTime( ingredientsCollected , scorePos - new Vector3( -50f , -100f , 0f));
		}

		if ( comboBonusAchieved && goldBonusAchieved ) {
			CH_SessionDataLevel.NumComboGold++;
			DataController.Instance.GameData.ChefController.CheckRealtimeAchievement( Norlera.Controller.AchievementId.CH_GoldCombo );
		}
		CH_Goal.Instance.FinishedRecipe( fullDishAchieved , comboBonusAchieved , goldBonusAchieved );

		ScoreChangedEvent();
		
		CH_PoolManager.Instance.SpawnFeedbackScore( scorePos , score );
		ResetRecipe();
	}
	
	
	void ResetRecipe(){
		// The switch runs first so the handler is Active again before the pan and slots are
		// cleared.
		m_StateMachine.SwitchState(State.Active);
		EmptyPan();
		ResetIngredientCollections();
		// Setting true never fires ComboStoppedEvent, so a reset does not count as a broken combo;
		// the index is set to 0 right after because a stopped combo left it at -1.
		ComboActive = true;
		ComboIndex = 0;
		DishResetEvent();
		NewComboIndexEvent( ComboIndex );
	}

	void EmptyPan(){
		// An already empty pan raises no PanEmptyEvent.
		if ( m_IngredientsInPan.Count > 0 ){
			foreach ( CH_Ingredient ingredient in m_IngredientsInPan ){
				ingredient.gameObject.GetComponent<PoolComponent>().Ditch();
			}
			
			m_IngredientsInPan = new List<CH_Ingredient>();
			FoodInDish = false;
			PanEmptyEvent();
		}
	}
	
	public void OnItemHit ( CH_PooledRigidbody item ) {
		m_ItemHitHandler( item );
	}
	
	/// <summary>
	/// Undoes the most recent ingredient for a fly. It returns a None-typed placeholder when no
	/// non-rotten slot is filled. Otherwise it ends the combo, returns the slot's type to the
	/// needed list, empties the slot and ditches the newest pan object. If that empties the pan,
	/// the whole recipe resets. The returned object is the removed slot instance, which the dish no
	/// longer references.
	/// </summary>
	CH_IngredientData RemoveLastIngredient (){
		int lastOkIndex = LastValidIndex();
		if ( lastOkIndex == -1 ){
			return new CH_IngredientData( Ingredient.None );
		}
		// Checked before the slot is cleared, so DishFullOverEvent fires only when a full dish
		// loses an item.
		if ( IngredientsCollected() == CH_Recipe.Instance.Ingredients.Length ){
			DishFullOverEvent();
		}
		IngredientRemovedEvent( lastOkIndex );
		ComboActive = false;
		CH_IngredientData dataDeleted = m_IngredientsInDish[lastOkIndex];
		m_IngredientsNeeded.Add( dataDeleted.IngredientType );
		m_IngredientsInDish[lastOkIndex] = new CH_IngredientData( Ingredient.None );
		
		m_IngredientsInPan[m_IngredientsInPan.Count - 1].GetComponent<PoolComponent>().Ditch();
		m_IngredientsInPan.RemoveAt( m_IngredientsInPan.Count - 1 );
		if ( m_IngredientsInPan.Count == 0){
			ResetRecipe();
		}
		
		return dataDeleted;
	}

	/// <summary>
	/// Returns the highest filled, non-rotten slot, or -1. Example: slots [Tomato, None, Cheese]
	/// give 2. In Rotten state every filled slot is rotten, so it returns -1.
	/// </summary>
	int LastValidIndex(){
		int result = -1;
		for ( int i = 0 ; i < m_IngredientsInDish.Count ; ++i){
			if ( m_IngredientsInDish[i].IngredientType != Ingredient.None && !m_IngredientsInDish[i].IsRotten){
				result = i;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Example: recipe [Egg, Milk, Egg] with slot 0 filled gives 2 for Egg. The only caller first
	/// checks that m_IngredientsNeeded holds the type, which implies a matching empty slot while
	/// the collections stay in step.
	/// </summary>
	int FirstFreeIndex ( Ingredient ingrType ){
		for ( int i = 0 ; i < m_IngredientsInDish.Count ; ++i){
			if ( CH_Recipe.Instance.Ingredients[i] == ingrType && m_IngredientsInDish[i].IngredientType == Ingredient.None ){
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Counts filled slots, rotten ones included.
	/// </summary>
	int IngredientsCollected(){
		int result = 0;
		for ( int i = 0 ; i < m_IngredientsInDish.Count ; ++i){
			if ( m_IngredientsInDish[i].IngredientType != Ingredient.None ){
				result ++;
			}
		}
		return result;
	}
	
	void EnterActive (){
		m_ItemHitHandler = OnItemHitActive;
	}
	
	void ExitActive (){
		m_ItemHitHandler = delegate{};
	}
	
	/// <summary>
	/// Packages cost time; powerups, gears and secret ingredients are only ditched here; other
	/// types are ignored.
	/// </summary>
	void OnItemHitActive ( CH_PooledRigidbody item ) {
		switch ( item.RBType ){
			case CH_PooledRigidbody.Type.Ingredient:
				HandleIngredientHitActive( item );
				break;
			case CH_PooledRigidbody.Type.Fly:
				HandleFlyHit( item );
				break;
			case CH_PooledRigidbody.Type.Powerup:
			case CH_PooledRigidbody.Type.Gear:
			case CH_PooledRigidbody.Type.SecretIngredient:
				HandleGoodHit( item );
				break;
			case CH_PooledRigidbody.Type.Package:
				HandleBadHit( item );
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Handles an ingredient reaching the pan in Active state: a rotten one voids the dish, a
	/// wanted one fills a slot, and any other is ditched with a time penalty.
	/// </summary>
	void HandleIngredientHitActive ( CH_PooledRigidbody item ) {
		CH_Ingredient ingredient = item.GetComponent<CH_Ingredient>();
		if ( ingredient.IngredientData.IsRotten ){
			CH_Controller.Instance.ChangeTime( -2 , ingredient.transform.localPosition );
			ingredient.gameObject.GetComponent<PoolComponent>().Ditch();
			CH_AudioManager.Instance.RottenPan.AS.Play();
			// EnterRotten marks the filled slots rotten and empties the pan.
			m_StateMachine.SwitchState(State.Rotten);
			RottenHitDishEvent();
			return;
		}
		
		// While FirstInOrderActive is set, any type other than the recipe's first entry is
		// rejected.
		bool firstInOrderThere = CH_Controller.Instance.FirstInOrderActive && ingredient.IngredientData.IngredientType != CH_Recipe.Instance.Ingredients[0];
		// DoughBall is accepted only once GetDoughReady returns true; other types need no check.
		bool readyForPan = ingredient.IngredientData.IngredientType != Ingredient.DoughBall || ingredient.GetDoughReady();
		
		if ( m_IngredientsNeeded.Contains( ingredient.IngredientData.IngredientType ) && !firstInOrderThere && readyForPan){
			// The filled count is the recipe position the combo expects next. For recipe [A, B, C]
			// with one slot filled, B keeps the combo and C breaks it. The type is still needed,
			// so a free slot exists and the index stays below the recipe length.
			int collectedIndex = IngredientsCollected();
			if ( ComboActive && CH_Recipe.Instance.Ingredients[collectedIndex] != ingredient.IngredientData.IngredientType){
				ComboActive = false;
			}
			
			// The ComboActive test comes first, so a ComboIndex of -1 is never used as an array
			// index. The index stops at Length-1: for a three-item recipe it goes 0, 1, 2 and
			// stays 2.
			if ( ComboActive && CH_Recipe.Instance.Ingredients[ComboIndex] == ingredient.IngredientData.IngredientType && ComboIndex < CH_Recipe.Instance.Ingredients.Length - 1){
				ComboIndex++;
				NewComboIndexEvent(ComboIndex);
			}

			// Checked before the Add below, so this fires only for the first ingredient in an
			// empty pan.
			if (m_IngredientsInPan.Count == 0) {
				FoodInDish = true;
				PanHasItemsEvent ();
			}

			int index = FirstFreeIndex( ingredient.IngredientData.IngredientType );
			// Stores a copy so the slot's flags are independent of the flying object.
			m_IngredientsInDish[index] = (CH_IngredientData)ingredient.IngredientData.Clone();
			m_IngredientsNeeded.Remove( ingredient.IngredientData.IngredientType );
			
			m_IngredientsInPan.Add( ingredient );
			
			if ( IngredientsCollected() == CH_Recipe.Instance.Ingredients.Length ) {
				CH_AudioManager.Instance.RecipeReady.AS.Play();
				DishFullEvent();
			}
			
			IngredientScoreEvent( ingredient.IngredientData.IngredientType , index , ingredient.IngredientData.IsGolden );
			
			CH_AudioManager.Instance.GreaseInPan.AS.Play();
			
			ingredient.MoveInPan();
		}
		else{ //Non-wanted ingredient
			CH_Controller.Instance.ChangeTime( -2 , ingredient.transform.localPosition );
			ingredient.gameObject.GetComponent<PoolComponent>().Ditch();
			CH_AudioManager.Instance.PanHit.AS.Play();
			if ( ComboActive && m_IngredientsInPan.Count > 0 ){
				ComboIndex = -1;
				ComboActive = false;
			}
		}
	}
	
	void HandleFlyHit ( CH_PooledRigidbody item ){
		// A fly flies off only when something was actually removed.
		CH_IngredientData dataDeleted = RemoveLastIngredient();
		if ( dataDeleted.IngredientType != Ingredient.None ){
			// With a milkshake goal, the type is cleared so the fly carries an empty item; this
			// changes only the detached slot object.
			if ( CH_Goal.Instance.GetComponent<CH_GoalMilkshake>()){
				CH_AudioManager.Instance.FlyDrinking.AS.Play();
				dataDeleted.IngredientType = Ingredient.None;
			}
			CH_Fly fly = item.GetComponent<CH_Fly>();
			CH_Ingredient dbgIngredient = fly.FlyAwayWithIngredient( dataDeleted );
			FlyTakesIngredientEvent( dbgIngredient );
		}
	}
	
	void HandleGoodHit ( CH_PooledRigidbody item ) {
		item.GetComponent<PoolComponent>().Ditch();
	}
	
	void HandleBadHit ( CH_PooledRigidbody item ) {
		CH_Controller.Instance.ChangeTime( -2 , item.transform.localPosition );
		item.GetComponent<PoolComponent>().Ditch();
	}
	
	
	// ROTTEN STATE
	
	void EnterRotten (){
		ComboActive = false;
		m_ItemHitHandler = OnItemHitRotten;
		for ( int i = 0 ; i < m_IngredientsInDish.Count ; ++i){
			if ( m_IngredientsInDish[i].IngredientType != Ingredient.None ){
				m_IngredientsInDish[i].IsRotten = true;
			}
		}
		EmptyPan();
	}
	
	void ExitRotten (){
		
		m_ItemHitHandler = delegate{};
	}
	
	/// <summary>
	/// Same dispatch as Active, except that ingredients are never accepted.
	/// </summary>
	void OnItemHitRotten ( CH_PooledRigidbody item ) {
		switch ( item.RBType ){
			case CH_PooledRigidbody.Type.Ingredient:
				HandleIngredientHitRotten( item );
				break;
			case CH_PooledRigidbody.Type.Fly:
				HandleFlyHit( item );
				break;
			case CH_PooledRigidbody.Type.Powerup:
			case CH_PooledRigidbody.Type.Gear:
			case CH_PooledRigidbody.Type.SecretIngredient:
				HandleGoodHit( item );
				break;
			case CH_PooledRigidbody.Type.Package:
				HandleBadHit( item );
				break;
			default:
				break;
		}	
	}
	/// <summary>
	/// Every ingredient that reaches a rotten dish is ditched with a -2 ChangeTime.
	/// </summary>
	void HandleIngredientHitRotten ( CH_PooledRigidbody item ) {
		CH_Ingredient ingredient = item.GetComponent<CH_Ingredient>();
		int diff = ingredient.IngredientData.IsRotten ? -2 : -2;
		CH_Controller.Instance.ChangeTime( diff , ingredient.transform.localPosition );
		ingredient.gameObject.GetComponent<PoolComponent>().Ditch();
	}
	
	public enum State {
		Active,
		Rotten
	}
}
