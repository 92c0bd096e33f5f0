//The LayerMask field refers to Physics.IgnoreRaycast, which is index 2 in the
//Layer collection.
public enum Layers_Ench { Default, TransparentFX, IgnoreRaycast, Water = 4, Collision2D = 8, UILayer = 9, IgnoreProjector = 10 }

/// <summary>
/// Members take implicit values from 0 in declaration order, so garden_menu is 0 and trunk is 10.
/// Inserting or moving a member renumbers everything after it.
/// </summary>
public enum Scenes_Ench {
	garden_menu,
	BE_Menu,
	ST_Menu,
	Chef_LevelSelection,
	ED_LevelSelection,
	hall,
	garden,
	basement,
	living,
	kitchen,
	trunk,
	BE_Tutorial,
	CH_Tutorial,
	/// <summary>
	/// BE_T1_01 is 13 and each ten-level tier adds 10, so BE_T2_01 is 23 and BE_T3_01 is 33.
	/// </summary>
	BE_T1_01, BE_T1_02, BE_T1_03, BE_T1_04, BE_T1_05, BE_T1_06, BE_T1_07, BE_T1_08, BE_T1_09, BE_T1_10,
	BE_T2_01, BE_T2_02, BE_T2_03, BE_T2_04, BE_T2_05, BE_T2_06, BE_T2_07, BE_T2_08, BE_T2_09, BE_T2_10,
	BE_T3_01, BE_T3_02, BE_T3_03, BE_T3_04, BE_T3_05, BE_T3_06, BE_T3_07, BE_T3_08, BE_T3_09, BE_T3_10,
	/// <summary>
	/// The seven CH_D levels take 43 to 49, and the three five-level ST worlds take 50 to 64.
	/// </summary>
	CH_D1, CH_D2, CH_D3, CH_D4, CH_D5, CH_D6, CH_D7,
	ST_W1_01,ST_W1_02, ST_W1_03, ST_W1_04,ST_W1_05,
	ST_W2_01,ST_W2_02, ST_W2_03, ST_W2_04,ST_W2_05,
	ST_W3_01,ST_W3_02, ST_W3_03, ST_W3_04,ST_W3_05,
	/// <summary>
	/// ED_Tutorial is 65 and the ED worlds run 66 to 80, which leaves store at 81.
	/// </summary>
	ED_Tutorial,
	ED_W1_01, ED_W1_02, ED_W1_03, ED_W1_04, ED_W1_05,
	ED_W2_01, ED_W2_02, ED_W2_03, ED_W2_04, ED_W2_05,
	ED_W3_01, ED_W3_02, ED_W3_03, ED_W3_04, ED_W3_05,

	store
};

public enum BE_TopMenuAction {Enter,Return,LeftIn, LeftOut, RightIn, RightOut}
/// <summary>
/// None is the last value, 5, so a field left at its default holds Achievements, not None.
/// </summary>
public enum BE_MenuDetailScreens {Achievements,Upgrades,T1,T2,T3,None}
public enum BE_DamageType {WoodChips, MetalChips, Rubber, None}
public enum BE_Audio_OneShot {BoostPress, BoostRelease, BoostIsEmpty, BrokenBoost, Hit, PropellerHit, Repair, BalloonExplode, BalloonAppears, 
		Combo, GearCollected, Cheer, SpiderwebTrapped, SpiderwebBreak, ScoreAdd, Goal, DeadCrash, Woosh, NewStarIn, NewStarOut, Tap, BeeHit, 
		InvertEnter, InvertExit, Chimes}
public enum BE_OneShotParticle {Pickup, BalloonExplode, SpiderwebBurst, ProjectileBurst, ComboStars}

/// <summary>
/// CH_UIBtnType and ST_UIBtnType list the same names in the same order, so each name has the same
/// value in both, from Continue 0 to Achievements 9.
/// </summary>
public enum CH_UIBtnType {Continue,Restart,Menu,NextLevel,Back,Next,Prev,TopSelect,Upgrades,Achievements}
public enum CH_PowerupType {GoldLine5, GoldLine10, TimePlus5, TimePlus10, ScorePlus5, ScorePlus10, 
		TurnIngIntoUnique, SlowMotion, FliesAttack, TurnIngIntoGear}

public enum ED_UIBtnType {Back,World1,World2,World3,Upgrades,Achievements,Tutorial}

public enum ST_UIBtnType {Continue,Restart,Menu,NextLevel,Back,Next,Prev,TopSelect,Upgrades,Achievements}
public enum ST_CycleType {Loop, PingPong}
public enum ST_PathRepeat {None, Infinite}

/// <summary>
/// Invalid is last, at 9, so a default SpawnType is Cutter.
/// </summary>
public enum SpawnType {Cutter, Rotten, OptimalIngredient, RandomIngredient, OptimalGold, RandomGold, Gear, 
		SecretIngredient, RandomUnwanted, Invalid}
public enum StarType {None, Chocolate, Silver, Gold}

public enum InventoryItemId {Map, Polaroid, Lp, Riddle}
/// <summary>
/// RoomId orders rooms Hall, Garden, Living, Kitchen, Basement, while Scenes_Ench puts basement
/// before living, so their numeric values don't line up.
/// </summary>
public enum RoomId {Hall, Garden, Living, Kitchen, Basement}
public enum STORE_Screen {Main, ED, ST, CH, BE, Working, NONE}

/// <summary>
/// NONE is 0 and is the default; the deeper indent of the C screens doesn't change numbering, so
/// Scrn_CA_Achievements is 3.
/// </summary>
public enum TR_ScreenId {
	NONE,
	Scrn_AA_Top,
	Scrn_BA_Stats,
		Scrn_CA_Achievements,
		Scrn_CB_Scores,
		Scrn_CC_Rewards,
	Scrn_Puzzle
}

/// <summary>
/// Each constant's value is identical to its name.
/// </summary>
public static class Tags_Ench 
{
	public const string Obstacle = "Obstacle";
	public const string Player = "Player";
	public const string Body = "Body";
	public const string Propeller = "Propeller";
	public const string Tappable = "Tappable";
	public const string Draggable = "Draggable";
	public const string Pressable = "Pressable";
	public const string CH_NoTrampoline = "CH_NoTrampoline";
	public const string CH_Goal = "CH_Goal";
	public const string CH_Item = "CH_Item";
	public const string CH_Fridge = "CH_Fridge";
	public const string CH_Fan = "CH_Fan";
	public const string ST_Ball = "ST_Ball";
	public const string ST_Candy = "ST_Candy";
	public const string ST_Nightmare = "ST_Nightmare";
	public const string NavBake = "NavBake";
	public const string Enemy = "Enemy";
}
