/*
 * Drives the Stomp game through its scenes as a player would, with every check made against the
 * same static state. Each test first boots a profile with BootWithProfile, and the Stomp shortcut
 * and the session data read from that. A scene is reached through GL_Loading and PassLoading, and
 * then its objects are built by StompMenu, StompLevel or EnterLevel. Input is sent as OnPress,
 * OnClick or OnTriggerEnter messages, and time moves only when UnityHost frames are run. Saved
 * results are checked only after SaveDataController.Instance.Load(), so they show what reached the
 * save and not just what is held in memory.
 */
using Norlera.Controller;
using UnityEngine;
using Xunit;
using static Norlera.Tests.SceneParts;
using static Norlera.Tests.StompScenes;

namespace Norlera.Tests
{
    /// <summary>Stomp: its menu, a level played to the goal, death and checkpoints, helper balls, pause,
    /// calibration and audio, tips, upgrades and achievements.</summary>
    public class StompTests : SceneTest
    {
        /// <summary>
        /// Goes through DataController.Instance on every read, so it always reflects the profile
        /// created by the latest BootWithProfile; it is only usable after boot.
        /// </summary>
        static StompController Stomp { get { return DataController.Instance.GameData.StompController; } }

        /// <summary>
        /// GL_Loading switches to the "loading" scene first. PassLoading plays that scene and
        /// returns the level that was finally loaded, and the assert checks that level is the menu.
        /// StompMenu then builds the menu's objects.
        /// </summary>
        static Menu OpenMenu()
        {
            GL_Loading.Instance.LoadScene(Scenes_Ench.ST_Menu);
            Assert.Equal("ST_Menu", PassLoading());
            return StompMenu();
        }

