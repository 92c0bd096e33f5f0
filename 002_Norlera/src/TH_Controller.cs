/*
 * Runs one room scene of the adventure. Awake collects the scene's objects and registers every
 * State in a SimpleStateMachine, each with an Enter and an Exit method. Start places the player
 * and fills m_EnterRoomSequence with the intro states this visit needs, always ending with
 * AdventureView, then initializes the machine with the first of them. Each intro state dequeues
 * the next one when it ends. Public button methods switch states, and most Enter methods start a
 * fade and act CamFadeDuration seconds later through WaitAndCallCR. A tutorial chain keyed on the
 * saved TutorialStep is tried on every entry to AdventureView, and its checkpoints advance and
 * save that step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Norlera.Controller;

public class TH_Controller : MonoBehaviour
{
	#region Gizmos Definitions
	/// <summary>
	/// TryStartTutorial only dispatches steps below this value. Steps 0 to 8 map to StartTutorial00
	/// through StartTutorial08, so from step 9 on no tutorial setup runs.
	/// </summary>
	public const int TutorialCompleteIndex = 9;
	#endregion

	#region Adventure Definitions

	/// <summary>
	/// Seconds between starting a fade and acting behind it. FadeToBlackCR is also started this
	/// long before a timed step ends, so the screen is black when the switch happens.
	/// </summary>
	public const float CamFadeDuration = 0.3f;
	#endregion

	#region Adventure Public members
	/// <summary>
	/// Cached by the Instance getter and cleared in OnDestroy, so a later scene looks up its own
	/// controller instead of keeping a destroyed one.
	/// </summary>
	private static TH_Controller m_Instance;

	private SimpleStateMachine<State> m_StateMachine;

	/// <summary>
	/// Awake indexes every TH_Reward below this transform by its LinkedAchievement. Two rewards
	/// with the same achievement would make Dictionary.Add throw.
	/// </summary>
	public Transform RewardParent;

	/// <summary>
	/// Exactly one of these is copied into m_CurrentConversation before switching to Conversation,
	/// together with m_IsConversationMain.
	/// </summary>
	public TH_Conversation MainConversation;
	public TH_Conversation SideConversation;

	[HideInInspector]
	public TH_CharGotTo Player;

	public RoomId Room;

	[HideInInspector]
	public TH_CamManager CamManager;
	#endregion

	#region Adventure Privates


	private Norlera.Controller.AccountGlobalController m_Data;

	/// <summary>
	/// Built in Start and consumed one entry per finished intro state. Initialize takes the first
	/// entry, and FlyIntro, RewardUnlock and SideCharUnlock each dequeue the next one when they
	/// finish.
	/// </summary>
	private Queue<State> m_EnterRoomSequence;

	/// <summary>
	/// Both events start with an empty handler, so invoking them never meets null even when no
	/// tutorial step is subscribed. The tutorial handlers that subscribe here remove themselves on
	/// their first call.
	/// </summary>
	private event System.Action m_ShowThunderViewEvent = () => {};
	private event System.Action m_OpenMapEvent = () => {};

	/// <summary>
	/// Shared by RewardInfo and the RewardUnlock loop. The exit methods and WaitAndTryNextRewardCR
	/// read it to hide the reward camera.
	/// </summary>
	private RewardController m_CurrentReward;
	/// <summary>
	/// Taken from the end, one item every loop of ShowRewardIfAvailable, until it is empty.
	/// </summary>
	private List<RewardController> m_RewardsToUnlock;
	private Dictionary<AchievementId, TH_Reward> m_RewardsDict;

	private TH_WalkTarget[] m_WalkTargetArr;
	private TH_TapReward[] m_TapRewardsArr;

	private TH_InteractiveItem[] m_InteractiveItems;

	private Scenes_Ench m_SceneToLoad;

	private TH_CharAnimation m_MainNpc;
	private TH_SideCharAnimation m_SideNpc;

	/// <summary>
	/// Set by StartConversation or StartSideCharConversation before switching, and read by both
	/// EnterConversation and ExitConversation.
	/// </summary>
	private TH_Conversation m_CurrentConversation;
	private bool m_IsConversationMain;

	/// <summary>
	/// Set by OpenImageClue just before switching to ImageClue. The room id is also checked by the
	/// step 4 tutorial check.
	/// </summary>
	private MissionController m_ImgClueMissionController;
	private RoomId m_ImgClueRoomId;

	private List<TH_PuzzlePiece> m_PuzzlePieces;
	private List<TH_PuzzlePieceDing> m_PuzzlePiecesDing;

	private TH_UIManager m_UIManager;

	/// <summary>
	/// Set by ShowRewardGroup, then read when the camera shows and hides the group.
	/// </summary>
	private TH_TapItem m_ActiveRewardGroup;

	/// <summary>
	/// Last tutorial step set up in this scene. Re-entering AdventureView then does not run the
	/// same setup again, which would subscribe the trigger handlers a second time.
	/// </summary>
	private int m_ActiveTutorialStep;
	private TH_TutorialArrow m_TutorialArrow;

	#endregion

	#region Adventure Properties
	public State CurrentState { get { return m_StateMachine.CurrentState;} }

	/// <summary>
	/// Forwards to the UI manager, which tracks the item currently offered for interaction.
	/// </summary>
	public TH_InteractiveItem CurrentTarget
	{
		get {
			return m_UIManager.CurrentTarget;
		}
	}
	#endregion

	#region Adventure Get/Set

	/// <summary>
	/// Lazy lookup. When the cached reference is missing or destroyed, the scene is searched once
	/// for a TH_Controller.
	/// </summary>
	public static TH_Controller Instance {
		get {
			if(!m_Instance) {
				m_Instance = FindObjectOfType(typeof (TH_Controller)) as TH_Controller;
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// The coroutine was started by name, so it can only be stopped by name as well.
	/// </summary>
	void OnDestroy(){
		m_Instance = null;

		StopCoroutine("AdventureFadeToNoneCheckCR");
	}

	#endregion

	#region Adventure States
	/// <summary>
	/// Every value is registered with the state machine in Awake.
	/// </summary>
	public enum State
	{
		AdventureView,
		ThunderView,
		Paused,
		Map,
		RewardInfo,
		Conversation,
		FlyIntro,
		SideCharUnlock,
		RewardUnlock,
		Loading,
		ImageClue,
		PuzzleFound,
		RewardGroup
	}
	#endregion

	#region Adventure Methods

	/// <summary>
	/// Runs before Start and gathers references and subscriptions. Interaction starts paused until
	/// AdventureView is entered.
	/// </summary>
	void Awake()
	{
		// EnterPaused sets the time scale to 0, so it is reset here in case a scene was left while
		// paused.
		Time.timeScale = 1.0f;
		// -1 differs from every saved step, so the first TryStartTutorial in this scene always
		// sets up the saved step.
		m_ActiveTutorialStep = -1;
		GameDataController.SelectedGame = EnchGameId.NONE;

		m_TutorialArrow = FindObjectOfType(typeof(TH_TutorialArrow)) as TH_TutorialArrow;

		m_UIManager = FindObjectOfType(typeof(TH_UIManager)) as TH_UIManager;
		Player = FindObjectOfType(typeof(TH_CharGotTo)) as TH_CharGotTo;
		CamManager = FindObjectOfType(typeof(TH_CamManager)) as TH_CamManager;

		m_StateMachine = new SimpleStateMachine<State>();
		m_StateMachine.AddState( State.AdventureView, new SimpleState(EnterAdventureView, ExitAdventureView) );
		m_StateMachine.AddState( State.ThunderView, new SimpleState(EnterThunderView, ExitThunderView) );
		m_StateMachine.AddState( State.Paused, new SimpleState(EnterPaused, ExitPaused) );
		m_StateMachine.AddState( State.Map, new SimpleState(EnterMap, ExitMap) );
		m_StateMachine.AddState( State.RewardInfo, new SimpleState(EnterRewardInfo, ExitRewardInfo) );
		m_StateMachine.AddState( State.RewardGroup, new SimpleState(EnterRewardGroup, ExitRewardGroup) );
		m_StateMachine.AddState( State.Conversation, new SimpleState(EnterConversation, ExitConversation) );
		m_StateMachine.AddState( State.FlyIntro, new SimpleState(EnterFlyIntro, ExitFlyIntro) );
		m_StateMachine.AddState( State.SideCharUnlock, new SimpleState(EnterSideCharUnlock, ExitSideCharUnlock) );
		m_StateMachine.AddState( State.RewardUnlock, new SimpleState(EnterRewardUnlock, ExitRewardUnlock) );
		m_StateMachine.AddState( State.Loading, new SimpleState(EnterLoading, ExitLoading) );
		m_StateMachine.AddState( State.ImageClue, new SimpleState(EnterImageClue, ExitImageClue) );
		m_StateMachine.AddState( State.PuzzleFound, new SimpleState(EnterPuzzleFound, ExitPuzzleFound) );
		
		// The room data is switched to this scene's Room here, so that every use of CurrentRoom in
		// Start and later reads this room.
		m_Data = DataController.Instance.GameData.AccountGlobalController;

		m_Data.RoomListController.SwitchRoom( Room );
		m_Data.RoomListController.CurrentRoom.TryUnlockMissions();

		m_UIManager.ForceHideThunderView = false;
		// The pause menu buttons lead either back to the previous state or to the garden menu
		// through Loading.
		m_UIManager.UIPaused.BtnContinueEvent += ResumeFromPause;
		m_UIManager.UIPaused.BtnExitEvent += ToMainMenuFromPause;

		m_EnterRoomSequence = new Queue<State>();
		m_RewardsDict = new Dictionary<AchievementId, TH_Reward>();
		// Each TH_Reward is registered under its achievement so that ShowRewardIfAvailable can
		// play its show animation.
		var rewardsArr = RewardParent.GetComponentsInChildren<TH_Reward>();
		foreach( var reward in rewardsArr ){
			m_RewardsDict.Add(reward.LinkedAchievement, reward);
		}

		m_WalkTargetArr = FindObjectsOfType(typeof(TH_WalkTarget)) as TH_WalkTarget[];
		m_TapRewardsArr = FindObjectsOfType(typeof(TH_TapReward)) as TH_TapReward[];

		m_InteractiveItems = FindObjectsOfType(typeof(TH_InteractiveItem)) as TH_InteractiveItem[];

		m_MainNpc = FindObjectOfType(typeof(TH_CharAnimation)) as TH_CharAnimation;
		m_SideNpc = FindObjectOfType(typeof(TH_SideCharAnimation)) as TH_SideCharAnimation;

		// Copied into lists so that Start and the ThunderView methods can enable or disable every
		// piece.
		m_PuzzlePieces = new List<TH_PuzzlePiece>(FindObjectsOfType(typeof(TH_PuzzlePiece)) as TH_PuzzlePiece[]);
		m_PuzzlePiecesDing = new List<TH_PuzzlePieceDing>(FindObjectsOfType(typeof(TH_PuzzlePieceDing)) as TH_PuzzlePieceDing[]);

		// Range and highlight events from each item are forwarded to the UI manager, which shows
		// or hides the interaction prompt.
		foreach( var item in m_InteractiveItems ){
			item.InRangeEvent += ItemInRange;
			item.OutOfRangeEvent += ItemOutOfRange;
			item.PauseHighlightEvent += ItemPaused;
			item.UnPauseHighlightEvent += ItemUnPaused;
		}

		var audioToggle = FindObjectOfType(typeof(UIAudioToggle)) as UIAudioToggle;
		var musicToggle = FindObjectOfType(typeof(UIMusicToggle)) as UIMusicToggle;

		// AudioListener.volume is global, so muting silences every source in the scene.
		audioToggle.MuteAudioEvent += () => {
			AudioListener.volume = 0.0f;
		};

		audioToggle.UnmuteAudioEvent += () => {
			AudioListener.volume = 1.0f;
		};

		// Main music is paused, so it resumes where it stopped on unmute, while the gizmos theme
		// is stopped and is not restarted here.
		musicToggle.MuteMusicEvent += () => {
			TH_AudioManager.Instance.Music.AS.Pause();
			TH_AudioManager.Instance.GizmosTheme.AS.Stop();
		};
		musicToggle.UnmuteMusicEvent += () => {
			TH_AudioManager.Instance.Music.AS.Play();
		};

		// Highlights stay paused until EnterAdventureView calls UnPauseInteraction.
		PauseInteraction();
	}

	/// <summary>
	/// Places the player, sets up the puzzle pieces and audio, and chooses the intro sequence
	/// before the state machine starts.
	/// </summary>
	void Start()
	{
		// When the adventure camera reports ready, the screen fades in.
		CamManager.SetAdventureCamReadyAction( ()=> {
			m_UIManager.FadeToNone();
		});

		// Player and walk targets stay off until EnterAdventureView turns them on.
		SetWalkTargetsEnabled(false);
		Player.enabled = false;

		var currentRoom = m_Data.RoomListController.CurrentRoom;
		// The spawn point is chosen from the scene the player came from (see GetSpawnPoint).
		var spawnPoint = GetSpawnPoint().transform;

		Player.transform.position = spawnPoint.position;
		Player.transform.rotation = spawnPoint.rotation;

		TH_AudioManager.Instance.AmbientSound.AS.Play();
		if(AudioPreferences.Instance.MusicEnabled)
		{
			TH_AudioManager.Instance.Music.AS.Play();
		}

		if(!AudioPreferences.Instance.AudioEnabled){
			AudioListener.volume = 0.0f;
		}

		// All pieces are hidden first, then only the pieces of active missions are shown. For
		// example, an active Garden mission with Index 2 shows the piece whose RoomId is Garden
		// and whose MissionIndex is 2.
		foreach( var piece in m_PuzzlePieces ){
			piece.enabled = false;
			piece.gameObject.SetActive(false);
		}

		foreach( var piece in m_PuzzlePiecesDing ){
			piece.gameObject.SetActive(false);
		}

		var mission = m_Data.RoomListController.Room(RoomId.Garden).ActiveMission;
		if(mission != null){
			ActivatePuzzlePiece(RoomId.Garden, mission.Index);
		}
		mission = m_Data.RoomListController.Room(RoomId.Living).ActiveMission;
		if(mission != null){
			ActivatePuzzlePiece(RoomId.Living, mission.Index);
		}
		mission = m_Data.RoomListController.Room(RoomId.Kitchen).ActiveMission;
		if(mission != null){
			ActivatePuzzlePiece(RoomId.Kitchen, mission.Index);
		}

		// The Basement uses TH_PuzzlePieceDing pieces, which are matched on mission index only.
		mission = m_Data.RoomListController.Room(RoomId.Basement).ActiveMission;
		if(mission != null){
			ActivatePuzzlePieceDing(mission.Index);
		}

		// First visit: the room is marked discovered and saved at once, and the fly-in intro is
		// queued. On later visits the main NPC just idles.
		if(!currentRoom.IsDiscovered){
			currentRoom.SetDiscovered();
			DataController.Instance.GameData.SaveData();
			m_EnterRoomSequence.Enqueue( State.FlyIntro );
		}else if(m_MainNpc != null){
			m_MainNpc.PlayState(TH_CharAnimation.State.Idle);
		}

		// Queues RewardUnlock only when there is at least one reward. With an empty list the state
		// is skipped entirely.
		m_RewardsToUnlock = currentRoom.RewardsToUnlock();
		if(m_RewardsToUnlock.Count > 0){
			m_EnterRoomSequence.Enqueue( State.RewardUnlock );
		}

		if(m_SideNpc != null){
			// A newly found side character gets its unlock intro queued. Otherwise its saved
			// discovery flag is applied and, if it is discovered, its clue animation is updated.
			if( currentRoom.TryDiscoverSideChar() ){
				m_SideNpc.SetDiscovered(true);
				m_EnterRoomSequence.Enqueue( State.SideCharUnlock );
			}else{
				m_SideNpc.SetDiscovered( currentRoom.IsSideCharDiscovered );
				if( currentRoom.IsSideCharDiscovered ){
					UpdateSidecharAnimation();
				}
			}
		}

		// AdventureView is always queued last. On a first visit with rewards and a newly found
		// side character, the queue holds FlyIntro, RewardUnlock, SideCharUnlock and
		// AdventureView. Initialize enters FlyIntro and the other three stay queued.
		m_EnterRoomSequence.Enqueue( State.AdventureView );
		m_StateMachine.Initialize( m_EnterRoomSequence.Dequeue() );
	}

	/// <summary>
	/// Called from every EnterAdventureView. It sets up the saved step once per scene, after the
	/// room-arrival checks have had a chance to advance it.
	/// </summary>
	void TryStartTutorial()
	{
		// Runs first, so arriving in the Garden at step 2 advances to 3, and step 3's setup starts
		// in the same call.
		TutorialStartChecks();

		var currentTutorialStep = m_Data.TutorialStep;

		if(currentTutorialStep < TutorialCompleteIndex
		&& m_ActiveTutorialStep != currentTutorialStep )
		{
			m_ActiveTutorialStep = m_Data.TutorialStep;

			switch( m_Data.TutorialStep )
			{
			case 0:
				StartTutorial00();
				break;
			case 1:
				StartTutorial01();
				break;
			case 2:
				StartTutorial02();
				break;
			case 3:
				StartTutorial03();
				break;
			case 4:
				StartTutorial04();
                break;
			case 5:
				StartTutorial05();
				break;
			case 6:
				StartTutorial06();
				break;
			case 7:
				StartTutorial07();
				break;
			case 8:
				StartTutorial08();
				break;
			default:
				break;
            }
		}
	}

	/// <summary>
	/// Called only from PlayGizmoGame's Garden branch. Starting the game completes step 0.
	/// </summary>
	void TutorialCheckPlayGame()
	{
		
		if(m_Data.TutorialStep == 0 )
		{
			AdvanceTutorialStep();
		}
	}

	/// <summary>
	/// Ending the side character conversation at step 1 marks the side character undiscovered again
	/// before the step advances.
	/// </summary>
	void TutorialCheckStopSideCharConversation()
	{
		if(m_Data.TutorialStep == 1 )
		{
			var currentRoom = m_Data.RoomListController.CurrentRoom;
			currentRoom.SetSideCharUndiscovered();
			AdvanceTutorialStep();
		}
	}

	/// <summary>
	/// Arriving in the right room completes a step: the Garden at step 2, the Living room at step 3
	/// and the Garden at step 6. At most one of these applies to a given room and step.
	/// </summary>
	void TutorialStartChecks()
	{
		if(Room == RoomId.Garden && m_Data.TutorialStep == 2)
		{
			AdvanceTutorialStep();
		}

		if(Room == RoomId.Living && m_Data.TutorialStep == 3)
		{
			AdvanceTutorialStep();
		}
		if(Room == RoomId.Garden && m_Data.TutorialStep == 6)
		{
			AdvanceTutorialStep();
		}
	}

	/// <summary>
	/// Opening the Garden's image clue while in the Living room at step 4 hides the message and the
	/// inventory, then advances.
	/// </summary>
	void TutorialCheckImageClue()
	{
		if(m_ImgClueRoomId == RoomId.Garden
		&& Room == RoomId.Living
		&& m_Data.TutorialStep == 4 )
		{
			TH_GameInfo.Instance.Hide();
			m_UIManager.ForceHideInventory = true;
			m_UIManager.InventoryEnabled = false;
			AdvanceTutorialStep();
		}
	}

	/// <summary>
	/// Runs on leaving PuzzleFound. In the Living room at step 5 it advances and re-enables the
	/// ThunderView button.
	/// </summary>
	void TutorialCheckPuzzleFound()
	{
		if(Room == RoomId.Living && m_Data.TutorialStep == 5 )
		{
			AdvanceTutorialStep();
			TH_GameInfo.Instance.Display("TH_TUT_11", -1.0f);
			m_UIManager.ForceHideThunderView = false;
			m_UIManager.BtnThunderViewEnabled = true;
		}
	}

	/// <summary>
	/// The step is saved immediately, so progress survives leaving the scene.
	/// </summary>
	void AdvanceTutorialStep()
	{
		m_Data.TutorialStep++;
		DataController.Instance.GameData.SaveData();
	}

	/// <summary>
	/// Step 0: only the item tagged Twiggy stays interactive, and walking is blocked until the
	/// first message's Next button is pressed. The trigger handlers react only to colliders tagged
	/// Player.
	/// </summary>
	void StartTutorial00()
	{
		m_UIManager.ForceHideThunderView = true;
		m_UIManager.BtnThunderViewEnabled = false;

		foreach( var item in m_InteractiveItems ){
			item.enabled = false;
		}
		GetInteractiveItem(TH_TapItem.Twiggy).enabled = true;

		Player.WalkEnabled = false;
		TH_GameInfo.Instance.Display("TH_TUT_01", TH_GameInfo.ButtonType.Next, () => {
			m_TutorialArrow.Show( m_MainNpc.transform.position);
			TH_GameInfo.Instance.Display("TH_TUT_02", -1.0f);
			Player.WalkEnabled = true;
		});

		// The TUTORIAL object and its children are looked up by name, so they must exist with
		// these names when step 0 runs.
		var tutorialArea = GameObject.Find("TUTORIAL");
		var triggerWalk = tutorialArea.transform.FindChild("TriggerWalk").GetComponent<TriggerUpwards>();
		// This handler runs once: after the first exit it shows the message and disables the
		// trigger component.
		triggerWalk.OnTriggerExitEvent += (object sender, Collider other) => {
			if( other.tag == "Player" ){
				TH_GameInfo.Instance.Display("TH_TUT_03", -1.0f);
				(sender as TriggerUpwards).enabled = false;
			}
		};

		var triggerTalk = tutorialArea.transform.FindChild("TriggerTalk").GetComponent<TriggerUpwards>();
		// Entering the talk trigger hides the arrow, and leaving it shows the arrow again over the
		// main NPC.
		triggerTalk.OnTriggerEnterEvent += (object sender, Collider other) => {
			if( other.tag == "Player" ){
				m_TutorialArrow.Hide();
				TH_GameInfo.Instance.Display("TH_TUT_04", -1.0f);
			}
		};
		triggerTalk.OnTriggerExitEvent += (object sender, Collider other) => {
			if( other.tag == "Player" ){
				m_TutorialArrow.Show( m_MainNpc.transform.position );
				TH_GameInfo.Instance.Display("TH_TUT_03", -1.0f);
			}
		};
	}

	/// <summary>
	/// Step 1: only the Twiggo item is interactive, and the arrow points at the side NPC.
	/// </summary>
	void StartTutorial01()
	{
		m_UIManager.ForceHideThunderView = true;
		m_UIManager.BtnThunderViewEnabled = false;

		foreach( var item in m_InteractiveItems ){
			item.enabled = false;
		}
		GetInteractiveItem(TH_TapItem.Twiggo).enabled = true;

		m_TutorialArrow.Show( m_SideNpc.transform.position );
		TH_GameInfo.Instance.Display("TH_TUT_05", -1.0f);
	}

	/// <summary>
	/// Step 2: only the hall door is interactive, and the arrow points at it.
	/// </summary>
	void StartTutorial02()
	{
		m_UIManager.ForceHideThunderView = true;
		m_UIManager.BtnThunderViewEnabled = false;

		foreach( var item in m_InteractiveItems ){
			item.enabled = false;
		}
		var gameItem = GetInteractiveItem(TH_TapItem.Door_Hall);
		gameItem.enabled = true;

		m_TutorialArrow.Show(gameItem.transform.position);
		TH_GameInfo.Instance.Display("TH_TUT_06", -1.0f);
	}

	/// <summary>
	/// Step 3: only the living room door is interactive.
	/// </summary>
	void StartTutorial03()
	{
		m_UIManager.ForceHideThunderView = true;
		m_UIManager.BtnThunderViewEnabled = false;

		foreach( var item in m_InteractiveItems ){
			item.enabled = false;
		}
		var gameItem = GetInteractiveItem(TH_TapItem.Door_Living);
		gameItem.enabled = true;

		m_TutorialArrow.Show(gameItem.transform.position);
		TH_GameInfo.Instance.Display("TH_TUT_08", -1.0f);
	}

	/// <summary>
	/// Step 4: the inventory is shown and walking and every item are off, so the image clue is the
	/// remaining way forward.
	/// </summary>
	void StartTutorial04()
	{
		m_UIManager.ForceHideThunderView = true;
		m_UIManager.BtnThunderViewEnabled = false;

		m_UIManager.ForceHideInventory = false;
		m_UIManager.InventoryEnabled = true;

		foreach( var item in m_InteractiveItems ){
			item.enabled = false;
		}

		Player.WalkEnabled = false;
		TH_GameInfo.Instance.Display("TH_TUT_09", -1.0f);
    }

	/// <summary>
	/// Step 5: the ThunderView button is allowed only while the player is inside the puzzle-range
	/// trigger. Entering ThunderView runs Tut05_ShowThunderView once.
	/// </summary>
	void StartTutorial05()
	{
		m_UIManager.ForceHideThunderView = true;
		m_UIManager.BtnThunderViewEnabled = false;

		foreach( var item in m_InteractiveItems ){
			item.enabled = false;
		}

		Player.WalkEnabled = true;
		TH_GameInfo.Instance.Display("TH_TUT_10", -1.0f);

		var tutorialArea = GameObject.Find("TUTORIAL");
		var triggerPuzzleRange = tutorialArea.transform.FindChild("TriggerPuzzleRange").GetComponent<TriggerUpwards>();
		triggerPuzzleRange.OnTriggerEnterEvent += Tut05_EnterFishRange;
		triggerPuzzleRange.OnTriggerExitEvent += Tut05_ExitFishRange;

		m_ShowThunderViewEvent += Tut05_ShowThunderView;
	}

	void Tut05_EnterFishRange(object sender, Collider other)
	{
		if( other.tag == "Player" ){
			m_UIManager.ForceHideThunderView = false;
			m_UIManager.BtnThunderViewEnabled = true;
			TH_GameInfo.Instance.Display("TH_TUT_14", -1.0f);
		}
	}

	void Tut05_ExitFishRange(object sender, Collider other)
	{
		if( other.tag == "Player" ){
			m_UIManager.BtnThunderViewEnabled = false;
			m_UIManager.ForceHideThunderView = true;
			TH_GameInfo.Instance.Display("TH_TUT_10", -1.0f);
		}
	}

	/// <summary>
	/// Called through m_ShowThunderViewEvent at the end of ShowThunderView. It unsubscribes itself
	/// and both range handlers, so the button stays hidden after this first use.
	/// </summary>
	void Tut05_ShowThunderView()
	{
		m_ShowThunderViewEvent -= Tut05_ShowThunderView;
		m_UIManager.BtnThunderViewEnabled = false;
		m_UIManager.ForceHideThunderView = true;
		var tutorialArea = GameObject.Find("TUTORIAL");
		var triggerPuzzleRange = tutorialArea.transform.FindChild("TriggerPuzzleRange").GetComponent<TriggerUpwards>();
		triggerPuzzleRange.OnTriggerEnterEvent -= Tut05_EnterFishRange;
		triggerPuzzleRange.OnTriggerExitEvent -= Tut05_ExitFishRange;

		TH_GameInfo.Instance.Display("TH_TUT_12", 4.0f);
		TH_GameInfo.Instance.Display("TH_TUT_13", -1.0f);
	}

	/// <summary>
	/// Step 6: the inventory is shown and every item is disabled. Opening the map runs
	/// Tut06_OpenMap once.
	/// </summary>
	void StartTutorial06()
	{
		TH_GameInfo.Instance.Display("TH_TUT_15", -1.0f);

		m_UIManager.ForceHideInventory = false;
		m_UIManager.InventoryEnabled = true;
		m_UIManager.UIInventory.UpdateVisual(true);

		foreach( var item in m_InteractiveItems ){
			item.enabled = false;
		}

		m_OpenMapEvent += Tut06_OpenMap;
	}

	/// <summary>
	/// One-shot handler: it removes itself before showing its message.
	/// </summary>
	void Tut06_OpenMap()
	{
		m_OpenMapEvent -= Tut06_OpenMap;
		TH_GameInfo.Instance.Display("TH_TUT_16", -1.0f);
	}

	/// <summary>
	/// Step 7: only the trunk item is interactive. Loading the trunk scene completes the step in
	/// Tut7_CheckLoadTrunk.
	/// </summary>
	void StartTutorial07()
	{
		TH_GameInfo.Instance.Display("TH_TUT_17", -1.0f);

		m_UIManager.ForceHideInventory = true;
		m_UIManager.InventoryEnabled = false;

		foreach( var item in m_InteractiveItems ){
			item.enabled = false;
		}

		var trunkDoor = GetInteractiveItem(TH_TapItem.Trunk);
		trunkDoor.enabled = true;

		m_TutorialArrow.Show(trunkDoor.transform.position);
	}

	/// <summary>
	/// Called by LoadScene before the switch to Loading, so the advanced step is saved before the
	/// scene changes.
	/// </summary>
	void Tut7_CheckLoadTrunk(Scenes_Ench scene)
	{
		if(m_Data.TutorialStep == 7 && scene == Scenes_Ench.trunk )
		{
			AdvanceTutorialStep();
		}
	}

	/// <summary>
	/// Step 8 acts only in the Garden. It points at the kitchen door, then the basement door,
	/// whichever room is first undiscovered, and advances once both rooms are discovered.
	/// </summary>
	void StartTutorial08()
	{
		if(Room == RoomId.Garden && m_Data.TutorialStep == 8 )
		{
			if(!m_Data.RoomListController.Room(RoomId.Kitchen).IsDiscovered)
			{
				TH_GameInfo.Instance.Display("TH_TUT_Chef", TH_GameInfo.ButtonType.Close, () => {
					m_TutorialArrow.Hide();
				});

				var doorKitchen = GetInteractiveItem(TH_TapItem.Door_Kitchen);
				m_TutorialArrow.Show(doorKitchen.transform.position);
			}
			else if(!m_Data.RoomListController.Room(RoomId.Basement).IsDiscovered)
			{
				TH_GameInfo.Instance.Display("TH_TUT_Edison", TH_GameInfo.ButtonType.Close, () => {
					m_TutorialArrow.Hide();
				});

				var doorBasement = GetInteractiveItem(TH_TapItem.Door_Basement);
				m_TutorialArrow.Show(doorBasement.transform.position);
			}else{
				AdvanceTutorialStep();
			}
		}
	}

	/// <summary>
	/// Linear search that returns the first item with a matching TapItem, or null when there is
	/// none.
	/// </summary>
	private TH_InteractiveItem GetInteractiveItem(TH_TapItem tapItemId)
	{
		foreach( var item in m_InteractiveItems ){
			if( item.TapItem == tapItemId){
				return item;
			}
		}

		return null;
	}

	void ItemInRange(TH_Tappable tappable)
	{
		m_UIManager.ShowInteraction(tappable);
	}

	void ItemOutOfRange(TH_Tappable tappable)
	{
		m_UIManager.HideInteraction(tappable, false);
	}

	void ItemPaused(TH_Tappable tappable)
	{
		m_UIManager.HideInteraction(tappable, true);
	}

	void ItemUnPaused(TH_Tappable tappable)
	{
		m_UIManager.ShowInteraction(tappable);
	}

	/// <summary>
	/// Shows the clue animation when the room has a new mission or all missions are complete. It
	/// does nothing while the side character is undiscovered.
	/// </summary>
	public void UpdateSidecharAnimation()
	{
		var currentRoom = m_Data.RoomListController.CurrentRoom;
		if( currentRoom.IsSideCharDiscovered ){
			var progress = currentRoom.GetMissionProgress();
			if(progress == MissionProgress.NewMission
	   			|| progress == MissionProgress.AllComplete ){
				m_SideNpc.HasClue = true;
				m_SideNpc.PlayState(TH_SideCharAnimation.State.ClueIdle);
			}else{
				m_SideNpc.HasClue = false;
				m_SideNpc.PlayState(TH_SideCharAnimation.State.Idle);
			}
		}
	}

	/// <summary>
	/// Prefers a spawn point whose ComingFrom matches the saved last scene, then any spawn marked
	/// DefaultSpawn, and otherwise returns null.
	/// </summary>
	TH_SpawnPoint GetSpawnPoint()
	{
		var arr = FindObjectsOfType(typeof(TH_SpawnPoint)) as TH_SpawnPoint[];

		var lastScene = m_Data.LastScene;
		foreach( var spawn in arr ){
			if( spawn.ComingFrom == lastScene ){
				return spawn;
			}
		}

		foreach( var spawn in arr ){
			if( spawn.DefaultSpawn ){
				return spawn;
			}
		}
		return null;
	}

	/// <summary>
	/// Activates only the first piece matching both room and mission index.
	/// </summary>
	public void ActivatePuzzlePiece( RoomId roomId, int missionIndex )
	{
		foreach( var piece in m_PuzzlePieces ){
			if( piece.RoomId == roomId
	   			&& piece.MissionIndex == missionIndex)
			{
				piece.gameObject.SetActive(true);
				break;
			}
		}
	}

	public void ActivatePuzzlePieceDing(int missionIndex)
	{
		foreach( var piece in m_PuzzlePiecesDing ){
			if( piece.MissionIndex == missionIndex )
			{
				piece.gameObject.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// instant is passed through to the inventory visual update.
	/// </summary>
	public void UpdateInventory( bool instant = false )
	{
		m_UIManager.UIInventory.UpdateVisual( instant );
	}
	#region Button Events

	/// <summary>
	/// Subscribed to the ThunderView button only while in AdventureView.
	/// </summary>
	public void SwitchToThunderView()
	{
		m_StateMachine.SwitchState( State.ThunderView );
	}
	/// <summary>
	/// The button component is off during the fade and is turned back on just before switching to
	/// AdventureView.
	/// </summary>
	public void FadeToAdventureView()
	{
		m_UIManager.FadeToBlack();
		m_UIManager.BtnThunderView.enabled = false;
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			m_UIManager.BtnThunderView.enabled = true;
			m_StateMachine.SwitchState( State.AdventureView );
		}));
	}

	public void ShowReward(RewardController reward)
	{
			m_CurrentReward = reward;
			m_StateMachine.SwitchState( State.RewardInfo );
	}

	public void ShowRewardGroup(TH_TapItem item)
	{
			m_ActiveRewardGroup = item;
			m_StateMachine.SwitchState( State.RewardGroup );
	}

	public void OpenMap()
	{
		m_StateMachine.SwitchState( State.Map );
	}

	/// <summary>
	/// Both values must be set before the switch, because EnterImageClue's tutorial check and
	/// ShowImageClue read them.
	/// </summary>
	public void OpenImageClue( MissionController missionController, RoomId roomId )
	{
		m_ImgClueMissionController = missionController;
		m_ImgClueRoomId = roomId;
		m_StateMachine.SwitchState( State.ImageClue );
	}

	public void StartPuzzleFound()
	{
		m_StateMachine.SwitchState( State.PuzzleFound );
	}

	public void PauseGame()
	{
		m_StateMachine.SwitchState( State.Paused );
	}

	/// <summary>
	/// Same room-to-scene mapping as LoadGame. Only the Garden branch also runs the step 0 tutorial
	/// check.
	/// </summary>
	public void PlayGizmoGame()
	{
		switch( m_Data.RoomListController.CurrentRoom.Id)
		{
		case RoomId.Garden:
			TutorialCheckPlayGame();
			LoadScene( Scenes_Ench.BE_Menu );
			break;
		case RoomId.Kitchen:
			LoadScene( Scenes_Ench.Chef_LevelSelection );
			break;
		case RoomId.Basement:
			LoadScene( Scenes_Ench.ED_LevelSelection );
			break;
		case RoomId.Living:
			LoadScene( Scenes_Ench.ST_Menu );
			break;
		default:
			break;
		}
	}

	public void StartConversation(TH_TapItem item)
	{
		m_IsConversationMain = true;
		m_CurrentConversation = MainConversation;
		m_StateMachine.SwitchState(State.Conversation);
	}

	/// <summary>
	/// An undiscovered side character only shows an info message whose key is built from the room
	/// id. Otherwise the mission progress decides between starting the side conversation and
	/// showing a status message.
	/// </summary>
	public void StartSideCharConversation(TH_TapItem item)
	{
		var currentRoom = m_Data.RoomListController.CurrentRoom;
		if(!currentRoom.IsSideCharDiscovered)
		{
			TH_GameInfo.Instance.Display("TH_" + currentRoom.Id.ToString() + "_UnlockInfo", 4.0f);
		}else{
			var missionProgress = currentRoom.GetMissionProgress();
			switch( missionProgress )
			{
			case MissionProgress.FirstMission:
			case MissionProgress.NewMission:
				m_IsConversationMain = false;
				m_CurrentConversation = SideConversation;
				m_StateMachine.SwitchState(State.Conversation);
				break;
			case MissionProgress.AllComplete:
				TH_GameInfo.Instance.Display("TH_MissionsComplete", 4.0f);
				break;
			case MissionProgress.MissionActive:
				TH_GameInfo.Instance.Display("TH_MissionsActive", 4.0f);
				break;
			case MissionProgress.NoMissions:
				TH_GameInfo.Instance.Display("TH_MissionsEmpty", 4.0f);
				break;
			default:
				break;
			}
		}
	}
	#endregion

	/// <summary>
	/// WaitForSeconds uses scaled time, so with Time.timeScale at 0 the action never runs. The
	/// coroutine is started from an IEnumerator, so StopCoroutine by name cannot cancel it.
	/// </summary>
	private IEnumerator WaitAndCallCR( float delay, System.Action action )
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	#region Scene Management

	public void LoadRoom( RoomId room )
	{
		LoadScene( GL_Loading.RoomToScene(room) );
	}

	/// <summary>
	/// Maps a room to its game's entry scene. Rooms not listed load nothing.
	/// </summary>
	public void LoadGame( RoomId room )
	{
		switch( room )
		{
		case RoomId.Basement:
			LoadScene( Scenes_Ench.ED_LevelSelection );
			break;
		case RoomId.Garden:
			LoadScene( Scenes_Ench.BE_Menu );
			break;
		case RoomId.Kitchen:
			LoadScene( Scenes_Ench.Chef_LevelSelection );
			break;
		case RoomId.Living:
			LoadScene( Scenes_Ench.ST_Menu );
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Every scene change passes through here, apart from the pause menu's exit, which sets
	/// m_SceneToLoad and switches directly.
	/// </summary>
	public void LoadScene( Scenes_Ench scene )
	{
		Tut7_CheckLoadTrunk(scene);
		
		m_SceneToLoad = scene;
		m_StateMachine.SwitchState(State.Loading);
	}
	#endregion

	#region Cross State
	private void SetWalkTargetsEnabled( bool isEnabled )
	{
		foreach( var target in m_WalkTargetArr ){
			target.enabled = isEnabled;
		}
	}

	private void SetTapRewardsEnabled( bool isEnabled )
	{
		foreach( var target in m_TapRewardsArr ){
			target.enabled = isEnabled;
		}
	}

	/// <summary>
	/// Pausing highlights makes each item raise its pause event, which hides its interaction prompt
	/// through ItemPaused.
	/// </summary>
	private void PauseInteraction()
	{
		foreach( var item in m_InteractiveItems ){
			item.PauseHighlight();
		}
	}

	private void UnPauseInteraction()
	{
		foreach( var item in m_InteractiveItems ){
			item.UnPauseHighlight();
		}
	}

	/// <summary>
	/// Started by name so that the exits of the intro states can stop it with
	/// StopCoroutine("FadeToBlackCR").
	/// </summary>
	private IEnumerator FadeToBlackCR( float delay )
	{
		yield return new WaitForSeconds(delay);
		m_UIManager.FadeToBlack();
	}
	#endregion

	#region AdventureMode

	/// <summary>
	/// The tutorial is tried after the UI flags are set, because a tutorial step overrides them,
	/// for example by hiding the ThunderView button again.
	/// </summary>
	private void EnterAdventureView()
	{
		StartCoroutine("AdventureFadeToNoneCheckCR");

		m_UIManager.InventoryEnabled = true;
		m_UIManager.BtnPauseEnabled = true;
		Player.gameObject.SetActive(true);
		Player.Resume();
		Player.enabled = true;

		CamManager.SwitchToAdventureView();

		// Returning from ThunderView turns the player to face the ThunderView camera's yaw.
		if( m_StateMachine.PreviousState == State.ThunderView)
		{
			Player.transform.rotation = Quaternion.Euler(0.0f, CamManager.ThunderViewYRot, 0.0f);
		}

		SetWalkTargetsEnabled(true);
		// The handler is added here and removed in ExitAdventureView, so at most one subscription
		// exists while in this state.
		m_UIManager.BtnThunderView.OnClickEvent += SwitchToThunderView;
		m_UIManager.BtnThunderViewEnabled = true;

		m_UIManager.ContextInteractionEnabled = true;

		TryStartTutorial();

		UnPauseInteraction();
	}

	/// <summary>
	/// The ThunderView button keeps its enabled flag only when CurrentState reads ThunderView
	/// during this exit.
	/// </summary>
	private void ExitAdventureView()
	{
		StopCoroutine("AdventureFadeToNoneCheckCR");

		Player.enabled = false;
		SetWalkTargetsEnabled(false);
		PauseInteraction();

		m_UIManager.ContextInteractionEnabled = false;
		m_UIManager.BtnThunderView.OnClickEvent -= SwitchToThunderView;
		if( m_StateMachine.CurrentState != State.ThunderView )
		{
			m_UIManager.BtnThunderViewEnabled = false;
		}

	}

	/// <summary>
	/// Every 0.5 seconds while in AdventureView, a fade left at or above 0.99 alpha is faded back
	/// out. It runs until ExitAdventureView or OnDestroy stops it.
	/// </summary>
	IEnumerator AdventureFadeToNoneCheckCR()
	{
		while(true)
		{
			yield return new WaitForSeconds(.5f);
			if(m_UIManager.TwnFade.alpha >= 0.99f)
			{
				m_UIManager.FadeToNone();
			}
		}
	}
	#endregion

	#region ThunderViewMode

	/// <summary>
	/// Returning from the overlay states (Paused, Map, ImageClue, PuzzleFound) shows the view at
	/// once. Coming from other states, it fades to black first and shows the view after
	/// CamFadeDuration.
	/// </summary>
	private void EnterThunderView()
	{
		TH_AudioManager.Instance.ThunderViewON.AS.Play();

		m_UIManager.BtnPauseEnabled = true;

		if( m_StateMachine.PreviousState == State.Paused
		|| m_StateMachine.PreviousState == State.Map
		|| m_StateMachine.PreviousState == State.ImageClue
		|| m_StateMachine.PreviousState == State.PuzzleFound)
		{
			ShowThunderView();
		}else{
			m_UIManager.FadeToBlack();
			StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
				ShowThunderView();
			}));
		}
	}

	/// <summary>
	/// Swaps the button sprites back and disables every puzzle piece, so pieces can be used only
	/// inside ThunderView.
	/// </summary>
	private void ExitThunderView()
	{
		TH_AudioManager.Instance.ThunderViewOFF.AS.Play();

		m_UIManager.BtnThunderView.OnClickEvent -= FadeToAdventureView;
		if( m_StateMachine.CurrentState != State.AdventureView )
		{
			m_UIManager.BtnThunderViewEnabled = false;
		}

		m_UIManager.SprtThunderViewOn.enabled = true;
		m_UIManager.SprtThunderViewOff.enabled = false;
		foreach( var piece in m_PuzzlePieces ){
			piece.enabled = false;
		}
	}

	/// <summary>
	/// The tutorial hook m_ShowThunderViewEvent is raised last, after the button has been enabled,
	/// so step 5's handler can hide it again.
	/// </summary>
	private void ShowThunderView()
	{
		m_UIManager.FadeToNone();
		m_UIManager.InventoryEnabled = true;

		m_UIManager.BtnThunderView.OnClickEvent += FadeToAdventureView;
		m_UIManager.BtnThunderViewEnabled = true;
		Player.gameObject.SetActive(false);
		CamManager.SwitchToThunderView();

		m_UIManager.SprtThunderViewOn.enabled = false;
		m_UIManager.SprtThunderViewOff.enabled = true;
		foreach( var piece in m_PuzzlePieces ){
			piece.enabled = true;
		}

		m_ShowThunderViewEvent();
	}
	#endregion

	#region Paused

	/// <summary>
	/// The time scale is set to 0 only after the half fade, because WaitForSeconds stops advancing
	/// once the scale is 0.
	/// </summary>
	private void EnterPaused()
	{
		m_UIManager.FadeToHalf();
		m_UIManager.BtnPauseEnabled = false;
		m_UIManager.InventoryEnabled = false;
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			Time.timeScale = 0.0f;
			m_UIManager.PauseMenuEnabled = true;
		}));
	}

	/// <summary>
	/// Resuming and exiting happen in ResumeFromPause and ToMainMenuFromPause, which the pause menu
	/// buttons call.
	/// </summary>
	private void ExitPaused()
	{

	}

	/// <summary>
	/// The time scale is restored before the coroutine starts, otherwise its WaitForSeconds would
	/// never finish. The machine then returns to the state that was active before Paused.
	/// </summary>
	private void ResumeFromPause()
	{
		Time.timeScale = 1.0f;
		m_UIManager.FadeToNone();
		m_UIManager.PauseMenuEnabled = false;
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			m_StateMachine.SwitchState( m_StateMachine.PreviousState);
		}));
	}

	private void ToMainMenuFromPause()
	{
		Time.timeScale = 1.0f;
		m_UIManager.FadeToNone();
		m_UIManager.PauseMenuEnabled = false;
		m_SceneToLoad = Scenes_Ench.garden_menu;
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			m_StateMachine.SwitchState(State.Loading);
		}));
	}
	#endregion

	#region Map

	/// <summary>
	/// The player rests, and the map appears after the half fade.
	/// </summary>
	private void EnterMap()
	{
		Player.Rest();
		m_UIManager.FadeToHalf();
		m_UIManager.BtnPauseEnabled = false;
		m_UIManager.InventoryEnabled = false;
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			ShowMap();
		}));
	}

	private void ExitMap()
	{
	}

	/// <summary>
	/// Raising m_OpenMapEvent lets the step 6 tutorial react to the map opening.
	/// </summary>
	private void ShowMap()
	{
		m_UIManager.ActivateBtnBack( ()=> {
			HideMap();
		});
		m_UIManager.ShowMap();
		m_OpenMapEvent();
	}

	/// <summary>
	/// Returns to the previous state only once the UI manager reports the map hidden.
	/// </summary>
	private void HideMap()
	{
		m_UIManager.FadeToNone();
		m_UIManager.HideMap( ()=> {
			m_StateMachine.SwitchState( m_StateMachine.PreviousState);
		});
	}
	#endregion

	#region RewardInfo

	/// <summary>
	/// The reward camera and info appear behind a fade to black. The back button fades into
	/// AdventureView when the player came from there, and otherwise switches straight back.
	/// </summary>
	private void EnterRewardInfo()
	{
		Player.Rest();
		m_UIManager.InventoryEnabled = false;
		m_UIManager.BtnPauseEnabled = false;

		m_UIManager.FadeToBlack();
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			m_UIManager.FadeToNone();
			CamManager.ShowReward(m_CurrentReward);
			m_UIManager.ShowRewardInfo(m_CurrentReward);
			m_UIManager.ActivateBtnBack( ()=> {
				m_UIManager.HideRewardInfo();

				if( m_StateMachine.PreviousState == State.AdventureView)
				{
				 	FadeToAdventureView();
				}else{
					m_StateMachine.SwitchState( m_StateMachine.PreviousState );
				}
			});
		}));
	}

	/// <summary>
	/// When leaving for any state other than AdventureView, the reward camera is hidden after
	/// CamFadeDuration. When going to AdventureView it is hidden at once, because
	/// FadeToAdventureView has already waited through the fade.
	/// </summary>
	private void ExitRewardInfo()
	{
		if( m_StateMachine.CurrentState != State.AdventureView )
		{
			StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
				CamManager.HideReward(m_CurrentReward);
			}));
		}else{
			CamManager.HideReward(m_CurrentReward);
		}
	}
	#endregion
	#region RewardGroup

	/// <summary>
	/// Tap rewards are enabled only while the group is on screen, and the back button always
	/// returns through FadeToAdventureView.
	/// </summary>
	private void EnterRewardGroup()
	{
		Player.Rest();
		m_UIManager.InventoryEnabled = false;
		m_UIManager.BtnPauseEnabled = false;

		m_UIManager.FadeToBlack();
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			m_UIManager.FadeToNone();

			CamManager.ShowRewardGroup(m_ActiveRewardGroup);
			SetTapRewardsEnabled(true);
			m_UIManager.ActivateBtnBack( ()=> {
				FadeToAdventureView();
			});
		}));
	}

	/// <summary>
	/// Uses the same delayed or immediate hiding rule as ExitRewardInfo.
	/// </summary>
	private void ExitRewardGroup()
	{
		SetTapRewardsEnabled(false);
		if( m_StateMachine.CurrentState != State.AdventureView )
		{
			StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
				CamManager.HideRewardGroup(m_ActiveRewardGroup);
			}));
		}else{
			CamManager.HideRewardGroup(m_ActiveRewardGroup);
		}
	}
	#endregion
	#region Conversation

	/// <summary>
	/// Music crossfades to the gizmos theme over 2 seconds. After the fade, the player is moved to
	/// the conversation's ThunderPos.
	/// </summary>
	private void EnterConversation()
	{
		m_TutorialArrow.Hide();
		TH_GameInfo.Instance.Hide();
		Player.Rest();
		m_UIManager.InventoryEnabled = false;
		m_UIManager.BtnPauseEnabled = false;
		m_UIManager.FadeToBlack();

		if(AudioPreferences.Instance.MusicEnabled)
		{
			TH_AudioManager.Instance.CrossfadeAudio(TH_AudioManager.Instance.Music.AS, TH_AudioManager.Instance.GizmosTheme.AS, 2.0f);
		}

		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			m_UIManager.FadeToNone();
			CamManager.StartConversation( m_CurrentConversation.ConversationCamera );

			Player.transform.position = m_CurrentConversation.ThunderPos.position;
			Player.transform.rotation = m_CurrentConversation.ThunderPos.rotation;

			m_CurrentConversation.StartConversation();
			// A main conversation shows a message with a Play button that starts the room's game
			// and adds a back button. A side conversation only activates the side conversation UI.
			if(m_IsConversationMain)
			{
				TH_GameInfo.Instance.Display("TH_" + m_Data.RoomListController.CurrentRoom.Id.ToString().ToUpper() + "_MainChar" , TH_GameInfo.ButtonType.Play, () => {
					PlayGizmoGame();
				});
			}else{
				m_UIManager.ConversationSide.gameObject.SetActive( true );
			}

			if( m_IsConversationMain )
			{
				m_UIManager.ActivateBtnBack( ()=>{
					TH_GameInfo.Instance.Hide();
					StopConversation();
				});
			}
		}));
	}

	/// <summary>
	/// Reverses what EnterConversation set up. Only a side conversation runs the step 1 tutorial
	/// check.
	/// </summary>
	private void ExitConversation()
	{
		if(AudioPreferences.Instance.MusicEnabled)
		{
			TH_AudioManager.Instance.CrossfadeAudio(TH_AudioManager.Instance.GizmosTheme.AS, TH_AudioManager.Instance.Music.AS, 2.0f);
		}
		m_CurrentConversation.EndConversation();
		if( !m_IsConversationMain )
		{
			m_UIManager.ConversationSide.gameObject.SetActive( false );
		}
		CamManager.EndConversation( m_CurrentConversation.ConversationCamera );

		if( !m_IsConversationMain )
		{
			TutorialCheckStopSideCharConversation();
		}
	}

	public void StopConversation()
	{
		FadeToAdventureView();
	}
	#endregion
	#region FlyIntro

	/// <summary>
	/// The flight ends through FlyFinishedHandler, which waits for a tap before dequeuing the next
	/// intro state.
	/// </summary>
	private void EnterFlyIntro()
	{
		m_UIManager.InventoryEnabled = false;
		m_UIManager.BtnPauseEnabled = false;
		m_UIManager.BtnThunderViewEnabled = false;
		m_UIManager.FadeToNone();
		CamManager.FlyFinishedEvent += FlyFinishedHandler;
		CamManager.PlayFly();
		if(m_MainNpc)
		{
			m_MainNpc.PlayState(TH_CharAnimation.State.FirstCam);
		}
	}

	/// <summary>
	/// Unsubscribing here keeps the handler from running again on a later flight.
	/// </summary>
	private void ExitFlyIntro()
	{
		StopCoroutine("FadeToBlackCR");
		CamManager.FlyFinishedEvent -= FlyFinishedHandler;
		CamManager.CloseFly();
		if(m_MainNpc)
		{
			m_MainNpc.PlayState(TH_CharAnimation.State.FistIdle);
		}
	}

	/// <summary>
	/// After the tap, the screen fades to black and the next queued state starts CamFadeDuration
	/// later.
	/// </summary>
	private void FlyFinishedHandler()
	{
		m_UIManager.ActivateTapToContinue( ()=> {
			m_UIManager.FadeToBlack();
			StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
				m_StateMachine.SwitchState(m_EnterRoomSequence.Dequeue());
			}));
		});
	}
	#endregion
	#region SideChar Unlock / Walkthrough

	/// <summary>
	/// Both timers are measured from the NPC's IntroDuration. For example, with 3 seconds the fade
	/// starts at 2.7 seconds and the next queued state starts at 3.0 seconds.
	/// </summary>
	private void EnterSideCharUnlock()
	{
		var sideCharIntroDelay = m_SideNpc.IntroDuration;

		m_UIManager.InventoryEnabled = false;
		m_UIManager.BtnPauseEnabled = false;
		m_UIManager.BtnThunderViewEnabled = false;
		m_UIManager.FadeToNone();
		CamManager.StartConversation( SideConversation.ConversationCamera );
		if(m_SideNpc)
		{
			m_SideNpc.PlayState(TH_SideCharAnimation.State.FirstCam);
		}
		// Both coroutines are started by name, so ExitSideCharUnlock can stop them.
		StartCoroutine("FadeToBlackCR", sideCharIntroDelay - CamFadeDuration );
		StartCoroutine("WaitAndCloseSideCharCR", sideCharIntroDelay );
	}

	/// <summary>
	/// The side NPC is left on its clue idle animation after the unlock.
	/// </summary>
	private void ExitSideCharUnlock()
	{
		StopCoroutine("FadeToBlackCR");
		StopCoroutine("WaitAndCloseSideCharCR");
		CamManager.EndConversation( SideConversation.ConversationCamera );
		m_SideNpc.PlayState(TH_SideCharAnimation.State.ClueIdle);
	}

	private IEnumerator WaitAndCloseSideCharCR( float delay )
	{
		yield return new WaitForSeconds(delay);
		m_StateMachine.SwitchState(m_EnterRoomSequence.Dequeue());
	}
	#endregion
	#region RewardUnlock

	/// <summary>
	/// Shows the pending rewards one by one, then dequeues the next intro state.
	/// </summary>
	private void EnterRewardUnlock()
	{
		m_UIManager.InventoryEnabled = false;
		m_UIManager.BtnPauseEnabled = false;
		m_UIManager.BtnThunderViewEnabled = false;
		ShowRewardIfAvailable();
	}

	private void ExitRewardUnlock()
	{
		StopCoroutine("FadeToBlackCR");
		StopCoroutine("WaitAndTryNextRewardCR");
	}

	/// <summary>
	/// Each loop shows the last reward in the list, saves it as discovered and removes it. After 7
	/// seconds it hides the reward and calls itself again. With two rewards, the fade starts at 6.7
	/// seconds, the second reward shows at 7 seconds, and at 14 seconds the empty list moves on to
	/// the next queued state.
	/// </summary>
	private void ShowRewardIfAvailable()
	{
		if(m_RewardsToUnlock.Count > 0)
		{
			m_UIManager.FadeToNone();

			TH_AudioManager.Instance.RewardUnlocked.AS.Play();

			m_CurrentReward = m_RewardsToUnlock[m_RewardsToUnlock.Count - 1];
			m_CurrentReward.Discovered = true;
			DataController.Instance.GameData.SaveData();

			CamManager.ShowReward(m_CurrentReward);

			var rewardInfo = m_Data.RoomListController.CurrentRoom.Reward( m_CurrentReward.LinkedAchievement);
			m_UIManager.ShowRewardInfo(rewardInfo);

			// Indexing throws when no TH_Reward under RewardParent carries this achievement.
			m_RewardsDict[m_CurrentReward.LinkedAchievement].PlayShowAnimation(CamFadeDuration);

			var loopDelay = 7.0f;

			StartCoroutine("FadeToBlackCR", loopDelay - CamFadeDuration );
			m_RewardsToUnlock.Remove(m_CurrentReward);
			StartCoroutine("WaitAndTryNextRewardCR", loopDelay );

		}else{
			m_StateMachine.SwitchState(m_EnterRoomSequence.Dequeue());
		}
	}
	#endregion

	/// <summary>
	/// Started by name so that ExitRewardUnlock can stop it.
	/// </summary>
	private IEnumerator WaitAndTryNextRewardCR( float delay )
	{
		yield return new WaitForSeconds(delay);
		m_UIManager.HideRewardInfo();
		CamManager.HideReward(m_CurrentReward);
		ShowRewardIfAvailable();
	}
	#region Loading

	/// <summary>
	/// Items are disabled so nothing can be tapped while the scene loads. The load starts after
	/// CamFadeDuration.
	/// </summary>
	private void EnterLoading()
	{
		m_UIManager.ShowLoading();
		foreach( var item in m_InteractiveItems ){
			item.enabled = false;
		}
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			GL_Loading.Instance.LoadScene( m_SceneToLoad );
		}));
	}

	private void ExitLoading()
	{
	}
	#endregion
	#region ImageClue

	/// <summary>
	/// The tutorial check runs before anything is shown, so it can hide the message and the
	/// inventory first.
	/// </summary>
	private void EnterImageClue()
	{
		TutorialCheckImageClue();

		m_UIManager.FadeToHalf();
		m_UIManager.BtnPauseEnabled = false;
		m_UIManager.InventoryEnabled = false;
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			ShowImageClue();
		}));
	}

	private void ExitImageClue()
	{
	}

	private void ShowImageClue()
	{
		m_UIManager.ActivateBtnBack( ()=> {
			HideImageClue();
		});
		m_UIManager.ShowImageClue(m_ImgClueMissionController, m_ImgClueRoomId);
	}

	/// <summary>
	/// Unlike the map, the switch back happens at once, without waiting for a hide callback.
	/// </summary>
	private void HideImageClue()
	{
		m_UIManager.FadeToNone();
		m_UIManager.HideImageClue(m_ImgClueRoomId);
		m_StateMachine.SwitchState( m_StateMachine.PreviousState);
	}
	#endregion

	#region PuzzleFound

	/// <summary>
	/// No fade is started here. ShowPuzzleFound runs after CamFadeDuration.
	/// </summary>
	private void EnterPuzzleFound()
	{
		TH_GameInfo.Instance.Hide();
		
		m_UIManager.BtnPauseEnabled = false;
		m_UIManager.InventoryEnabled = false;
		StartCoroutine( WaitAndCallCR( CamFadeDuration, ()=> {
			ShowPuzzleFound();
		}));
	}

	/// <summary>
	/// The tap coroutine is stopped, which stops the tap subscription only if its one-second wait
	/// has not ended yet.
	/// </summary>
	private void ExitPuzzleFound()
	{
		TutorialCheckPuzzleFound();

		StopCoroutine("TapToContinueCR");
	}

	private void ShowPuzzleFound()
	{
		TH_GameInfo.Instance.Hide();

		m_UIManager.ShowPuzzleFound();
		StartCoroutine("TapToContinueCR");
	}

	/// <summary>
	/// The tap handler is added only after one second, so a tap made while the panel appears does
	/// not close it.
	/// </summary>
	private IEnumerator TapToContinueCR()
	{
		yield return new WaitForSeconds(1.0f);
		TH_GameInfo.Instance.Display("GL_TapTheScreen");
		FingerGestures.OnTap += PuzzleFoundTapHandler;
	}

	/// <summary>
	/// One-shot: it removes itself before hiding the panel and returning to the previous state.
	/// </summary>
	private void PuzzleFoundTapHandler( Vector2 fingerPos )
	{
		FingerGestures.OnTap -= PuzzleFoundTapHandler;
		TH_GameInfo.Instance.Hide();
		HidePuzzleFound();
	}

	private void HidePuzzleFound()
	{
		m_UIManager.FadeToNone();
		m_UIManager.HidePuzzleFound();
		m_StateMachine.SwitchState( m_StateMachine.PreviousState);
	}
	#endregion

	#endregion

}
