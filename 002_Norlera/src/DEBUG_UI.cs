/*
 * Developer cheat panel and keyboard shortcuts that reset, seed and jump through saved game state.
 * Update maps keys to actions and OnGUI draws buttons, and both call the same private helpers. The
 * helpers reach the save data through the lazily resolved DATA property and report into a short
 * log shown under the buttons. The reset helpers delete the data and create a fresh account before
 * changing it, then ask a GL_UIMainMenu in the scene, if there is one, to load the level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Norlera.Controller;


public class DEBUG_UI : MonoBehaviour {

    private const int LogCount = 3;
    private const int BtnHeight = 40;
    private const int GUISpacing = 6;

    /// <summary>
    /// Cached game data, filled on the first read of DATA unless it was assigned earlier.
    /// </summary>
    private GameDataController m_Data;
    /// <summary>
    /// True while the full panel is shown instead of the single CHEAT button.
    /// </summary>
    private bool m_IsOpen;
    /// <summary>
    /// Recent log messages, oldest first; Log keeps at most LogCount of them.
    /// </summary>
    private Queue<string> m_Log;


    public bool DebugUIEnabled = true;
    public bool DebugInputEnabled = true;
	
    
    /// <summary>
    /// Fetches DataController.Instance.GameData whenever the cache is null, so assigning null makes
    /// the next read fetch it again.
    /// </summary>
    public GameDataController DATA {
        get {
            if(m_Data == null) {
                m_Data = DataController.Instance.GameData;
            }
            return m_Data;
        }
        set {
            m_Data = value;
        }
    }

    private void Awake() {
        m_Log = new Queue<string>();
    }

    private void Update() {

        // Key handling depends only on this flag, so the panel can stay usable with keyboard
        // cheats turned off.
        if (!DebugInputEnabled)
            return;

		// GetKeyUp fires once on release, so holding a key does not repeat the action.
		if(Input.GetKeyUp(KeyCode.Z)) {
            DATA.SaveData();
		}
        if(Input.GetKeyUp(KeyCode.X)) {
            DATA.DeleteData();
        }
        if(Input.GetKeyUp(KeyCode.F)) {
            FastStart();
        }
        if(Input.GetKeyUp(KeyCode.K)) {
            KickStart();
        }
        // Keypad 0 to 8 restart the tutorial at that step, in Garden for steps 0 to 2, Hall for 3
        // and Living for 4 to 8.
        if(Input.GetKeyUp(KeyCode.Keypad0)) {
            StartTutorialStep(0, RoomId.Garden);
        }
        if (Input.GetKeyUp(KeyCode.Keypad1)) {
            StartTutorialStep(1, RoomId.Garden);
        }
        if (Input.GetKeyUp(KeyCode.Keypad2)) {
            StartTutorialStep(2, RoomId.Garden);
        }
        if (Input.GetKeyUp(KeyCode.Keypad3)) {
            StartTutorialStep(3, RoomId.Hall);
        }
        if (Input.GetKeyUp(KeyCode.Keypad4)) {
            StartTutorialStep(4, RoomId.Living);
        }
        if (Input.GetKeyUp(KeyCode.Keypad5)) {
            StartTutorialStep(5, RoomId.Living);
        }
        if (Input.GetKeyUp(KeyCode.Keypad6)) {
            StartTutorialStep(6, RoomId.Living);
        }
        if (Input.GetKeyUp(KeyCode.Keypad7)) {
            StartTutorialStep(7, RoomId.Living);
        }
        if (Input.GetKeyUp(KeyCode.Keypad8)) {
            StartTutorialStep(8, RoomId.Living);
        }
        // Unlike the reset keys, U changes the current account without deleting its data.
        if(Input.GetKeyUp(KeyCode.U)) {
            UnlockRooms();
            SetScores();
        }
	}

    private void OnGUI() {
        if (!DebugUIEnabled)
            return;

        // Collapsed state: one button centred at the top by flexible space on both sides.
        if(!m_IsOpen) {
            GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("CHEAT", GUILayout.Height(30))) {
                    m_IsOpen = true;
                }
                GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            GUILayout.EndArea();
        }
        else {
            // Open state: a column in the middle third of the screen.
            GUILayout.BeginArea(new Rect(Screen.width/3, 0, Screen.width/3, Screen.height));

			if(GUILayout.Button("HIDE", GUILayout.Height(BtnHeight))) {
				m_IsOpen = false;
			}
            GUILayout.Space(GUISpacing);
            if (GUILayout.Button("FastStart (F)", GUILayout.Height(BtnHeight))) {
                FastStart();
            }
            GUILayout.Space(GUISpacing);
            if (GUILayout.Button("KickStart (K)", GUILayout.Height(BtnHeight))) {
                KickStart();
            }
            GUILayout.Space(GUISpacing);
			if(GUILayout.Button("Delete Data", GUILayout.Height(BtnHeight))) {
				DeleteData();
			}			
            GUILayout.Space(GUISpacing);
            if (GUILayout.Button("Buy All", GUILayout.Height(BtnHeight))) {
                BuyAll();
            }
            GUILayout.Space(GUISpacing);
			foreach(var s in m_Log) {
				GUILayout.Label(s);
                GUILayout.Space(GUISpacing);
			}
			
			GUILayout.EndArea();
        }
    }

	/// <summary>
	/// Once more than LogCount messages are held the oldest is dropped; a fourth message pushes out
	/// the first, leaving three.
	/// </summary>
	private void Log(string msg) {
		m_Log.Enqueue(msg);
		if(m_Log.Count > LogCount) {
			m_Log.Dequeue();
		}
	}

    #region METHODS
    /// <summary>
    /// Retries by recursion while the pick is one of the three gold-star ids or an already unlocked
    /// achievement. Integer Random.Range excludes its maximum, so the index runs from 0 to the
    /// value count minus 1 and is cast straight to AchievementId.
    /// </summary>
    private void UnlockRandomAchievement() {
        var values = Enum.GetValues(typeof(AchievementId));
		var key = (AchievementId)UnityEngine.Random.Range(0, values.Length);
        bool isGoldStar = key == AchievementId.BE_GoldStars ||
						key == AchievementId.ST_GoldStars ||
						key == AchievementId.CH_GoldStars;
		if (isGoldStar || DATA.AccountGlobalController.AchievementListController.Achievement(key).AchievementUnlocked())
			UnlockRandomAchievement();
		else
			UnlockAchievement(key);
    }

    private void DeleteData() {
        DATA.DeleteData();
		Log("data deleted");
    }

    private void UnlockAchievement(AchievementId id) {
        // The condition passed to TryUnlock always returns true, so the unlock is forced.
        DATA.AccountGlobalController.AchievementListController.Achievement(id).TryUnlock(() => true);
        Log("Achieved " + id.ToString());
    }

    private void DiscoverRewards() {
        DiscoverRewardsInRoom(RoomId.Hall);
        DiscoverRewardsInRoom(RoomId.Basement);
        DiscoverRewardsInRoom(RoomId.Garden);
        DiscoverRewardsInRoom(RoomId.Kitchen);
        DiscoverRewardsInRoom(RoomId.Living);
    }
    /// <summary>
    /// Only rewards already ReadyToUnlock are marked discovered; the rest are left as they are.
    /// </summary>
    private void DiscoverRewardsInRoom(RoomId roomId) {
        foreach (var r in DATA.AccountGlobalController.RoomListController.Room(roomId).Rewards) {
            if (r.ReadyToUnlock) {
                r.Discovered = true;
            }
        }
    }

    private void SetScores() {
        DATA.BrokenEngineController.DEBUG_GenerateFakeScores(3, 10);
        DATA.ChefController.DEBUG_GenerateFakeScores(7, 5);
        DATA.StompController.DEBUG_GenerateFakeScores(3, 5);
        DATA.EdisonController.DEBUG_GenerateFakeScores(3, 5);
		Log("Random Scores Were Set");
    }
	/// <summary>
	/// Same controllers as SetScores, but 1 is passed as the first argument to each of them.
	/// </summary>
	private void SetScoresWorld1() {
        DATA.BrokenEngineController.DEBUG_GenerateFakeScores(1, 9);
        DATA.ChefController.DEBUG_GenerateFakeScores(1, 5);
        DATA.StompController.DEBUG_GenerateFakeScores(1, 5);
        DATA.EdisonController.DEBUG_GenerateFakeScores(1, 5);
		Log("Random Scores World 1 Were Set");
	}
    /// <summary>
    /// Logs the puzzle and piece indices of the piece the puzzle controller returns.
    /// </summary>
    private void UnlockPuzzlePiece() {
        var pp = DATA.AccountGlobalController.PuzzleController.PuzzlePieceAchieved();
        Log("Unlocked Puzzle " + pp.PuzzleIndex + " Part " + pp.PieceIndex);
    }
    private void AddGears(int amount) {
        DATA.AccountGlobalController.SumGears(amount);
		Log("Gears +" + amount + ", total = " + DATA.AccountGlobalController.Gears().ToString());
    }
    /// <summary>
    /// Asks the store's billing for the pack, as the store's Buy All does; the
    /// pack is granted only when billing reports the purchase.
    /// </summary>
    private void BuyAll() {
        GST_StoreKit sk = (GST_StoreKit)FindObjectOfType(typeof(GST_StoreKit));
        if(sk == null) {
            Log("Buy All: no billing in this scene");
            return;
        }
        // The method name is passed as a string that matches BuyAllCB below, so renaming that
        // method needs this string changed too.
        sk.BuyProduct(gameObject, "BuyAllCB", STORE_UIManager.PID_Pack, 1);
    }
    private void BuyAllCB(StoreKitCollection.StoreKitResponse response) {
        // Only a successful purchase grants the pack; any other response is only logged.
        if (response.responseType == StoreKitCollection.eResponseType.purchaseSuccessful) {
            STORE_BuyManager.Instance.BuyPack();
        }
        Log("Buy All: " + response.responseType);
    }
    private void UnlockRooms() {
        DATA.AccountGlobalController.RoomListController.Room(RoomId.Garden).SetDiscovered();
        DATA.AccountGlobalController.RoomListController.Room(RoomId.Hall).SetDiscovered();
        DATA.AccountGlobalController.RoomListController.Room(RoomId.Kitchen).SetDiscovered();
        DATA.AccountGlobalController.RoomListController.Room(RoomId.Basement).SetDiscovered();
        DATA.AccountGlobalController.RoomListController.Room(RoomId.Living).SetDiscovered();
		Log("Rooms Unlocked!");
    }
    private void StartFirstMissions() {
        StartMission(RoomId.Garden, 1);
        StartMission(RoomId.Living, 0);
        StartMission(RoomId.Basement, 0);
        StartMission(RoomId.Kitchen, 11);
    }
    /// <summary>
    /// Discovers the room's side character before activating the mission at the given index.
    /// </summary>
    private void StartMission(RoomId roomId, int index) {
        DATA.AccountGlobalController.RoomListController.Room(roomId).TryDiscoverSideChar(true);
        DATA.AccountGlobalController.RoomListController.Room(roomId).ActivateMission(index);
        Log("Mission Active: " + roomId.ToString() + " " + index);
    }
    private void UnlockAllAchievements() {
        // Goes through the enum's underlying int values, so gold-star ids are unlocked here too,
        // unlike in UnlockRandomAchievement.
        foreach(int a in Enum.GetValues(typeof(AchievementId))) {
            UnlockAchievement((AchievementId)a);
        }
    }
    private void UnlockSideChars() {
        DATA.AccountGlobalController.RoomListController.Room(RoomId.Garden).TryDiscoverSideChar(true);
        DATA.AccountGlobalController.RoomListController.Room(RoomId.Living).TryDiscoverSideChar(true);
        DATA.AccountGlobalController.RoomListController.Room(RoomId.Kitchen).TryDiscoverSideChar(true);
        DATA.AccountGlobalController.RoomListController.Room(RoomId.Basement).TryDiscoverSideChar(true);
    }
    private void StartEdison() {
        // Wipes the data, creates a new account and loads the level selection scene by its enum
        // name.
        DATA.DeleteData();
        DATA.CreateAccount(0, "Player");
        UnityEngine.Application.LoadLevel(Scenes_Ench.ED_LevelSelection.ToString());
    }
    private void FastStart() {
        // Deleting the data and creating the account come first because every later step writes
        // into the new account's controllers.
        DATA.DeleteData();
        DATA.CreateAccount(0, "Player");

        UnlockRooms();
        SetScoresWorld1();
        DATA.AccountGlobalController.TutorialStep = 9;
        UnlockSideChars();

		GL_UIMainMenu go = (GL_UIMainMenu)FindObjectOfType(typeof(GL_UIMainMenu));
		if(go != null) {
			go.LoadLevel();
		}
    }
    /// <summary>
    /// From step 2 on, Garden mission 1 is also started: step 1 skips it and step 3 starts it.
    /// </summary>
    private void StartTutorialStep(int step, RoomId room) {
        DATA.DeleteData();
        DATA.CreateAccount(0, "Tutorial");

		DATA.AccountGlobalController.TutorialStep = (ushort)step;
		DATA.AccountGlobalController.RoomListController.SwitchRoom(room);

        if(step > 1) {
            StartMission(RoomId.Garden, 1);
        }

		GL_UIMainMenu go = (GL_UIMainMenu)FindObjectOfType(typeof(GL_UIMainMenu));
		if(go != null) {
			go.LoadLevel();
		}
    }
    /// <summary>
    /// Sets up a new account with tutorial step 9, all rooms, scores, 999 gears and five puzzle
    /// pieces. It also starts the four missions StartFirstMissions starts, unlocks all achievements
    /// and discovers the rewards.
    /// </summary>
    private void KickStart() {
        DATA.DeleteData();
        DATA.CreateAccount(0, "Cheater");

        DATA.AccountGlobalController.TutorialStep = 9;

        UnlockRooms();
        SetScores();
        AddGears(999);
        for (int i = 0; i < 5; ++i) {
            UnlockPuzzlePiece();
        }
        StartMission(RoomId.Garden, 1);
        StartMission(RoomId.Living, 0);
        StartMission(RoomId.Basement, 0);
        StartMission(RoomId.Kitchen, 11);
        UnlockAllAchievements();
        DiscoverRewards();

		GL_UIMainMenu go = (GL_UIMainMenu)FindObjectOfType(typeof(GL_UIMainMenu));
		if(go != null) {
			go.LoadLevel();
		}
    }
    #endregion
}
