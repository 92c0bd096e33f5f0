/*
 * Drives the tree-house room scenes as a player would and checks both what the scene shows and
 * what the game saves. Each test first shapes a profile in the live game data: the tutorial step,
 * earned achievements, discovered rooms, active missions and placed puzzle pieces. It then opens a
 * room through RoomScenes and steps it with Click, Wait, Contact, Reach, Press and TapScreen,
 * asserting the TH_Controller.State it reaches. Reread builds a fresh GameDataController so
 * assertions can tell saved state from live state. Loading-screen hand-offs are passed with
 * PassLoading, whose returned scene name tells where a door, button or menu led.
 */
using System.Linq;
using Norlera.Controller;
using UnityEngine;
using Xunit;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>The tree-house rooms: entering, walking and interacting, games, missions, pieces, map, tutorial, pause.</summary>
    public class RoomTests : SceneTest
    {
        /// <summary>A booted profile past the tutorial (or at the given step), its achievements unlocked as given.</summary>
        static GameDataController Profile(int tutorialStep = TH_Controller.TutorialCompleteIndex, params AchievementId[] achievements)
        {
            GameDataController data = BootWithProfile();
            AccountGlobalController ag = data.AccountGlobalController;
            // The step is stored as a ushort, so the int default and arguments are cast; tests
            // pass small steps such as 3, 4, 6 and 9.
            ag.TutorialStep = (ushort)tutorialStep;
            // The lambda returns true on every call, so each listed achievement is offered for
            // unlocking with no game condition behind it.
            foreach (AchievementId a in achievements) ag.AchievementListController.TryUnlock(a, () => true);
            // Saved here so that a Reread taken later starts from this setup and not from the boot
            // state.
            data.SaveData();
            return data;
        }

        /// <summary>
        /// Each call builds a new controller; tests compare it with
        /// DataController.Instance.GameData to prove a change reached the save and not only memory.
        /// </summary>
        static GameDataController Reread() { return new GameDataController(); }

        /// <summary>The room in the game's data now, or (saved) as re-read from the save.</summary>
        static RoomController Room(RoomId id, bool saved = false)
        {
            // Without saved, this returns the live room, so tests can change it before a scene
            // opens and see the scene react.
            return (saved ? Reread() : DataController.Instance.GameData).AccountGlobalController.RoomListController.Room(id);
        }

        /// <summary>Opens the inventory (its toggle) and waits out its tweens.</summary>
        static Transform Inventory(RoomScene room)
        {
            // The returned root lets callers look up groups such as GrpClueGarden and GrpMap by
            // path once the panel is open.
            Click(room.UI.UIInventory.transform.FindChild("GrpToggle/Btn"), 60);
            return room.UI.UIInventory.transform;
        }

        [Fact]
        public void EnteringTheGardenFliesInUnlocksTheRewardMeetsTwiggoThenWalks()
        {
            // Step 9 keeps the tutorial from steering the visit, and BE_BeesKiller gives the
            // garden an earned reward to unlock.
            GameDataController data = Profile(9, AchievementId.BE_BeesKiller);
            // This unlocked level is one of the garden's side-character conditions, so Twiggo is
            // met after the reward.
            data.BrokenEngineController.World(2).Level(1).Unlocked = true;
            // The last scene picks the spawn point checked below.
            data.AccountGlobalController.LastScene = Scenes_Ench.hall;

            RoomScene room = RoomScenes.Open(RoomId.Garden);
            Assert.Equal(RoomId.Garden, data.AccountGlobalController.RoomListController.CurrentRoom.Id);
            Assert.Equal(new Vector3(0f, 0f, -50f), room.Player.transform.position);  // the spawn point for hall
            Assert.Equal(TH_Controller.State.FlyIntro, room.State);
            // Discovery is already in the save while the fly-in is still running.
            Assert.True(Room(RoomId.Garden, true).IsDiscovered);

            // The states follow in a fixed order: FlyIntro, a tap, RewardUnlock, SideCharUnlock,
            // then AdventureView. The waits of 5, 0.3, 7 and 2 seconds cover each stage.
            RoomScene.Wait(5f);  // the fly ends: tap to continue
            Assert.True(room.Tap.gameObject.activeSelf);
            Click(room.Tap);
            RoomScene.Wait(0.3f);
            Assert.Equal(TH_Controller.State.RewardUnlock, room.State);
            Assert.True(room.UI.RewardInfo.gameObject.activeSelf);
            Assert.True(Room(RoomId.Garden, true).Rewards[0].Discovered);

            RoomScene.Wait(7f);
            Assert.Equal(TH_Controller.State.SideCharUnlock, room.State);
            Assert.True(Room(RoomId.Garden).IsSideCharDiscovered);

            RoomScene.Wait(2f);
            Assert.Equal(TH_Controller.State.AdventureView, room.State);
            Assert.True(room.Player.enabled);
        }

        /// <summary>A room entered before, its unlocked rewards seen: straight to the walking view.</summary>
        static RoomScene Walking(RoomId id, GameDataController data = null)
        {
            // data only makes sure a profile is booted; the room below is read from
            // DataController.Instance.GameData, not from data.
            data = data ?? Profile();
            RoomController rc = Room(id);
            // Marking the room discovered and its unlockable rewards seen skips the fly-in and the
            // reward screens. Without it, Open would land in FlyIntro and the assertion below
            // would fail.
            rc.SetDiscovered();
            foreach (RewardController r in rc.RewardsToUnlock()) r.Discovered = true;
            RoomScene room = RoomScenes.Open(id);
            Assert.Equal(TH_Controller.State.AdventureView, room.State);
            // Thirty frames let the walking view settle before the caller acts.
            UnityHost.Frames(30);
            return room;
        }

        [Fact]
        public void ATapWalksTheCharacterAndItemsInRangeShowRewardsAndOpenDoors()
        {
            // BE_Tired gives the garden a trophy reward that can be inspected in range.
            RoomScene room = Walking(RoomId.Garden, Profile(9, AchievementId.BE_Tired));
            Vector3 target = new Vector3(4f, 0.5f, 8f);
            // The ground target is projected to screen pixels, so the tap lands where the camera
            // sees that point.
            Vector3 ground = room.MainCamera.WorldToScreenPoint(target);
            RoomScene.TapScreen(new Vector2(ground.x, ground.y));
            Vector3 dest = room.Player.GetComponent<NavMeshAgent>().destination;
            // The agent's destination may sit off the tapped point, so up to one unit is allowed.
            Assert.True(Vector3.Distance(dest, target) < 1f, "tapped " + target + ", going to " + dest);  // the camera follows as it goes
            RoomScene.Wait(4f);
            // After four seconds the character stands on its destination, within 0.01 units.
            Assert.True(Vector3.Distance(dest, room.Player.transform.position) < 0.01f);

            TH_InteractiveItem trophy = room.Rewards[AchievementId.BE_Tired].GetComponent<TH_InteractiveItem>();
            // Entering the trophy's trigger puts it in range; the second interact button then
            // opens its reward info.
            room.Contact(trophy.Trigger);
            UnityHost.Frames(40);
            room.Press(room.UI.Interact2);
            Assert.Equal(TH_Controller.State.RewardInfo, room.State);
            Assert.True(room.UI.RewardInfo.gameObject.activeSelf);
            Click(room.Back, 40);
            Assert.Equal(TH_Controller.State.AdventureView, room.State);
            // Leaving the trigger clears the reward interaction before the door is reached.
            room.Contact(trophy.Trigger, false);
            UnityHost.Frames(40);  // on the way to the door

            room.Reach(TH_TapItem.Door_Kitchen);
            // The first interact button is labelled with the door's target room.
            Assert.Equal("Kitchen", room.UI.Interact1.GetComponentInChildren<UILocalize>().key);
            room.Press(room.UI.Interact1);
            Assert.Equal("kitchen", PassLoading());
            // Leaving the garden records it as the last scene, which decides where the kitchen
            // spawns the player.
            Assert.Equal(Scenes_Ench.garden, DataController.Instance.GameData.AccountGlobalController.LastScene);
            RoomScene kitchen = RoomScenes.Open(RoomId.Kitchen);
            Assert.Equal(new Vector3(0f, 0f, -60f), kitchen.Player.transform.position);  // the spawn point for garden
            // The current room is already saved when the kitchen opens.
            Assert.Equal(RoomId.Kitchen, Reread().AccountGlobalController.RoomListController.CurrentRoom.Id);
        }

        [Fact]
        public void TheMainCharactersPlayLoadsTheRoomsGameMenu()
        {
            RoomScene room = Walking(RoomId.Living);
            // Stomp is the living room's main character; pressing it starts a conversation whose
            // button loads that game's menu.
            room.Reach(TH_TapItem.Stomp);
            room.Press(room.UI.Interact1);
            Assert.Equal(TH_Controller.State.Conversation, room.State);
            Assert.Equal("TH_LIVING_MainChar", room.InfoText.key);
            Click(room.InfoButton, 30);
            Assert.Equal("ST_Menu", PassLoading());
        }

        /// <summary>Talks to the room's side character (its range, then the talk button) until its first message shows.</summary>
        static void TalkToSideChar(RoomScene room, TH_TapItem side)
        {
            room.Reach(side);
            // The talk button is the first interact button; the mission panel shows with the first
            // message.
            room.Press(room.UI.Interact1);
            Assert.Equal(TH_Controller.State.Conversation, room.State);
            Assert.True(room.Mission.activeInHierarchy);
        }

        [Fact]
        public void TwiggosConversationActivatesAMissionShowsItsClueAndPieceAndTheInventoryListsIt()
        {
            GameDataController data = Profile();
            // The garden's side character is discovered before entry, so Twiggo is there to talk
            // to.
            Room(RoomId.Garden).TryDiscoverSideChar(true);
            RoomScene room = Walking(RoomId.Garden, data);
            // No piece shows until a mission is active.
            Assert.All(room.Pieces, p => Assert.False(p.gameObject.activeSelf));

            TalkToSideChar(room, TH_TapItem.Twiggo);
            Assert.Equal("TH_MissionTwiggoFirst1", room.InfoText.key);
            Click(room.InfoButton, 30);
            RoomController garden = Room(RoomId.Garden);
            // Closing the first message activates mission 1, whose piece and clue texture then
            // show.
            Assert.Equal(1, garden.ActiveMission.Index);  // Twiggo's first mission
            Assert.Equal("TH_TwiggooClue_02", room.Mission.GetComponent<TH_MissionTwiggo>().ClueMat.mainTexture.name);
            // Pieces are indexed like missions, so mission 1 shows Pieces[1].
            Assert.True(room.Pieces[1].gameObject.activeSelf);
            // Three clicks go through the remaining pages and the last one closes the panel, which
            // returns to the walking view after half a second.
            for (int i = 0; i < 3; i++) Click(room.InfoButton, 30);  // the mission's three more pages, then Close
            RoomScene.Wait(0.5f);
            Assert.Equal(TH_Controller.State.AdventureView, room.State);
            Assert.False(room.Mission.activeInHierarchy);

            Transform inv = Inventory(room);
            // Only the room with an active mission shows a clue group; the kitchen has none.
            Assert.True(inv.FindChild("GrpClueGarden").gameObject.activeSelf);
            Assert.False(inv.FindChild("GrpClueKitchen").gameObject.activeSelf);
            Click(inv.FindChild("GrpClueGarden/Btn"), 30);
            Assert.Equal(TH_Controller.State.ImageClue, room.State);
            Assert.True(room.UI.GoImgClueGarden.activeSelf);
            Assert.Equal("TH_TwiggooClue_02", room.UI.MatClueGarden.mainTexture.name);
            Click(room.Back, 30);
            Assert.False(room.UI.GoImgClueGarden.activeSelf);
        }

        [Fact]
        public void TappingTheActiveMissionsPieceInTheOverviewFinishesItDrawsAPieceAndShowsTheFoundScreen()
        {
            GameDataController data = Profile();
            // Activating mission 1 before entry makes the scene show its piece.
            Room(RoomId.Garden).ActivateMission(1);
            RoomScene room = Walking(RoomId.Garden, data);
            TH_PuzzlePiece piece = room.Pieces[1];
            Assert.True(piece.gameObject.activeSelf);

            // The piece's trigger shares its name plus _TR; being inside it lets the overview
            // button work.
            room.Contact(piece.transform.parent.FindChild(piece.name + "_TR"));  // the character stands near it
            Click(room.UI.BtnThunderView, 30);
            Assert.Equal(TH_Controller.State.ThunderView, room.State);
            // The overview hides the character until the player walks again.
            Assert.False(room.Player.gameObject.activeSelf);
            RoomScene.Wait(2.5f);  // seen ahead: it fades in, then can be tapped
            Assert.True(piece.IsTappable);

            Click(piece, 1);
            // Right after the tap the mission is saved as Finished and exactly one piece is saved
            // as AvailableNew.
            GameDataController saved = Reread();
            Assert.Equal(MissionStatus.Finished, saved.AccountGlobalController.RoomListController.Room(RoomId.Garden).Missions[1].MissionStatus);
            Assert.Single(saved.AccountGlobalController.PuzzleController.GetPiecesByState(PuzzlePieceState.AvailableNew));
            RoomScene.Wait(2.2f);  // it flies to the corner, then the found screen
            Assert.Equal(TH_Controller.State.PuzzleFound, room.State);
            Assert.True(room.UI.PuzzleFound.activeSelf);
            Assert.False(piece.gameObject.activeSelf);

            // The found screen ignores taps during its first second, so this tap leaves it open.
            RoomScene.TapScreen(new Vector2(100f, 100f));  // too soon: taps count after 1 s
            Assert.True(room.UI.PuzzleFound.activeSelf);
            RoomScene.Wait(1f);
            RoomScene.TapScreen(new Vector2(100f, 100f));
            Assert.False(room.UI.PuzzleFound.activeSelf);
            // Closing the found screen returns to the overview, not to walking.
            Assert.Equal(TH_Controller.State.ThunderView, room.State);
        }

        [Fact]
        public void TheOverviewTurnsWithADragAndTheMapOffersTheDiscoveredRooms()
        {
            GameDataController data = Profile(9);
            // A discovered living room is what the map offers; the kitchen stays locked.
            Room(RoomId.Living).SetDiscovered();
            RoomScene room = Walking(RoomId.Garden, data);

            Click(room.UI.BtnThunderView, 30);
            float yaw = room.MainCamera.transform.rotation.eulerAngles.y;
            // The drag crosses half the screen width, from 0.75 to 0.25, in ten steps.
            RoomScene.Drag(new Vector2(Screen.width * 0.75f, 300f), new Vector2(Screen.width * 0.25f, 300f), 10);
            RoomScene.Wait(1f);
            float turned = Mathf.DeltaAngle(yaw, room.MainCamera.transform.rotation.eulerAngles.y);
            // Half a screen turns the camera by a quarter turn, so 90 degrees with 5 degrees of
            // slack either way.
            Assert.InRange(turned, 85f, 95f);  // half the screen, a quarter turn
            Click(room.UI.BtnThunderView, 30);
            Assert.Equal(TH_Controller.State.AdventureView, room.State);
            // On leaving the overview the character faces the camera's new yaw, within one degree.
            Assert.InRange(Mathf.DeltaAngle(room.Player.transform.rotation.eulerAngles.y, yaw + turned), -1f, 1f);

            Transform inv = Inventory(room);
            Click(inv.FindChild("GrpMap/Btn"), 30);
            Assert.Equal(TH_Controller.State.Map, room.State);
            Transform map = room.UI.UIMap.transform;
            Assert.True(map.FindChild("MapKitchen/PnlLock").gameObject.activeSelf);
            Assert.False(map.FindChild("MapLiving/PnlLock").gameObject.activeSelf);
            // The marker is shown on the garden, the room the player is in.
            Assert.True(map.FindChild("MapGarden/SprtThunder").gameObject.activeSelf);

            // A locked room's button opens no choice panel.
            Click(map.FindChild("MapKitchen/Btn"), 30);  // locked: nothing
            Assert.False(map.FindChild("GrpChoice").gameObject.activeSelf);
            Click(map.FindChild("MapLiving/Btn"), 30);
            Assert.True(map.FindChild("GrpChoice/GrpPlay").gameObject.activeSelf);
            // The choice for an open room offers its game by name, and entering loads that room's
            // scene.
            Assert.Equal("Play Stomp", map.FindChild("GrpChoice/GrpPlay/Lbl").GetComponent<UILabel>().text);
            Click(map.FindChild("GrpChoice/GrpEnter/Btn"), 30);
            Assert.Equal("living", PassLoading());
        }

        /// <summary>The first visit's fly-in, then the tap that ends it; with no reward or character to unlock, the walking view.</summary>
        static RoomScene FlyIn(RoomScene room)
        {
            // Only valid on a first visit; the five-second wait covers the fly and the extra
            // second lets the next state begin.
            Assert.Equal(TH_Controller.State.FlyIntro, room.State);
            RoomScene.Wait(5f);
            Click(room.Tap);
            RoomScene.Wait(1f);
            return room;
        }

        /// <summary>Walks into a door's range, takes it and plays the loading scene; then the next room's scene.</summary>
        static RoomScene Through(RoomScene room, TH_TapItem door, RoomId next)
        {
            room.Reach(door);
            room.Press(room.UI.Interact1);
            // The loading target must be the scene mapped from the next room by
            // GL_Loading.RoomToScene.
            Assert.Equal(GL_Loading.RoomToScene(next).ToString(), PassLoading());
            return RoomScenes.Open(next);
        }

        /// <summary>
        /// Each read builds a new controller, so the value is the saved tutorial step.
        /// </summary>
        static ushort Step { get { return Reread().AccountGlobalController.TutorialStep; } }

        static bool OnlyEnabled(RoomScene room, params TH_TapItem[] items)
        {
            // True when each item in the room is enabled exactly when it is listed; an unlisted
            // item that is enabled fails the check.
            return room.Items.All(kv => kv.Value.enabled == items.Contains(kv.Key));
        }

        [Fact]
        public void TheTutorialRunsFromTwiggyToTheKitchenAndBasementDoorsSavingEachStep()
        {
            // BootWithProfile is called without Profile, so the tutorial step is not set to
            // complete and the test starts at step 0.
            BootWithProfile();
            // 0: Twiggy's game.
            RoomScene room = FlyIn(RoomScenes.Open(RoomId.Garden));
            Assert.True(OnlyEnabled(room, TH_TapItem.Twiggy));
            // Walking stays off until the first tutorial message is closed.
            Assert.False(room.Player.WalkEnabled);
            Assert.Equal("TH_TUT_01", room.InfoText.key);
            Click(room.InfoButton, 30);
            Assert.True(room.Player.WalkEnabled);
            room.Reach(TH_TapItem.Twiggy);
            room.Press(room.UI.Interact1);
            Click(room.InfoButton, 30);
            // Step 1 is saved before the game menu loads.
            Assert.Equal(1, Step);
            Assert.Equal("BE_Menu", PassLoading());

            // 1: back in the garden Twiggo shows up and gives his first mission.
            GL_Loading.Instance.LoadRoom(RoomId.Garden);
            Assert.Equal("garden", PassLoading());
            room = RoomScenes.Open(RoomId.Garden);
            // On return, Twiggo's entry plays first; after 2.5 seconds only Twiggo can be used.
            Assert.Equal(TH_Controller.State.SideCharUnlock, room.State);
            RoomScene.Wait(2.5f);
            Assert.True(OnlyEnabled(room, TH_TapItem.Twiggo));
            Assert.Equal("TH_TUT_05", room.InfoText.key);
            TalkToSideChar(room, TH_TapItem.Twiggo);
            // Four clicks close the mission's pages, which moves the tutorial on to the
            // living-room door.
            for (int i = 0; i < 4; i++) Click(room.InfoButton, 30);
            RoomScene.Wait(0.5f);
            // 2 and 3: the living room's door.
            Assert.Equal(3, Step);
            Assert.False(Room(RoomId.Garden).IsSideCharDiscovered);
            Assert.True(OnlyEnabled(room, TH_TapItem.Door_Living));
            Assert.Equal("TH_TUT_08", room.InfoText.key);

            // 4: in the living room, the garden clue from the inventory.
            room = FlyIn(Through(room, TH_TapItem.Door_Living, RoomId.Living));
            // Entering the living room saves step 4.
            Assert.Equal(4, Step);
            Assert.Equal("TH_TUT_09", room.InfoText.key);
            Transform inv = Inventory(room);
            // The map stays hidden until step 6.
            Assert.False(inv.FindChild("GrpMap").gameObject.activeSelf);
            Click(inv.FindChild("GrpClueGarden/Btn"), 30);
            // Opening the garden clue advances the step to 5.
            Assert.Equal(5, Step);
            Click(room.Back, 30);

            // 5: the overview opens only near the piece; finding it.
            Assert.Equal("TH_TUT_10", room.InfoText.key);
            // The overview button stays off until the player stands near the piece.
            Assert.False(room.UI.BtnThunderViewEnabled);
            TH_PuzzlePiece piece = room.Pieces.Single(p => p.RoomId == RoomId.Garden);
            // Both the piece's own trigger and the tutorial's range trigger must be entered to
            // reach the next tutorial message.
            room.Contact(piece.transform.parent.FindChild(piece.name + "_TR"));
            room.Contact(room.Tutorial.transform.FindChild("TriggerPuzzleRange"));
            RoomScene.Wait(0.5f);
            Assert.Equal("TH_TUT_14", room.InfoText.key);
            Click(room.UI.BtnThunderView, 30);
            RoomScene.Wait(2.5f);
            Click(piece, 1);
            // 3.2 seconds covers the 2.2-second flight to the found screen plus the one second
            // before taps count.
            RoomScene.Wait(3.2f);
            RoomScene.TapScreen(Vector2.zero);
            RoomScene.Wait(0.5f);
            Assert.Equal(6, Step);
            Assert.Equal("TH_TUT_11", room.InfoText.key);
            // Leaving the overview at step 6 returns to walking with the map hint.
            Click(room.UI.BtnThunderView, 60);

            // 6: the map, to the garden.
            Assert.Equal(TH_Controller.State.AdventureView, room.State);
            Assert.Equal("TH_TUT_15", room.InfoText.key);
            // The inventory root is the same transform, so inv from step 4 still finds GrpMap.
            Inventory(room);
            Click(inv.FindChild("GrpMap/Btn"), 60);
            Assert.Equal("TH_TUT_16", room.InfoText.key);
            Transform map = room.UI.UIMap.transform;
            Click(map.FindChild("MapGarden/Btn"), 30);
            Click(map.FindChild("GrpChoice/GrpEnter/Btn"), 30);
            Assert.Equal("garden", PassLoading());

            // 7: the trunk.
            room = RoomScenes.Open(RoomId.Garden);
            Assert.Equal(7, Step);
            Assert.True(OnlyEnabled(room, TH_TapItem.Trunk));
            room.Reach(TH_TapItem.Trunk);
            room.Press(room.UI.Interact1);
            // Step 8 is saved before the trunk scene loads.
            Assert.Equal(8, Step);
            Assert.Equal("trunk", PassLoading());

            // 8: the kitchen, then the basement; then the tutorial is done.
            GL_Loading.Instance.LoadRoom(RoomId.Garden);
            // The name is not checked; this only gets past the loading scene.
            PassLoading();
            room = RoomScenes.Open(RoomId.Garden);
            Assert.Equal("TH_TUT_Chef", room.InfoText.key);
            // Garden to kitchen, the kitchen's fly-in, then back to the garden, where the next
            // hint points at the basement.
            room = Through(FlyIn(Through(room, TH_TapItem.Door_Kitchen, RoomId.Kitchen)), TH_TapItem.Door_Garden, RoomId.Garden);
            Assert.Equal("TH_TUT_Edison", room.InfoText.key);
            room = Through(FlyIn(Through(room, TH_TapItem.Door_Basement, RoomId.Basement)), TH_TapItem.Door_Garden, RoomId.Garden);
            // The basement round trip saves step 9.
            Assert.Equal(9, Step);
        }

        [Fact]
        public void PauseStopsTimeSwitchesSoundAndMusicContinuesAndExitsToTheMenu()
        {
            RoomScene room = Walking(RoomId.Kitchen);
            // The music source is kept so its playing state can be checked through the toggles.
            AudioSource music = TH_AudioManager.Instance.Music.AS;
            Assert.True(music.isPlaying);

            Click(room.UI.BtnPause, 30);
            Assert.Equal(TH_Controller.State.Paused, room.State);
            // Pausing stops game time by setting the time scale to zero.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(room.UI.PauseMenuEnabled);
            Click(room.UI.UIPaused.AudioToggle);
            // The sound toggle mutes through the global listener volume.
            Assert.Equal(0f, AudioListener.volume);
            Click(room.UI.UIPaused.MusicToggle);
            Assert.False(music.isPlaying);
            // The default of true means these assertions pass only if false was actually written
            // to PlayerPrefs.
            Assert.False(PlayerPrefsHelper.GetBool("AudioEnabled", true));
            Assert.False(PlayerPrefsHelper.GetBool("MusicEnabled", true));
            Click(room.UI.UIPaused.MusicToggle);
            Assert.True(music.isPlaying);
            Click(room.UI.UIPaused.AudioToggle);
            Assert.Equal(1f, AudioListener.volume);

            // Continue restores the time scale to 1 and the walking state.
            Click(room.UI.UIPaused.BtnContinue.transform, 30);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(TH_Controller.State.AdventureView, room.State);
            Assert.False(room.UI.PauseMenuEnabled);

            // The pause button needs half a second to show again before it can be clicked.
            RoomScene.Wait(0.5f);  // the pause button shows again
            Click(room.UI.BtnPause, 30);
            Click(room.UI.UIPaused.BtnExit.transform, 60);
            Assert.Equal("garden_menu", PassLoading());
        }

        // ---- the rules the jobs rest on ----

        [Fact]
        public void OnlyEarnedRewardsNotYetSeenUnlockLastInTheListFirstEachSavedOnce()
        {
            // Three rewards are earned and CH_Finished is marked seen, so only BE_Finished and
            // ST_BigCandy are left to unlock.
            GameDataController data = Profile(9, AchievementId.BE_Finished, AchievementId.CH_Finished, AchievementId.ST_BigCandy);
            RoomController hall = Room(RoomId.Hall);
            hall.SetDiscovered();
            hall.Reward(AchievementId.CH_Finished).Discovered = true;
            data.SaveData();

            RoomScene room = RoomScenes.Open(RoomId.Hall);
            UILocalize name = room.UI.RewardInfo.transform.FindChild("AnchRewardName/TwnRewardName/LblParent/Lbl").GetComponent<UILocalize>();
            // The last earned reward in the list unlocks first, and its reward camera object is
            // active.
            Assert.Equal("RWRD_Hall_ST_BigCandy", name.key);
            Assert.True(room.Rewards[AchievementId.ST_BigCandy].transform.parent.FindChild("RWD_ST_BigCandy_CAM").gameObject.activeSelf);
            // Each reward shows for seven seconds, then the next one starts; after the last, the
            // walking view.
            RoomScene.Wait(7f);
            Assert.Equal("RWRD_Hall_BE_Finished", name.key);
            RoomScene.Wait(7f);
            Assert.Equal(TH_Controller.State.AdventureView, room.State);

            RoomController saved = Room(RoomId.Hall, true);
            // The saved discovered rewards come back in list order, all three, and nothing is left
            // to unlock.
            Assert.Equal(new[] { AchievementId.BE_Finished, AchievementId.CH_Finished, AchievementId.ST_BigCandy },
                saved.Rewards.Where(r => r.Discovered).Select(r => r.LinkedAchievement));
            Assert.Empty(saved.RewardsToUnlock());
        }

        /// <summary>
        /// Each row pairs a room with one change to the data that should make its side character
        /// appear.
        /// </summary>
        public static TheoryData<RoomId, System.Action<GameDataController>> SideCharConditions = new TheoryData<RoomId, System.Action<GameDataController>> {
            { RoomId.Garden, d => d.AccountGlobalController.TutorialStep = RoomListController.ShowTwiggoStep },
            { RoomId.Garden, d => d.BrokenEngineController.World(2).Level(1).Unlocked = true },
            { RoomId.Living, d => d.StompController.Level(1, 0).Unlocked = true },
            { RoomId.Kitchen, d => d.ChefController.Level(1, 0).Unlocked = true },
            { RoomId.Basement, d => d.EdisonController.Level(1, 0).Unlocked = true },
        };

        [Theory, MemberData(nameof(SideCharConditions))]
        public void TheSideCharacterShowsUpOnceItsGamesSecondWorldOpens(RoomId id, System.Action<GameDataController> meet)
        {
            GameDataController data = Profile();
            RoomListController rooms = data.AccountGlobalController.RoomListController;
            // Before the change the side character cannot be discovered; the hall has none under
            // any of these changes.
            Assert.False(rooms.Room(id).TryDiscoverSideChar());
            Assert.False(rooms.Room(RoomId.Hall).TryDiscoverSideChar());
            meet(data);
            Assert.True(rooms.Room(id).TryDiscoverSideChar());
            // A second try after success returns false, so discovery happens once; the result is
            // already saved.
            Assert.False(rooms.Room(id).TryDiscoverSideChar());  // once
            Assert.True(Room(id, true).IsSideCharDiscovered);
        }

        [Fact]
        public void GrammysFirstMissionIsTheLastThenUnlockedOnesComeInAnyOrderAndTheClueIsHerSound()
        {
            GameDataController data = Profile(9, AchievementId.BE_BeesKiller);
            RoomController kitchen = Room(RoomId.Kitchen);
            // The kitchen's side character is discovered so Grammy can be talked to.
            kitchen.TryDiscoverSideChar(true);
            RoomScene room = Walking(RoomId.Kitchen, data);
            int[] unlocked = kitchen.Missions.Where(m => m.MissionStatus == MissionStatus.Unlocked).Select(m => m.Index).ToArray();
            // Missions needing no achievement, or needing the earned BE_BeesKiller, are unlocked:
            // eight indices.
            Assert.Equal(new[] { 0, 2, 3, 5, 6, 9, 10, 11 }, unlocked);  // no achievement needed, or BE_BeesKiller earned

            TalkToSideChar(room, TH_TapItem.Grammy);
            Click(room.InfoButton, 30);
            // Grammy's first mission is the last unlocked index, 11, and its piece shows.
            Assert.Equal(11, kitchen.ActiveMission.Index);
            Assert.True(room.Pieces[11].gameObject.activeSelf);
            // The mission panel's button plays Grammy's sound for that mission index, her clue.
            Click(room.Mission.transform.FindChild("GrpBtn/Btn"));
            Assert.True(TH_AudioManager.Instance.GrammySounds[11].AS.isPlaying);
            for (int i = 0; i < 3; i++) Click(room.InfoButton, 30);
            RoomScene.Wait(0.5f);
            // Pressing again while a mission is on gives the missions-active message instead of a
            // new conversation.
            room.Press(room.UI.Interact1, 60);  // still in range: a mission is on
            Assert.Equal(TH_Controller.State.AdventureView, room.State);
            Assert.Equal("TH_MissionsActive", room.InfoText.key);

            kitchen.Missions[11].MissionStatus = MissionStatus.Finished;
            // Finishing 11 leaves a new mission to start, and the next one is drawn from the other
            // seven unlocked indices.
            Assert.Equal(MissionProgress.NewMission, kitchen.GetMissionProgress());
            MissionController next = kitchen.ActivateNextMission();
            Assert.Contains(next.Index, unlocked.Take(7));
            foreach (MissionController m in kitchen.Missions) m.MissionStatus = MissionStatus.Finished;
            // When every mission is finished, the progress reports that all are complete.
            Assert.Equal(MissionProgress.AllComplete, kitchen.GetMissionProgress());
        }

        [Fact]
        public void ReachingDingsPieceDrawsTheOnePieceLeftInThePoolAndAnEmptyPoolDrawsNone()
        {
            GameDataController data = Profile();
            AccountGlobalController ag = data.AccountGlobalController;
            Room(RoomId.Basement).ActivateMission(0);
            // Every piece except puzzle 3 piece 4 is placed, so the pool holds exactly that one.
            foreach (PuzzlePieceController p in ag.PuzzleController.Pieces.Where(p => p.PuzzleIndex != 3 || p.PieceIndex != 4)) p.State = PuzzlePieceState.Placed;
            RoomScene room = Walking(RoomId.Basement, data);
            TH_PuzzlePieceDing ding = room.DingPieces[0];
            Assert.True(ding.gameObject.activeSelf);
            // The basement's clue is Ding's sound, played from the inventory.
            Click(Inventory(room).FindChild("GrpClueBasement/Btn"));  // Ding's clue is his sound
            Assert.True(TH_AudioManager.Instance.DingSound.AS.isPlaying);

            // The player is moved by hand to the piece's position, then put inside its range
            // trigger.
            room.Player.transform.position = new Vector3(0f, 0f, 26f);  // the host walked it up to the piece
            room.Contact(ding.transform.parent.parent.FindChild("Piece0_TR"));
            RoomScene.Wait(0.5f);
            // Touching Ding's piece finishes the mission and draws the only pooled piece, saved at
            // once.
            room.Contact(ding);
            Assert.Equal(MissionStatus.Finished, Room(RoomId.Basement, true).Missions[0].MissionStatus);
            PuzzlePieceController drawn = Reread().AccountGlobalController.PuzzleController.GetPiecesByState(PuzzlePieceState.AvailableNew).Single();
            Assert.Equal((3, 4), (drawn.PuzzleIndex, drawn.PieceIndex));
            RoomScene.Wait(1.5f);
            Assert.Equal(TH_Controller.State.PuzzleFound, room.State);
            Assert.False(ding.gameObject.activeSelf);

            // With the pool now empty on the live data, the next draw returns null.
            Assert.Null(ag.PuzzleController.PuzzlePieceAchieved());
        }

        [Fact]
        public void TouchingDingsPieceAgainBeforeItsAnimationEndsCollectsItOnce()
        {
            GameDataController data = Profile();
            AccountGlobalController ag = data.AccountGlobalController;
            Room(RoomId.Basement).ActivateMission(0);
            // Puzzle 3's pieces from index 3 up stay unplaced, so the pool holds more than one and
            // a second draw would show.
            foreach (PuzzlePieceController p in ag.PuzzleController.Pieces.Where(p => p.PuzzleIndex != 3 || p.PieceIndex < 3)) p.State = PuzzlePieceState.Placed;
            RoomScene room = Walking(RoomId.Basement, data);
            TH_PuzzlePieceDing ding = room.DingPieces[0];
            room.Player.transform.position = new Vector3(0f, 0f, 26f);
            room.Contact(ding.transform.parent.parent.FindChild("Piece0_TR"));
            RoomScene.Wait(0.5f);
            room.Contact(ding);
            room.Contact(ding, false);
            room.Contact(ding);
            // Three contacts in a row still leave exactly one AvailableNew piece in the save.
            Assert.Single(Reread().AccountGlobalController.PuzzleController.GetPiecesByState(PuzzlePieceState.AvailableNew));
        }

        [Theory]
        [InlineData(3, false, false, false)]
        [InlineData(4, true, true, false)]
        [InlineData(6, true, true, true)]
        public void TheInventoryShowsFromStepFourAndItsMapFromStepSix(int step, bool inventory, bool clue, bool map)
        {
            GameDataController data = Profile(step);
            // An active garden mission gives the inventory a garden clue to show, even from the
            // hall.
            Room(RoomId.Garden).ActivateMission(1);
            RoomScene room = Walking(RoomId.Hall, data);
            Assert.Equal(inventory, room.UI.UIInventory.gameObject.activeSelf);
            // With the inventory hidden there is nothing to open, so the row ends here.
            if (!inventory) return;
            Transform inv = Inventory(room);
            Assert.Equal(clue, inv.FindChild("GrpClueGarden").gameObject.activeSelf);
            Assert.Equal(map, inv.FindChild("GrpMap").gameObject.activeSelf);
        }
    }
}
