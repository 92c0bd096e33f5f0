/*
 * Builds and owns one controller per minigame plus the account-wide controller, and routes
 * save-data operations through SaveDataController.Instance. Construction loads the four game
 * controllers from XML files, loads the saved data, then hands each game controller the shared
 * AccountGlobalController. If any of those steps throws, stored player preferences are erased and
 * loading runs once more. Per-game queries such as score entries, world validity and upgrades
 * dispatch on EnchGameId to the matching controller. Account creation asks every controller for
 * fresh default data, stores it in the chosen slot, makes that slot active and saves at once.
 */
using Norlera.Controller;
using Norlera.Model;
using System.Collections.Generic;

/// <summary>
/// Holds the game data controllers and gives access to the saved account data.
/// </summary>
public class GameDataController{
	public GameDataController() {
		// First attempt at loading; a false result means an exception was swallowed somewhere
		// inside LoadOrNew.
		bool didLoad = LoadOrNew();
		if (!didLoad) {
            // Erasing every stored player preference before the second attempt lets loading start
            // again from nothing.
            UnityEngine.PlayerPrefs.DeleteAll();
            didLoad = LoadOrNew();
		}
	}
	/// <summary>
	/// Returns true only when every load and assignment step finished; any exception from XML
	/// loading, the save load or the assignments turns into false.
	/// </summary>
	private bool LoadOrNew() {
        try {
            // The account controller is created fresh rather than loaded, so it exists before the
            // game controllers are linked to it below.
            AccountGlobalController = new AccountGlobalController();
            // Each game controller is deserialized from the XML file whose name its model type
            // provides.
            BrokenEngineController = DataHelper.LoadFromXml<BrokenEngineController>( BrokenEngine.FileName );
            ChefController = DataHelper.LoadFromXml<ChefController>( Chef.FileName );
            StompController = DataHelper.LoadFromXml<StompController>( Stomp.FileName );
            EdisonController = DataHelper.LoadFromXml<EdisonController>( Edison.FileName );
            // The save data is loaded after the XML definitions, so the linking below sees both.
            bool isLoaded = SaveDataController.Instance.Load();
           
			// Assign to all data controllers AccountGlobalController.
			BrokenEngineController.AssignAccountGlobalController( AccountGlobalController );
			// All four controllers share the same AccountGlobalController instance, so
			// account-wide state changed through one is seen by the others.
			ChefController.AssignAccountGlobalController( AccountGlobalController );
			StompController.AssignAccountGlobalController( AccountGlobalController );
			EdisonController.AssignAccountGlobalController( AccountGlobalController );
            return true;
        }
        catch ( System.Exception ) {
            return false;
        }
	}
    /// <summary>
    /// Writes the current save state through the shared SaveDataController instance.
    /// </summary>
    public void SaveData() {
        SaveDataController.Instance.Save();
    }
	/// <summary>
	/// Clears both the player preferences and the in-memory save data held by SaveDataController.
	/// </summary>
	public void DeleteData() {
        UnityEngine.PlayerPrefs.DeleteAll();
        SaveDataController.Instance.Reset();
	}
	public void ClearAccount(int accId) {
        SaveDataController.Instance.ClearAccount( accId );
    }
    /// <summary>
    /// Only the BrokenEngine worlds and their levels are touched; the other three games are left as
    /// they are.
    /// </summary>
    public void UnlockAllLevels () {
        foreach ( BrokenEngineWorldController w in BrokenEngineController.Worlds ) {
            w.Unlocked = true;
            foreach ( BrokenEngineLevelController l in w.Levels ) {
                l.Unlocked = true;
            }
        }
    }
	/// <summary>
	/// Static, so the selected game is shared by every GameDataController instance.
	/// </summary>
	public static EnchGameId SelectedGame {
		get;
        set;
	}

    /// <summary>
    /// The active account index lives in SaveDataController, and reading or writing it here goes
    /// straight through.
    /// </summary>
    public int ActiveAccount {
        get {
            return SaveDataController.Instance.ActiveAccountIndex;
        }
        set {
            SaveDataController.Instance.ActiveAccountIndex = value;
        }
    }
    /// <summary>
    /// Each controller's Create supplies the default data for its part of the new account.
    /// </summary>
    public void CreateAccount( int slot, string name ) {
        SaveDataController.Instance.CreateAccount( slot, name,
            AccountGlobalController.Create(), BrokenEngineController.Create(),
            ChefController.Create(), StompController.Create(),
            EdisonController.Create() );

        // The new slot becomes active before the free gears are added and the data is saved.
        ActiveAccount = slot;
        AccountGlobalController.SumGears( STORE_BuyManager.Instance.NumFreeGears );
        SaveData();
    }



	////////////////////////////////////
	// INTEGRATION with Utility classes
	////////////////////////////////////
    public AccountGlobalController AccountGlobalController;
    /// <summary>
    /// Set by LoadOrNew; null until loading succeeds.
    /// </summary>
    public BrokenEngineController BrokenEngineController;
    public ChefController ChefController;
    public StompController StompController;
    public EdisonController EdisonController;
    
    public AchievementListController GetAchievements() {
		return AccountGlobalController.AchievementListController;
	}

	/// <summary>
	/// Forwards to the controller of the given game; an id matching no case returns an empty new
	/// list.
	/// </summary>
	public List<ScoreEntryController> GetScoreEntries( EnchGameId gameId, int nWorld ) {
		List<ScoreEntryController> entries = new List<ScoreEntryController>();
		switch ( gameId ) {
            case EnchGameId.BE:
                entries = BrokenEngineController.GetScoreEntries( nWorld );
                break;
            case EnchGameId.CH:
                entries = ChefController.GetScoreEntries( nWorld );
                break;
            case EnchGameId.ST:
                entries = StompController.GetScoreEntries( nWorld );
                break;
            case EnchGameId.ED:
                entries = EdisonController.GetScoreEntries( nWorld );
                break;
        }
		return entries;
	}

	/// <summary>
	/// Any id other than the four listed games is treated as invalid.
	/// </summary>
	public bool IsWorldValid( EnchGameId gameId, int nWorld ) {
		switch ( gameId ) {
            case EnchGameId.BE:
                return BrokenEngineController.IsWorldValid( nWorld );
            case EnchGameId.CH:
                return ChefController.IsWorldValid( nWorld );
            case EnchGameId.ST:
                return StompController.IsWorldValid( nWorld );
            case EnchGameId.ED:
                return EdisonController.IsWorldValid( nWorld );
            default:
                return false;
        }
	}

    public void SwitchAccount(int slot) {
		ActiveAccount = slot;
	}

	/// <summary>
	/// An id matching none of the four games returns an empty new list.
	/// </summary>
	public List<UpgradeController> Upgrades( EnchGameId gameId ) {
		List<UpgradeController> ret = new List<UpgradeController>();
		switch ( gameId ) {
			case EnchGameId.BE:
				ret = BrokenEngineController.Upgrades;
				break;
			case EnchGameId.CH:
				ret = ChefController.Upgrades;
				break;
            case EnchGameId.ST:
				ret = StompController.Upgrades;
				break;
			case EnchGameId.ED:
				ret = EdisonController.Upgrades;
				break;
        }
		return ret;
	}
}