        /// <summary>
        /// Stands in for physics: the collider is handed straight to OnTriggerEnter with no frame
        /// run. A target without a handler ignores the call because DontRequireReceiver is set.
        /// </summary>
        static void Contact(Component target, Collider ball)
        {
            target.gameObject.SendMessage("OnTriggerEnter", ball, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Sends only press and release, with no OnClick and no frame. This is for the buttons that
        /// act on the press itself, such as the full-screen button and the crush buttons.
        /// </summary>
        static void Press(UIButtonEvent button)
        {
            button.gameObject.SendMessage("OnPress", true);
            button.gameObject.SendMessage("OnPress", false);
        }

        /// <summary>
        /// Returns null when the star's texture is disabled, so a hidden star compares equal to
        /// StarMaterial's result for StarType.None.
        /// </summary>
        static Material Shown(UIStar star) { return star.GetComponent<UITexture>().enabled ? star.GetComponent<UITexture>().material : null; }

        static Vector3 BallAt(Level lv) { return lv.MainBall.transform.position; }

        /// <summary>Leaves the intro with a full-screen press: the ball spawns at its checkpoint.</summary>
        static Level Play(Level lv)
        {
            // The first full-screen press after the intro starts play; the callers then expect the
            // ball at the first checkpoint's spawn point.
            Press(lv.Hud.BtnFullScreen);
            return lv;
        }

        /// <summary>The yellow ball reaches the goal; the result screen comes after its delay and the count-up.</summary>
        static void Finish(Level lv)
        {
            // The frame count covers the result delay and the score count-up that the callers
            // assert on right after this returns.
            Contact(lv.Goal, lv.Ball);
            UnityHost.Frames(300);
        }

        [Fact]
        public void TheMenuShowsLocksStarsAndScoresOpensItsScreensAndLoadsALevelBehindTheGate()
        {
            BootWithProfile();
            // Level 0 gets no Unlocked flag here, yet it plays as unlocked. The scores 95 and 85
            // are picked to show the gold and silver stars asserted below, and level 2, unlocked
            // but with no score, shows neither a star nor a score label.
            Stomp.Level(0, 0).Highscore = 95;
            Stomp.Level(0, 1).Unlocked = true; Stomp.Level(0, 1).Highscore = 85;
            Stomp.Level(0, 2).Unlocked = true;
            Stomp.Level(0, 3).Unlocked = true;
            Menu m = OpenMenu();

            Assert.Equal(EnchGameId.ST, GameDataController.SelectedGame);
            Assert.True(m.Manager.Worlds[0].activeSelf);
            Assert.False(m.Manager.Worlds[1].activeSelf);
            Assert.False(m.Prev.gameObject.activeSelf);
            Assert.False(m.Next.gameObject.activeSelf);          // world 2 is locked
            UIStar[] stars = System.Array.ConvertAll(m.Levels, l => l.Star);
            Assert.Equal(stars[0].MatGold, Shown(stars[0]));
            Assert.Equal(stars[1].MatSilver, Shown(stars[1]));
            Assert.Null(Shown(stars[2]));
            Assert.Equal("95", m.Levels[0].LblLevelScore.text);
            Assert.False(m.Levels[2].LblLevelScore.gameObject.activeSelf);
            Assert.Equal("3", m.Levels[2].LblLevelNumber.text);
            Assert.False(m.Levels[2].Lock.enabled);
            Assert.True(m.Levels[4].Lock.enabled);

            // The 30 frames let the screen's opening finish before its active state is read.
            Click(m.Upgrades, 30);
            Assert.True(m.UpgradesScreen.activeSelf);
            Click(m.Back, 30);                                   // Back first closes the open screen
            Assert.False(m.UpgradesScreen.activeSelf);
            Assert.Equal("ST_Menu", Application.loadedLevelName);
            Click(m.Achievements, 30);
            Assert.True(m.AchievementsScreen.activeSelf);
            Click(m.Back, 30);
            Assert.False(m.AchievementsScreen.activeSelf);

            Click(m.Levels[4].Button);      // locked: nothing
            Assert.Equal("ST_Menu", Application.loadedLevelName);
            // Level 3 is unlocked but gated behind the store, so it routes to "store" and records
            // the menu as the scene to return to.
            Click(m.Levels[3].Button);      // the fourth level is paid
            Assert.Equal("store", PassLoading());
            Assert.Equal(Scenes_Ench.ST_Menu, STORE_UIManager.ReturnScene);

            // Unlocking world 2's first level is what makes Next appear in the reopened menu.
            Stomp.Level(1, 0).Unlocked = true;
            m = OpenMenu();
            Assert.True(m.Next.gameObject.activeSelf);
            Click(m.Next);
            Assert.True(m.Manager.Worlds[1].activeSelf);
            Assert.False(m.Manager.Worlds[0].activeSelf);
            Assert.False(m.Next.gameObject.activeSelf);          // world 3 is locked
            Click(m.Prev);
            Assert.True(m.Manager.Worlds[0].activeSelf);
            // The index is zero-based: the second button loads ST_W1_02 and stores SelectedLevel
            // 1.
            Click(m.Levels[1].Button);
            Assert.Equal("ST_W1_02", PassLoading());
            Assert.Equal(1, StompController.SelectedLevel);

            m = OpenMenu();
            // With no screen open, Back leaves the game for "living" and clears the selected world
            // to -1.
            Click(m.Back);
            Assert.Equal("living", PassLoading());
            Assert.Equal(-1, StompController.SelectedWorld);
        }

        [Fact]
        public void ALevelIsPlayedFromTheIntroThroughTiltJumpCandyAndGearToTheGoalAndItsResult()
        {
            GameDataController data = BootWithProfile();
            Menu m = OpenMenu();
            Click(m.Levels[0].Button);
            Assert.Equal("ST_W1_01", PassLoading());
            Level lv = StompLevel();
            Assert.True(lv.Screens.IntroScreen.activeSelf);

            Play(lv);
            Assert.False(lv.Screens.IntroScreen.activeSelf);
            Assert.Equal(lv.Checkpoints[0].SpawnPoint.position, BallAt(lv));

            UnityHost.SetKey(KeyCode.RightArrow, true);
            // Worked number: 36f / 60f is 0.6, the x velocity that holding right for two frames
            // gives.
            UnityHost.Frames(2);                                 // the tilt is read, then its force is asked for
            Assert.Equal(36f / 60f, lv.MainBall.rigidbody.velocity.x, 3);
            Assert.Equal(ST_BallController.State.Grounded, lv.MainBall.BallController.CurrentState);
            UnityHost.SetKey(KeyCode.RightArrow, false);

            Press(lv.Hud.BtnFullScreen);                         // jumps
            Assert.Equal(lv.MainBall.JumpForce, lv.MainBall.rigidbody.velocity.y, 3);

            // Candies 0 and 2 are worth 1 and 5, so 6 of the level's 7. The gear arrives through a
            // collision message, not a trigger, and adds the 1 gear checked below.
            Contact(lv.Candies[0], lv.Ball);
            Contact(lv.Candies[2], lv.Ball);
            lv.Gear.SendMessage("OnCollisionEnter", new Collision(lv.Ball, Vector3.zero));
            Assert.False(lv.Candies[0].gameObject.activeSelf);
            UnityHost.Frames(70);
            // The bar holds the truncated percent and not 6/7: 600 / 7 = 85.7 becomes 85, so the
            // fill is 0.85. The 70 frames let the bar reach it.
            Assert.Equal(0.85f, lv.Hud.BarFill.fillAmount, 3);    // 6 of the level's 7 candy

            Finish(lv);
            Assert.True(lv.Screens.VictoryScreen.gameObject.activeSelf);
            Assert.Equal("85%", lv.Score.text);
            Assert.Equal(lv.VictoryStar.MatSilver, Shown(lv.VictoryStar));
            // Reloading first makes the asserts below read the saved values: 85% is a silver star,
            // and that score also unlocks the next level.
            SaveDataController.Instance.Load();
            Assert.Equal(85, Stomp.Level(0, 0).Highscore);
            Assert.Equal(6, Stomp.TotalCandyCollected);
            Assert.Equal(1, data.AccountGlobalController.Gears());
            Assert.True(Stomp.Level(0, 1).Unlocked);

            Assert.True(lv.Screens.VictoryScreen.BtnNext.activeSelf);
            // Btn looks up the clickable BtnNext under the parent of the victory screen's BtnNext
            // object.
            Click(lv.Btn(lv.Screens.VictoryScreen.BtnNext.transform.parent, "BtnNext"));
            Assert.Equal("ST_W1_02", PassLoading());
        }

        static Level EnterAndPlay(int world = 0, int level = 0)
        {
            Level lv = Play(EnterLevel(world, level));
            UnityHost.Frame();
            return lv;
        }

        static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.1f; }

        [Fact]
        public void AKillTriggerRespawnsTheBallAtTheActiveCheckpointResetsTheMoversAndCountsTheDeath()
        {
            BootWithProfile();
            Level lv = EnterAndPlay();
            // Checkpoint 1 becomes the active one. The ball and the mover are then moved away so
            // that the reset done by the kill can be seen.
            Contact(lv.Checkpoints[1].Trigger, lv.Ball);
            lv.MainBall.transform.position = new Vector3(25f, 0.5f, 0f);
            lv.Mover.transform.position = new Vector3(30f, 4f, 0f);     // its path moved it

            Contact(lv.Kill, lv.Ball);
            Assert.Equal(ST_BallController.State.Dying, lv.MainBall.BallController.CurrentState);
            UnityHost.Frames(100);                                      // 1.6 s of dying, then dead
            Assert.Equal(ST_BallController.State.Dead, lv.MainBall.BallController.CurrentState);
            Assert.Equal(1, ST_SessionDataLevel.NumDeaths);
            // At the moment of death the fade is full, hiding the respawn that follows.
            Assert.Equal(1f, lv.Hud.FadeTween.alpha);

            UnityHost.Frames(12);                                       // respawned 1.8 s after the kill
            Assert.True(Near(lv.Checkpoints[1].SpawnPoint.position, BallAt(lv)));
            // The kill put the mover back at (30, 0, 0) even though the test had moved it up to y
            // 4.
            Assert.Equal(new Vector3(30f, 0f, 0f), lv.Mover.transform.position);

            // A once-card without particles that fired is rewound by the next reset, and re-armed: the reset after
            // that finds it unfired and leaves its mover where it is.
            GameObject card = Node("OnceCard", null);
            // The card stays inactive until all its fields are set, so its components wake with
            // the trigger mode, flow control and filter already in place.
            card.SetActive(false);
            card.AddComponent<BoxCollider>().isTrigger = true;
            card.AddComponent<DualTrigger>();
            ST_TriggerBallFilter filter = card.AddComponent<ST_TriggerBallFilter>();
            ST_MoveTrigger once = card.AddComponent<ST_MoveTrigger>();
            once.TriggerMode = ST_MoveTrigger.ST_TriggerMode.ActivateOnce;
            ST_FlowControl lift = Child<ST_FlowControl>("Lift", null);
            once.FlowControl = new[] { lift };
            once.FilteredTrigger = filter;
            card.SetActive(true);
            // One frame lets the card's Start run before it is triggered.
            UnityHost.Frame();
            Contact(once, lv.Ball);
            lift.transform.position = new Vector3(0f, 4f, 0f);
            Contact(lv.Kill, lv.Ball);
            // The 112 frames are the 100 of dying plus the 12 until respawn, the same as above.
            UnityHost.Frames(112);
            Assert.Equal(Vector3.zero, lift.transform.position);
            lift.transform.position = new Vector3(0f, 4f, 0f);
            Contact(lv.Kill, lv.Ball);
            UnityHost.Frames(112);
            Assert.Equal(new Vector3(0f, 4f, 0f), lift.transform.position);
        }

        [Fact]
        public void AYellowCardSpawnsAHelperBallWhoseCrushButtonMakesItAFreezeOrAJumpPad()
        {
            BootWithProfile();
            Level lv = EnterAndPlay();

            // The blue card takes the first crush button, and its ball spawns at the card's spawn
            // position with the uncrushed sprite.
            Contact(lv.BlueCard, lv.Ball);
            ST_BallController blue = lv.CrushButtons[0].Ball;
            Assert.Equal(ST_PoolManager.ST_PoolTypeBalls.BlueBall, lv.CrushButtons[0].BallType);
            Assert.True(Near(lv.BlueCard.SpawnPosition.position, blue.transform.position));
            Assert.Equal("HUD_ST_BlueBall_UnCrush", lv.CrushButtons[0].GetComponent<UISprite>().spriteName);
            UnityHost.Frame();                                          // a physics step finds its floor
            // Pressing the crush button crushes the helper, and 40 frames let the crush finish.
            // The yellow ball on the blue pad is then frozen.
            Press(lv.CrushButtons[0].GetComponent<UIButtonEvent>());
            UnityHost.Frames(40);
            Assert.Equal(ST_BallController.State.Crushed, blue.CurrentState);
            Assert.Equal("HUD_ST_BlueBall_Crush", lv.CrushButtons[0].GetComponent<UISprite>().spriteName);
            Contact(blue.transform.parent.FindChild("Pad"), lv.Ball);
            Assert.Equal(ST_BallController.State.Frozen, lv.MainBall.BallController.CurrentState);

            // The red card fills the second crush button. Its crushed pad is a jump pad, so the
            // ball leaves the ground with the ST_JumpTrigger's JumpForce as its y velocity.
            Contact(lv.RedCard, lv.Ball);
            ST_BallController red = lv.CrushButtons[1].Ball;
            Assert.Equal(ST_PoolManager.ST_PoolTypeBalls.RedBall, lv.CrushButtons[1].BallType);
            UnityHost.Frame();
            Press(lv.CrushButtons[1].GetComponent<UIButtonEvent>());
            UnityHost.Frames(40);
            Assert.Equal(ST_BallController.State.Crushed, red.CurrentState);
            Contact(red.transform.parent.FindChild("Pad"), lv.Ball);
            Assert.Equal(ST_BallController.State.InTheAir, lv.MainBall.BallController.CurrentState);
            Assert.Equal(red.transform.parent.GetComponent<ST_JumpTrigger>().JumpForce, lv.MainBall.rigidbody.velocity.y, 3);

            // A second press on a crushed button undoes the crush: the ball becomes non-kinematic
            // again and its freeze trigger is disabled.
            Press(lv.CrushButtons[0].GetComponent<UIButtonEvent>());    // uncrushed, the pad is off
            UnityHost.Frames(40);
            Assert.False(blue.rigidbody.isKinematic);
            Assert.False(blue.transform.parent.GetComponent<ST_FreezeTrigger>().enabled);
        }

        [Fact]
        public void PauseContinuesRetriesAndExitsCalibrationIsSavedAndTheTogglesReachTheSounds()
        {
            BootWithProfile();
            Level lv = EnterAndPlay();
            ST_UIPaused pause = lv.Screens.PauseScreen;

            // Pausing stops time, and each toggle turns its sound off and back on. The two audio
            // clicks flip AudioListener.volume between 0 and 1.
            Click(lv.Hud.BtnPause);
            Assert.True(pause.gameObject.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Click(pause.AudioToggle);
            Assert.Equal(0f, AudioListener.volume);
            Click(pause.AudioToggle);
            Assert.Equal(1f, AudioListener.volume);
            Click(pause.MusicToggle, 70);                               // the music fades out in real time
            Assert.False(lv.Audio.Music.AS.isPlaying);
            Click(pause.MusicToggle);
            Assert.True(lv.Audio.Music.AS.isPlaying);
            // Continue closes the pause screen and brings timeScale back to 1.
            Click(lv.Btn(pause, "BtnContinue"));
            Assert.False(pause.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // Without calibration, the y value of -0.5 reads as a full backward tilt and gives a z
            // velocity of -0.6 after two frames.
            UnityHost.SetAcceleration(new Vector3(0f, -0.5f, 0f));      // held tilted towards the player
            UnityHost.Frames(2);
            Assert.Equal(-36f / 60f, lv.MainBall.rigidbody.velocity.z, 3);  // full tilt back
            Click(lv.Hud.BtnPause);
            // Applying the calibration saves the current hold as the offset, 0.5. After that the
            // same acceleration gives no force, so the z velocity stays the same over the next
            // three frames.
            Click(lv.Btn(pause, "BtnCalibrate"));
            Assert.True(lv.Screens.CalibrateScreen.gameObject.activeSelf);
            Click(lv.Btn(lv.Screens.CalibrateScreen, "BtnApply"));
            Assert.False(lv.Screens.CalibrateScreen.gameObject.activeSelf);
            SaveDataController.Instance.Load();
            Assert.Equal(0.5f, Stomp.CalibratedTiltOffset);
            UnityHost.Frames(2);
            float vz = lv.MainBall.rigidbody.velocity.z;
            UnityHost.Frames(3);
            Assert.Equal(vz, lv.MainBall.rigidbody.velocity.z);         // that hold is now level: no force

            // The ball is moved away first so that Retry's return to the first checkpoint can be
            // seen; the 110 frames cover the restart.
            lv.MainBall.transform.position = new Vector3(8f, 0.5f, 0f);
            Click(lv.Hud.BtnPause);
            Click(lv.Btn(pause, "BtnRetry"), 110);
            Assert.True(Near(lv.Checkpoints[0].SpawnPoint.position, BallAt(lv)));

            Click(lv.Hud.BtnPause);
            // Exit is clicked while paused. The menu check below only passes if timeScale was
            // restored on the way out.
            Click(lv.Btn(pause, "BtnExit"));
            Assert.Equal("ST_Menu", PassLoading());
            Menu m = StompMenu();                                       // the menu runs in time again
            Click(m.Upgrades, 30);
            Click(m.Back, 30);
            Assert.False(m.UpgradesScreen.activeSelf);
        }

        [Fact]
        public void ATipPausesPlayUntilItIsClosedAfterItsTimeout()
        {
            BootWithProfile();
            Level lv = EnterAndPlay();
            // Turning CanJump off first shows that reaching the tip turns it back on.
            lv.MainBall.CanJump = false;
            // The tip's trigger pauses the game at once: the screen shows and timeScale drops to
            // 0.
            Contact(lv.Tip.Trigger, lv.Ball);
            Assert.True(lv.Tip.TipScreen.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(lv.MainBall.CanJump);
            Vector3 at = BallAt(lv);

            // After 30 frames a press is too early, and the stopped ball has not moved. After 40
            // more the press closes the tip, restarts time and disables its trigger.
            UnityHost.Frames(30);
            Press(lv.Hud.BtnFullScreen);                                // too early: the tip stays
            Assert.True(lv.Tip.TipScreen.activeSelf);
            Assert.Equal(at, BallAt(lv));
            UnityHost.Frames(40);
            Press(lv.Hud.BtnFullScreen);
            Assert.False(lv.Tip.TipScreen.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(lv.Tip.Trigger.collider.enabled);              // shown once
        }

        [Fact]
        public void UpgradesAreBoughtWithGearsInTheMenuSavedAndFeltInPlay()
        {
            // Starting with 60 gears: the two upgrades that get bought spend all 60, as the 0
            // below shows. CandyRadius is refused because too few gears are left for it.
            GameDataController data = BootWithProfile(60);
            Menu m = OpenMenu();
            Click(m.Upgrades, 30);
            Click(BuyButton(m.UpgradeList, (int)StompController.UpgradeId.JumpBreak));
            Click(BuyButton(m.UpgradeList, (int)StompController.UpgradeId.CandyRadius));   // 30 of 20 gears: no
            Click(BuyButton(m.UpgradeList, (int)StompController.UpgradeId.CandyHelpers));
            SaveDataController.Instance.Load();
            Assert.Equal(0, data.AccountGlobalController.Gears());
            Assert.True(Stomp.IsUpgradeActive(StompController.UpgradeId.JumpBreak));
            Assert.False(Stomp.IsUpgradeActive(StompController.UpgradeId.CandyRadius));
            Assert.True(Stomp.IsUpgradeActive(StompController.UpgradeId.CandyHelpers));
            Click(m.Back, 30);
            Click(m.Levels[0].Button);
            Assert.Equal("ST_W1_01", PassLoading());
            Level lv = Play(StompLevel());
            UnityHost.Frame();

            // CandyRadius was not bought, so the candy trigger keeps its radius of 2.5.
            Assert.Equal(2.5f, lv.MainBall.transform.parent.GetComponent<ST_CandyTrigger>().Trigger.GetComponent<SphereCollider>().radius);
            Contact(lv.BlueCard, lv.Ball);
            // Here the helper ball collects candy because CandyHelpers was bought; without it, the
            // candy test below shows a helper collecting nothing.
            Contact(lv.Candies[0], lv.CrushButtons[0].Ball.collider);  // a helper ball collects candy
            Assert.False(lv.Candies[0].gameObject.activeSelf);
            Assert.Equal(1u, ST_SessionDataLevel.CandyScore);

            // The 15 frames let the ball rise. The second press, in the air, halves the y velocity
            // and then subtracts JumpBreakForce.
            Press(lv.Hud.BtnFullScreen);                                // jump, then break it in the air
            UnityHost.Frames(15);
            Vector3 v = lv.MainBall.rigidbody.velocity;
            Press(lv.Hud.BtnFullScreen);
            Assert.Equal(v.y * 0.5f - lv.MainBall.JumpBreakForce, lv.MainBall.rigidbody.velocity.y, 3);
        }

        [Fact]
        public void AchievementsUnlockDuringPlayAndOnVictoryShowAndAreSavedUnderThePhysicsSettings()
        {
            BootWithProfile();
            // Levels 1 to 4 already have gold stars, so taking level 0 to 100% makes the fifth
            // gold and earns ST_5Gold.
            for (int l = 1; l < 5; l++) Stomp.Level(0, l).Highscore = 95;          // four gold stars before
            Level lv = EnterAndPlay();
            // Entering the level sets its physics: gravity of -30 on y and a maximum angular
            // velocity of 20.
            Assert.Equal(new Vector3(0f, -30f, 0f), Physics.gravity);
            Assert.Equal(20f, Physics.maxAngularVelocity);
            AchievementListController achievements = DataController.Instance.GameData.AccountGlobalController.AchievementListController;

            // The big candy earns ST_BigCandy during play, shown as one row under GrpMove.
            Contact(lv.Candies[2], lv.Ball);                            // the big candy
            Assert.True(lv.Achievements.GrpMove.gameObject.activeSelf);
            Assert.Equal(1, lv.Achievements.GrpMove.childCount);
            Contact(lv.Candies[0], lv.Ball);
            Contact(lv.Candies[1], lv.Ball);
            Finish(lv);
            Assert.True(lv.Achievements.GrpVictory.gameObject.activeSelf);
            SaveDataController.Instance.Load();
            Assert.True(achievements.Achievement(AchievementId.ST_BigCandy).AchievementUnlocked());
            Assert.True(achievements.Achievement(AchievementId.ST_5Gold).AchievementUnlocked());
            // Collecting candy rules out ST_NoCandy, and level 0 is not the last level, so
            // ST_Finished stays locked.
            Assert.False(achievements.Achievement(AchievementId.ST_NoCandy).AchievementUnlocked());
            Assert.False(achievements.Achievement(AchievementId.ST_Finished).AchievementUnlocked());
        }

        [Fact]
        public void OnlyTheYellowBallCollectsCandyWhichScoresAsAPercentOfTheLevelsCandy()
        {
            BootWithProfile();
            Level lv = EnterAndPlay();
            // Without CandyHelpers, a helper ball touching a candy neither removes it nor scores
            // it.
            Assert.Equal(7u, ST_SessionDataLevel.MaxCandyScore);       // two small (1 each) and a big one (5)
            Contact(lv.BlueCard, lv.Ball);
            Contact(lv.Candies[0], lv.CrushButtons[0].Ball.collider);
            Assert.True(lv.Candies[0].gameObject.activeSelf);
            Assert.Equal(0u, ST_SessionDataLevel.CandyScore);

            Contact(lv.Candies[0], lv.Ball);
            // Worked numbers: 1 of 7 is 100 / 7 = 14.28, which becomes 14. Adding the big candy
            // gives 6, and 600 / 7 = 85.7 becomes 85.
            Assert.Equal(14u, ST_SessionDataLevel.TotalScore);         // 1 of 7, truncated
            Contact(lv.Candies[2], lv.Ball);
            Assert.Equal(6u, ST_SessionDataLevel.CandyScore);
            Assert.Equal(85u, ST_SessionDataLevel.TotalScore);
        }

        /// <summary>
        /// Maps a StarType to the matching star material. None, or any other value, maps to null,
        /// which matches Shown for a hidden star.
        /// </summary>
        static Material StarMaterial(UIStar star, StarType type)
        {
            return type == StarType.Gold ? star.MatGold : type == StarType.Silver ? star.MatSilver : type == StarType.Chocolate ? star.MatChocolate : null;
        }

        /// <summary>
        /// The cases are 0% with no candy, 2 of 7 = 28%, 5 of 7 = 71% and 7 of 7 = 100%. They show
        /// 28% earns no star and unlocks nothing, while 71% earns chocolate and unlocks the next
        /// level.
        /// </summary>
        [Theory]
        [InlineData(new int[0], 0, StarType.None, false)]
        [InlineData(new[] { 0, 1 }, 28, StarType.None, false)]
        [InlineData(new[] { 2 }, 71, StarType.Chocolate, true)]
        [InlineData(new[] { 0, 1, 2 }, 100, StarType.Gold, true)]
        public void TheStarAndTheNextLevelsUnlockFollowTheScoreThresholds(int[] candies, int score, StarType star, bool unlocked)
        {
            BootWithProfile();
            Level lv = EnterAndPlay();
            foreach (int i in candies) Contact(lv.Candies[i], lv.Ball);
            Finish(lv);
            Assert.Equal(score + "%", lv.Score.text);
            Assert.Equal(StarMaterial(lv.VictoryStar, star), Shown(lv.VictoryStar));
            Assert.Equal(unlocked, lv.Screens.VictoryScreen.BtnNext.activeSelf);
            SaveDataController.Instance.Load();
            Assert.Equal(score, Stomp.Level(0, 0).Highscore);
            Assert.Equal(star, Stomp.Level(0, 0).BestStar);
            Assert.Equal(unlocked, Stomp.Level(0, 1).Unlocked);
            // Retry from the victory screen reloads the same level.
            Click(lv.Btn(lv.Screens.VictoryScreen, "BtnRetry"));
            Assert.Equal("ST_W1_01", PassLoading());
        }

        [Fact]
        public void TheLastLevelBoughtThroughTheGateUnlocksNothingFurtherAndGivesTheFinishedAchievement()
        {
            BootWithProfile();
            // The last level is unlocked but sits behind the store gate, so loading it routes to
            // "store" first. The reported purchase and the click on the second store button set
            // BoughtST.
            Stomp.Level(2, 4).Unlocked = true;
            Stomp.SetCurrentSelection(2, 4);
            GL_Loading.Instance.LoadScene(Scenes_Ench.ST_W3_05);
            Assert.Equal("store", PassLoading());
            STORE_UIManager store = StoreTests.StoreScene();
            GST_StoreKit.TestReportPurchase("stomp");
            Click(store.ToStoreButtons[1], 4);
            Assert.True(STORE_BuyManager.Instance.BoughtST);

            // Collecting all the candy gives 100%. No Next is offered because nothing follows, and
            // a run without a death also earns ST_GardenSurvivor.
            Level lv = EnterAndPlay(2, 4);
            foreach (ST_Candy candy in lv.Candies) Contact(candy, lv.Ball);
            Finish(lv);
            Assert.Equal("100%", lv.Score.text);
            Assert.False(lv.Screens.VictoryScreen.BtnNext.activeSelf);
            SaveDataController.Instance.Load();
            AchievementListController achievements = DataController.Instance.GameData.AccountGlobalController.AchievementListController;
            Assert.True(achievements.Achievement(AchievementId.ST_Finished).AchievementUnlocked());
            Assert.True(achievements.Achievement(AchievementId.ST_GardenSurvivor).AchievementUnlocked());  // no death
            Click(lv.Btn(lv.Screens.VictoryScreen, "BtnExit"));
            Assert.Equal("ST_Menu", PassLoading());
        }

        [Fact]
        public void OnlyTheYellowBallTakesACheckpointOnlyOnceAndAHelperBallInAKillTriggerDiesInstead()
        {
            BootWithProfile();
            Level lv = EnterAndPlay();
            // The ball spawns inside the first checkpoint, so the first checkpoint is taken before
            // the helper is spawned.
            Contact(lv.Checkpoints[0].Trigger, lv.Ball);                // it spawned inside the first one
            Contact(lv.BlueCard, lv.Ball);
            ST_BallController blue = lv.CrushButtons[0].Ball;
            // A helper ball in a checkpoint does not change the active one.
            Contact(lv.Checkpoints[1].Trigger, blue.collider);
            Assert.Same(lv.Checkpoints[0], lv.MainBall.ActiveCheckpoint);
            Contact(lv.Checkpoints[1].Trigger, lv.Ball);
            Contact(lv.Checkpoints[0].Trigger, lv.Ball);                // back past the first: the later one stays
            Assert.Same(lv.Checkpoints[1], lv.MainBall.ActiveCheckpoint);

            // A helper ball in a kill trigger dies by itself: its crush button is emptied, its
            // card becomes able to spawn it again, and the player's death count stays at 0.
            Contact(lv.Kill, blue.collider);
            UnityHost.Frames(100);
            Assert.Equal(ST_BallController.State.Dead, blue.CurrentState);
            Assert.Null(lv.CrushButtons[0].Ball);                       // its crush button is free again
            Assert.True(lv.BlueCard.MainCard.activeSelf);               // and its card can spawn it again
            Assert.Equal(0, ST_SessionDataLevel.NumDeaths);
        }
    }
}
