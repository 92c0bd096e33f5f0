/*
 * Plays the Edison runner through its scenes. Input reaches the game through the host's mouse
 * (Tap, Swipe) or as trigger messages sent straight to the objects (Enter, RunInto). Load boots a
 * profile, unlocks and selects a level and loads it through GL_Loading. Play builds the level
 * scene with the asked LED count and bonus time, then starts the run. Saved state is checked on a
 * new GameDataController, and Finish resets the host and PlayerPrefs so one test can score several
 * fresh runs.
 */
using System.Linq;
using Norlera.Controller;
using UnityEngine;
using Xunit;
using Level = Norlera.Tests.EdisonScenes.Level;

namespace Norlera.Tests
{
    /// <summary>Edison: the world menu, levels played to victory and to death, the tutorial, upgrades, achievements and the debug helpers.</summary>
    public class EdisonTests : SceneTest
    {
        static EdisonController Edison { get { return DataController.Instance.GameData.EdisonController; } }

        /// <summary>A tap on the screen as FingerGestures reads it from the host's mouse.</summary>
        static void Tap()
        {
            // Press and release each get their own frame, so the gestures see the button go down
            // and then up at (100, 100).
            UnityHost.SetMouse(new Vector3(100f, 100f, 0f), true);
            UnityHost.Frame();
            UnityHost.SetMouse(new Vector3(100f, 100f, 0f), false);
            UnityHost.Frame();
        }

        /// <summary>A quick swipe of 200 pixels along dir.</summary>
        static void Swipe(Vector2 dir)
        {
            // Press at (400, 300), move 200 px in one frame, then release; for Vector2.down the
            // end is (400, 100). The Vector2 offset is cast to Vector3 with z 0 before adding.
            var from = new Vector3(400f, 300f, 0f);
            UnityHost.SetMouse(from, true);
            UnityHost.Frame();
            UnityHost.SetMouse(from + (Vector3)(dir * 200f), true);
            UnityHost.Frame();
            UnityHost.SetMouse(from + (Vector3)(dir * 200f), false);
            UnityHost.Frame();
        }

        /// <summary>What the host physics reports when other's collider enters target's trigger.</summary>
        static void Enter(Component target, Collider other)
        {
            // The frame after the message lets whatever the contact starts run once.
            target.SendMessage("OnTriggerEnter", other);
            UnityHost.Frame();
        }

        /// <summary>Runs frames until Edison reaches target's x (at most 10 s), then delivers the contact.</summary>
        static void RunInto(Level l, Component target)
        {
            // Stops at the target's x or after 600 frames, and the assert fails if Edison never
            // got there.
            for (int i = 0; i < 600 && l.Edison.transform.position.x < target.transform.position.x; i++) UnityHost.Frame();
            Assert.True(l.Edison.transform.position.x >= target.transform.position.x);
            Enter(target, l.Body);
        }

        /// <summary>Boots a profile with the given gears, selects the level and loads it through GL_Loading (and the store's gate).</summary>
        static GameDataController Load(int world, int level, int gears = 0)
        {
            GameDataController data = SceneParts.BootWithProfile(gears);
            // The level is unlocked and selected before the load, and its scene is found from the
            // level's name.
            data.EdisonController.Level(world, level).Unlocked = true;
            data.EdisonController.SetCurrentSelection(world, level);
            GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(data.EdisonController.Level().LevelName));
            Assert.Equal(data.EdisonController.Level().LevelName, SceneParts.PassLoading());
            return data;
        }

        /// <summary>The level's scene, started with a tap; then frames until Edison runs.</summary>
        static Level Play(int leds = 3, float bonusTime = 60f, float gearChance = 0f, bool lights = false)
        {
            // After the level scene is built, a tap leaves the intro and 40 frames get Edison
            // running.
            Level l = EdisonScenes.LevelScene(leds, bonusTime, gearChance, lights: lights);
            Tap();
            UnityHost.Frames(40);
            return l;
        }

        static void LightAll(Level l)
        {
            // Every LED gets the body's contact, and 160 frames let the level end and the result
            // appear.
            foreach (ED_Led led in l.Leds) led.SendMessage("OnTriggerEnter", l.Body);
            UnityHost.Frames(160);
        }

        /// <summary>
        /// Uses activeInHierarchy, so a child of a hidden parent counts as hidden.
        /// </summary>
        static bool Shown(Component c) { return c.gameObject.activeInHierarchy; }

        static EdisonScenes.Menu Menu()
        {
            GL_Loading.Instance.LoadScene(Scenes_Ench.ED_LevelSelection);
            Assert.Equal("ED_LevelSelection", SceneParts.PassLoading());
            return EdisonScenes.LevelSelection();
        }

        [Fact]
        public void TheWorldMenuShowsTheLevelsOpensItsScreensAndLeadsToLevelsTutorialAndBasement()
        {
            GameDataController data = SceneParts.BootWithProfile();
            data.EdisonController.Level(0, 0).Unlocked = true;
            data.EdisonController.Level(0, 0).Highscore = 250;
            data.EdisonController.Level(0, 3).Unlocked = true;
            EdisonScenes.Menu m = Menu();
            // Only world 0's button is enabled, and no level buttons exist before a world is
            // picked.
            Assert.False(m.Manager.WorldBtns[1].enabled || m.Manager.WorldBtns[2].enabled);
            Assert.True(m.Leds.GetChild(0).Find("ED_LevelSelection_ledON").gameObject.activeSelf);
            Assert.False(m.Leds.GetChild(1).Find("ED_LevelSelection_ledON").gameObject.activeSelf);
            Assert.Empty(m.LevelButtons);

            // Picking world 0 with 40 frames moves the camera to Targets[1] and lists the world's
            // five levels and the tutorial.
            SceneParts.Click(m.Worlds[0], 40);
            Assert.Equal(m.Cam.Targets[1].position, m.Cam.transform.position);
            Assert.Equal(0, EdisonController.SelectedWorld);
            ED_UIMenuLevel[] b = m.LevelButtons;
            Assert.Equal(5, b.Length);
            Assert.True(Shown(m.Tutorial));
            Assert.Equal("1", b[0].transform.Find("LblLevelNumber").GetComponent<UILabel>().text);
            Assert.Equal("250", b[0].transform.Find("LblLevelScore").GetComponent<UILabel>().text);
            UITexture star = b[0].GetComponentInChildren<UIStar>().GetComponent<UITexture>();
            // 250 earns silver on level 1, and level 2 stays locked.
            Assert.True(star.enabled && star.material == b[0].GetComponentInChildren<UIStar>().MatSilver);
            Assert.False(b[0].transform.Find("Lock").GetComponent<UISprite>().enabled);
            Assert.True(b[1].transform.Find("Lock").GetComponent<UISprite>().enabled);

            // The upgrades screen hides the level buttons, and Back brings all five back.
            SceneParts.Click(m.Upgrades, 30);
            Assert.True(Shown(m.UpgradesScreen) && !Shown(m.AchievementsScreen));
            Assert.Empty(m.LevelButtons);
            SceneParts.Click(m.Back, 30);
            Assert.False(Shown(m.UpgradesScreen));
            Assert.Equal(5, m.LevelButtons.Length);
            SceneParts.Click(m.Achievements, 30);
            Assert.True(Shown(m.AchievementsScreen));
            SceneParts.Click(m.Back, 30);
            Assert.False(Shown(m.AchievementsScreen));

            // A locked level's button does nothing, so the scene stays.
            SceneParts.Click(b[1].GetComponentInChildren<UIButtonEvent>(), 3);
            Assert.Equal("ED_LevelSelection", Application.loadedLevelName);
            SceneParts.Click(b[0].GetComponentInChildren<UIButtonEvent>(), 3);
            Assert.Equal(0, EdisonController.SelectedLevel);
            Assert.Equal("ED_W1_01", SceneParts.PassLoading());

            m = Menu();                                  // back in world 1, where the player left
            Assert.Equal(m.Cam.Targets[1].position, m.Cam.transform.position);
            // Level 4, index 3, is unlocked but past the free levels, so it loads the store.
            SceneParts.Click(m.LevelButtons[3].GetComponentInChildren<UIButtonEvent>(), 3);
            Assert.Equal("store", SceneParts.PassLoading());   // past the free levels, the store's gate
            m = Menu();
            SceneParts.Click(m.Tutorial, 3);
            Assert.Equal("ED_Tutorial", SceneParts.PassLoading());

            m = Menu();
            // The first Back leaves the world: no world is selected, the camera is on Targets[0]
            // and the tutorial is hidden. The second Back loads the basement.
            SceneParts.Click(m.Back, 40);
            Assert.Equal(-1, EdisonController.SelectedWorld);
            Assert.Equal(m.Cam.Targets[0].position, m.Cam.transform.position);
            Assert.False(Shown(m.Tutorial));
            SceneParts.Click(m.Back, 3);
            Assert.Equal("basement", SceneParts.PassLoading());
        }

        [Fact]
        public void ALevelPlayedToVictoryScoresSavesAndUnlocksTheNext()
        {
            Load(0, 0);
            Level l = Play(bonusTime: 120f, lights: true);
            // The intro names the level 1-1 and is gone once Play has run.
            Assert.Equal("1-1", l.UI.ScrnIntro.LblTitle.text);
            Assert.False(Shown(l.UI.ScrnIntro));
            Assert.Equal(ED_Movement.State.Running, l.Edison.CurrentState);

            // The plain LEDs bring the multiplier to 2. The double LED needs two contacts, one
            // light each, and its second raises the multiplier to 3.
            foreach (ED_Led led in l.Leds) RunInto(l, led);
            Assert.Equal(2, l.Score.Multiplier);
            RunInto(l, l.DoubleLed);
            Assert.Equal(1, l.DoubleLed.GetComponent<ED_LightCount>().NumUnlit);
            Enter(l.DoubleLed, l.Body);                                 // its second light
            Assert.Equal(3, l.Score.Multiplier);
            RunInto(l, l.SlideBar);
            // Swiping down at the slide bar starts the slide. After 40 frames Edison dances, and
            // 160 more let the result show.
            Swipe(Vector2.down);
            Assert.Equal(ED_Movement.State.Sliding, l.Edison.CurrentState);
            UnityHost.Frames(40);
            Assert.Equal(ED_Movement.State.Dance, l.Edison.CurrentState);
            UnityHost.Frames(160);

            Assert.Equal(24, ED_SessionDataLevel.Score);                // 6 lights times the multiplier 4
            // Time left is rounded up: with 5.2 s played, ceil(114.8) = 115, so the time bonus is
            // 125 and the total 24 + 115 + 10 = 149.
            int timeLeft = Mathf.CeilToInt(120f - ED_SessionDataLevel.Playtime);
            Assert.InRange(timeLeft, 110, 119);
            Assert.Equal(timeLeft + 10, ED_SessionDataLevel.TimeBonus);
            int total = 24 + timeLeft + 10;
            Assert.True(Shown(l.Victory));
            Assert.Equal(total.ToString(), l.Find<UILabel>("GrpScore/LblNumTotal").text);
            // That total earns the chocolate star.
            Assert.Equal(l.Find<UIStar>("Stars/Star").MatChocolate, l.Find<UITexture>("Stars/Star").material);
            Assert.True(Shown(l.Victory.BtnNext.transform) && Shown(l.Victory.BtnRetry.transform) && Shown(l.Victory.BtnExit.transform));
            Animation newHighscore = l.Find<Animation>("AnchorRight/NewHighscore");
            // Waits up to 120 frames for the new-highscore animation to start, then 70 frames for
            // it to end.
            for (int i = 0; i < 120 && !newHighscore.IsPlaying("NewHighscore"); i++) UnityHost.Frame();
            Assert.True(newHighscore.IsPlaying("NewHighscore"));        // a new highscore, at the end of the reveal
            UnityHost.Frames(70);
            Assert.False(newHighscore.IsPlaying("NewHighscore"));

            SceneParts.Click(l.Victory.BtnNext.transform);
            // Next loads ED_W1_02. A fresh reread shows the total saved as the highscore, level 2
            // unlocked and 6 LEDs counted in the save.
            Assert.Equal("ED_W1_02", SceneParts.PassLoading());
            EdisonController saved = new GameDataController().EdisonController;
            Assert.Equal(total, saved.Level(0, 0).Highscore);
            Assert.True(saved.Level(0, 1).Unlocked);
            Assert.Equal(6, (int)SaveDataController.Instance.Edison().TotalLedsLit);
        }

        [Fact]
        public void AHazardKillsEdisonAndTheDiedAndPauseScreensRetryContinueAndExit()
        {
            Load(0, 0);
            Level l = Play();
            RunInto(l, l.Leds[0]);
            // Hitting the kill zone with the body part ragdolls Edison and frees his head's
            // rigidbody. After 70 frames the died screen shows 1 of 3 LEDs collected.
            Enter(l.Kill, l.Part(ED_ImpactTrigger.PartHit.Body));
            Assert.Equal(ED_Movement.State.Ragdoll, l.Edison.CurrentState);
            Assert.False(l.Edison.HeadRagdoll.isKinematic);
            UnityHost.Frames(70);
            Assert.True(Shown(l.Died));
            Assert.Equal("1/3", l.Died.LblCollected.text);

            // Retry puts him back at x 0 in Waiting behind the intro, and a tap with 40 frames
            // gets him running again.
            SceneParts.Click(l.Died.BtnRetry.transform);
            Assert.False(Shown(l.Died));
            Assert.True(Shown(l.UI.ScrnIntro));
            Assert.Equal(ED_Movement.State.Waiting, l.Edison.CurrentState);
            Assert.Equal(0f, l.Edison.transform.position.x);
            Tap();
            UnityHost.Frames(40);
            Assert.Equal(ED_Movement.State.Running, l.Edison.CurrentState);

            SceneParts.Click(l.Hud.BtnPause);
            Assert.True(Shown(l.Pause));
            // While paused, time stops and 10 frames leave x unchanged. Continuing with 10 frames
            // moves him on.
            Assert.Equal(0f, Time.timeScale);
            float x = l.Edison.transform.position.x;
            UnityHost.Frames(10);
            Assert.Equal(x, l.Edison.transform.position.x);
            SceneParts.Click(l.Pause.BtnContinue.transform, 10);
            Assert.False(Shown(l.Pause));
            Assert.True(l.Edison.transform.position.x > x);
            SceneParts.Click(l.Hud.BtnPause);
            // Retry from the pause shows the intro again and restores timeScale to 1.
            SceneParts.Click(l.Pause.BtnRetry.transform);
            Assert.True(Shown(l.UI.ScrnIntro) && !Shown(l.Pause));
            Assert.Equal(1f, Time.timeScale);

            Tap();
            UnityHost.Frames(40);
            Enter(l.Pod, l.Body);
            Assert.Equal(ED_Movement.State.Ragdoll, l.Edison.CurrentState);
            UnityHost.Frames(70);
            // The pod kills him straight after the restart, and the count is back to 0 of 3.
            Assert.Equal("0/3", l.Died.LblCollected.text);
            SceneParts.Click(l.Died.BtnRetry.transform);

            Tap();
            UnityHost.Frames(40);
            // The enemy hitting the head part also counts a head crash on EdisonController.
            Enter(l.Enemy, l.Part(ED_ImpactTrigger.PartHit.Head));
            Assert.Equal(ED_Movement.State.Ragdoll, l.Edison.CurrentState);
            Assert.Equal(1, Edison.TotalHeadCrashes);
            UnityHost.Frames(70);
            Assert.True(Shown(l.Died));
            SceneParts.Click(l.Died.BtnExit.transform);
            Assert.Equal("ED_LevelSelection", SceneParts.PassLoading());

            Edison.Level(0, 2).Unlocked = true;                         // ED_W1_03: Pause, Exit, then Back
            EdisonScenes.Menu m = EdisonScenes.LevelSelection();
            UnityHost.Frames(40);
            // Level 3, index 2, is one of the free levels, so it loads its scene directly.
            SceneParts.Click(m.LevelButtons[2].GetComponentInChildren<UIButtonEvent>(), 3);
            Assert.Equal("ED_W1_03", SceneParts.PassLoading());
            l = Play();
            SceneParts.Click(l.Hud.BtnPause);
            SceneParts.Click(l.Pause.BtnExit.transform);
            Assert.Equal("ED_LevelSelection", SceneParts.PassLoading());
            m = EdisonScenes.LevelSelection();
            UnityHost.Frames(40);
            Assert.Equal(5, m.LevelButtons.Length);
            // Back from the world view puts the camera on Targets[0] and clears the level buttons.
            SceneParts.Click(m.Back, 40);
            Assert.Equal(m.Cam.Targets[0].position, m.Cam.transform.position);
            Assert.Empty(m.LevelButtons);
        }

        [Fact]
        public void TheTutorialWaitsForEachStepsInputAndWinningItUnlocksTheFirstLevel()
        {
            SceneParts.BootWithProfile();
            // The selection is set to world 0, level 0 directly, since the tutorial is loaded
            // without a level button.
            EdisonController.SelectedWorld = EdisonController.SelectedLevel = 0;
            GL_Loading.Instance.LoadScene(Scenes_Ench.ED_Tutorial);
            Assert.Equal("ED_Tutorial", SceneParts.PassLoading());
            Level l = EdisonScenes.LevelScene(tutorial: true);
            Tap();
            UnityHost.Frames(40);
            // Reaching the tutorial trigger freezes Edison and shows the first screen.
            RunInto(l, l.TutorialTrigger);
            Assert.Equal(ED_Movement.State.Freeze, l.Edison.CurrentState);
            Assert.True(l.Tutorial.Screens[0].activeSelf);
            float x = l.Edison.transform.position.x;
            Tap();                                   // not the step's input: nothing happens
            UnityHost.Frames(30);
            Assert.Equal(x, l.Edison.transform.position.x);
            Assert.True(l.Tutorial.Screens[0].activeSelf);

            // The step's input is a left swipe: it closes the screen, and Edison ends at a lower x
            // after 60 frames.
            Swipe(Vector2.left);
            Assert.False(l.Tutorial.Screens[0].activeSelf);
            UnityHost.Frames(60);
            Assert.True(l.Edison.transform.position.x < x);
            LightAll(l);
            Assert.True(Shown(l.Victory));
            // A tutorial win shows its own label and unlocks level 1 with its highscore left at 0.
            Assert.Equal("Tutorial finished!", l.Find<UILabel>("GrpScore/LblTime").text);
            Assert.True(Edison.Level(0, 0).Unlocked);
            Assert.Equal(0, Edison.Level(0, 0).Highscore);

            SceneParts.Click(l.Victory.BtnNext.transform);
            Assert.Equal("ED_W1_01", SceneParts.PassLoading());
            Assert.True(new GameDataController().EdisonController.Level(0, 0).Unlocked);
        }

        [Fact]
        public void UpgradesAreBoughtWithGearsInTheMenuAndFeltInPlay()
        {
            GameDataController data = SceneParts.BootWithProfile(60);
            data.EdisonController.Level(0, 0).Unlocked = true;
            EdisonScenes.Menu m = Menu();
            SceneParts.Click(m.Upgrades, 30);
            UILabel total = m.UpgradeList.transform.Find("LblTotal").GetComponent<UILabel>();
            Assert.Equal("60", total.text);
            // Three buys with 60 gears leave 0, and TenSecondsBonus stays inactive. So the first
            // two buys cost the 60 between them, and the third finds nothing left.
            SceneParts.Click(SceneParts.BuyButton(m.UpgradeList, (int)EdisonController.UpgradeId.DoubleTimeBonus));
            SceneParts.Click(SceneParts.BuyButton(m.UpgradeList, (int)EdisonController.UpgradeId.SecretObjectBonus));
            SceneParts.Click(SceneParts.BuyButton(m.UpgradeList, (int)EdisonController.UpgradeId.TenSecondsBonus));
            Assert.Equal("0", total.text);
            Assert.False(data.EdisonController.IsUpgradeActive(EdisonController.UpgradeId.TenSecondsBonus));
            SceneParts.Click(m.Back, 30);
            SceneParts.Click(m.Worlds[0], 40);
            // Back, world 0 and the first level button load level 1.
            SceneParts.Click(m.LevelButtons[0].GetComponentInChildren<UIButtonEvent>(), 3);
            Assert.Equal("ED_W1_01", SceneParts.PassLoading());

            Level l = Play(leds: 1, bonusTime: 30f);
            Assert.True(l.Controller.UpgradeDoubleTimeBonus && l.Controller.UpgradeSecretObjectBonus && !l.Controller.UpgradeTenSecondsBonus);
            Enter(l.Secret, l.Part(ED_ImpactTrigger.PartHit.Body));
            // With SecretObjectBonus, the secret adds 20 to the base score, and the one light
            // brings the score to 21. DoubleTimeBonus doubles the seconds left before 10 is added:
            // 28 s left gives 66.
            Assert.Equal(20, l.Score.BaseScore);
            LightAll(l);
            Assert.Equal(21, ED_SessionDataLevel.Score);
            Assert.Equal(2 * Mathf.CeilToInt(30f - ED_SessionDataLevel.Playtime) + 10, ED_SessionDataLevel.TimeBonus);

            // The reread save has no gears left and only the two bought upgrades.
            var saved = new GameDataController();
            Assert.Equal(0, saved.AccountGlobalController.Gears());
            Assert.True(saved.EdisonController.IsUpgradeActive(EdisonController.UpgradeId.DoubleTimeBonus));
            Assert.False(saved.EdisonController.IsUpgradeActive(EdisonController.UpgradeId.TenSecondsBonus));
        }

        [Fact]
        public void AchievementsUnlockInPlayAndOnVictoryShowAndAreSavedAndAGearCounts()
        {
            GameDataController data = Load(0, 0, gears: 5);
            // Levels 2 to 5 of world 0 get 333 each before play. After this run's victory,
            // ED_5Gold unlocks while ED_GoldStars stays locked.
            for (int i = 1; i < 5; i++) data.EdisonController.Level(0, i).Highscore = 333;
            // A gear chance of 1 places the gear, and the run has 400 s of bonus time.
            Level l = Play(leds: 1, bonusTime: 400f, gearChance: 1f);
            Assert.True(l.Gear.enabled);
            // Picking up the gear raises the profile's 5 gears to 6, and the counter label with
            // them.
            Enter(l.Gear, l.Part(ED_ImpactTrigger.PartHit.Body));
            UnityHost.Frames(30);
            Assert.Equal(6, data.AccountGlobalController.Gears());
            Assert.Equal("6", l.GearCount.transform.Find("Grp/LblAmount").GetComponent<UILabel>().text);

            // The secret unlocks ED_FirstBonus and shows one popup.
            Enter(l.Secret, l.Part(ED_ImpactTrigger.PartHit.Body));
            AchievementListController list = data.AccountGlobalController.AchievementListController;
            Assert.True(list.Achievement(AchievementId.ED_FirstBonus).AchievementUnlocked());
            Assert.Single(l.Achievements.GrpMove.GetComponentsInChildren<UIAchievement>());
            Enter(l.Pod, l.Enemy.collider);                             // the pod kills the enemy
            // The enemy's rigidbody stops being kinematic, ED_KillEnemy unlocks and a second popup
            // joins the first.
            Assert.False(l.Enemy.rigidbody.isKinematic);
            Assert.True(list.Achievement(AchievementId.ED_KillEnemy).AchievementUnlocked());
            Assert.Equal(2, l.Achievements.GrpMove.GetComponentsInChildren<UIAchievement>().Length);
            foreach (ED_BonusMultiplier b in l.Multipliers)
            {
                UnityHost.Frames(60);                  // a second apart, as the pickups lie along the way
                Enter(b, l.Part(ED_ImpactTrigger.PartHit.Body));
            }
            UnityHost.Frames(60);
            // The pickups bring the multiplier to 5, but ED_ComboLedA waits for the lights.
            Assert.Equal(5, l.Score.Multiplier);
            Assert.False(list.Achievement(AchievementId.ED_ComboLedA).AchievementUnlocked());
            LightAll(l);

            Assert.Equal(55, ED_SessionDataLevel.Score);                // (10 + 1) times 5
            Assert.Equal(5, ED_SessionDataLevel.MaxCombo);
            Assert.True(list.Achievement(AchievementId.ED_ComboLedA).AchievementUnlocked());
            Assert.True(list.Achievement(AchievementId.ED_5Gold).AchievementUnlocked());
            Assert.False(list.Achievement(AchievementId.ED_GoldStars).AchievementUnlocked());
            // The victory group shows the achievements unlocked at the end.
            Assert.True(l.Achievements.GrpVictory.gameObject.activeSelf);

            // A fresh reread finds all four achievements and 6 gears saved.
            AchievementListController saved = new GameDataController().AccountGlobalController.AchievementListController;
            foreach (AchievementId id in new[] { AchievementId.ED_FirstBonus, AchievementId.ED_KillEnemy, AchievementId.ED_ComboLedA, AchievementId.ED_5Gold })
                Assert.True(saved.Achievement(id).AchievementUnlocked());
            Assert.Equal(6, new GameDataController().AccountGlobalController.Gears());
        }

        [Fact]
        public void TheDebugMenuUnlocksFillsGearsAndRemovesUpgradesAndTheLevelPickerLoadsALevel()
        {
            GameDataController data = SceneParts.BootWithProfile(30);
            // 30 gears buy the first upgrade before the debug menu runs.
            data.EdisonController.Upgrades[0].BuyUpgrade();
            GameObject go = new GameObject("ED_DEBUG_Menu");
            // The object is inactive while the component is added, so the DEBUG_UnlockLevels flags
            // are set before it wakes on SetActive(true).
            go.SetActive(false);
            ED_DEBUG_Menu debug = go.AddComponent<ED_DEBUG_Menu>();
            // The flags count five levels per world, so index 0 is world 0, level 0 and index 6 is
            // world 1, level 1 (1 × 5 + 1). Level (0, 1) stays locked, gears become 100 and the
            // bought upgrade is removed.
            debug.DEBUG_UnlockLevels[0] = debug.DEBUG_UnlockLevels[6] = true;
            go.SetActive(true);
            Assert.True(data.EdisonController.Level(0, 0).Unlocked && data.EdisonController.Level(1, 1).Unlocked);
            Assert.False(data.EdisonController.Level(0, 1).Unlocked);
            Assert.Equal(100, data.AccountGlobalController.Gears());
            Assert.False(data.EdisonController.IsUpgradeActive(EdisonController.UpgradeId.DoubleTimeBonus));

            SceneTest.Add<ED_DEBUG_Levelselect>("ED_DEBUG_Levelselect");
            EdisonController.SelectedWorld = EdisonController.SelectedLevel = 0;
            // ClickGUI presses the OnGUI button with that label, and the tutorial button loads at
            // once.
            UnityHost.ClickGUI("ED_Tutorial");
            UnityHost.Frame();
            Assert.Equal("ED_Tutorial", SceneParts.PassLoading());
            UnityHost.ClickGUI("ED_W1_01");          // collapsed: only its LEVEL SELECT button is shown
            UnityHost.Frame();
            Assert.Equal("ED_Tutorial", Application.loadedLevelName);
            // LEVEL SELECT expands the list and shows the level's button, which then loads the
            // level.
            UnityHost.ClickGUI("LEVEL SELECT");
            UnityHost.Frame();
            UnityHost.ClickGUI("ED_W1_01");
            UnityHost.Frame();
            Assert.Equal("ED_W1_01", SceneParts.PassLoading());
        }

        /// <summary>
        /// A fresh start playing level 1-1 (one LED) with the given upgrades bought: a tap, the given seconds of
        /// play in quarter-second frames, the LED lit, the result.
        /// </summary>
        Level Finish(float bonusTime, float seconds, params EdisonController.UpgradeId[] bought)
        {
            // Resetting the host and deleting PlayerPrefs gives each call a fresh profile with 100
            // gears, so several calls can run in one test.
            UnityHost.Reset(DataFolder);
            PlayerPrefs.DeleteAll();
            GameDataController data = Load(0, 0, gears: 100);
            foreach (EdisonController.UpgradeId id in bought) data.EdisonController.Upgrades[(int)id].BuyUpgrade();
            Level l = EdisonScenes.LevelScene(1, bonusTime);
            Tap();
            // Frames of 0.25 s, four per second, so 1.5 s gives 6 frames. Playtime equals seconds
            // exactly afterwards, so lighting the only LED stops the clock during LightAll's
            // frames.
            UnityHost.Frames((int)(seconds * 4), 0.25f);
            LightAll(l);
            Assert.Equal(seconds, ED_SessionDataLevel.Playtime);
            return l;
        }

        [Fact]
        public void TheTimeBonusIsTheSecondsLeftPlusTenDoubledAndRaisedByTheUpgrades()
        {
            const EdisonController.UpgradeId Double = EdisonController.UpgradeId.DoubleTimeBonus, Ten = EdisonController.UpgradeId.TenSecondsBonus;
            // 60 s with 1.5 s played leaves ceil(58.5) = 59. The bonus is 59 + 10 = 69, and the
            // total adds the one light for 70.
            Finish(60f, 1.5f);
            Assert.Equal(59 + 10, ED_SessionDataLevel.TimeBonus);
            Assert.Equal(1 + 69, ED_SessionDataLevel.TotalScore);
            // DoubleTimeBonus doubles only the 59, giving 118 + 10 = 128. With TenSecondsBonus as
            // well, another 10 gives 138.
            Finish(60f, 1.5f, Double);
            Assert.Equal(2 * 59 + 10, ED_SessionDataLevel.TimeBonus);
            Finish(60f, 1.5f, Double, Ten);
            Assert.Equal(2 * 59 + 10 + 10, ED_SessionDataLevel.TimeBonus);
            // With only TenSecondsBonus bought, 10 s less 1 played gives 9 + 10 = 19.
            Finish(10f, 1f, Ten);
            Assert.Equal(9 + 10, ED_SessionDataLevel.TimeBonus);
            // Once play runs past the bonus time, here 2 s against 1, the bonus is 0 whatever is
            // bought.
            Finish(1f, 2f, Double, Ten);
            Assert.Equal(0, ED_SessionDataLevel.TimeBonus);
        }

        [Fact]
        public void TheNextLevelUnlocksFromTheChocolateScoreOnAndTheLastLevelHasNoNext()
        {
            Level l = Finish(100f, 1f);                        // 1 + 99 + 10 = 110
            Assert.Equal(110, ED_SessionDataLevel.TotalScore);
            // 110 stays below the chocolate score of 111: no unlock and no Next button, though 110
            // is still saved as the highscore.
            Assert.False(Edison.Level(0, 1).Unlocked);
            Assert.False(Shown(l.Victory.BtnNext.transform));
            Assert.Equal(110, new GameDataController().EdisonController.Level(0, 0).Highscore);

            l = Finish(101f, 1f);                              // 111, the chocolate score
            Assert.Equal(111, ED_SessionDataLevel.TotalScore);
            Assert.True(Edison.Level(0, 1).Unlocked);
            Assert.True(Shown(l.Victory.BtnNext.transform));

            // NextLevel from a world's last level gives the next world's first. After world 2,
            // level 4, the last of 3 worlds of 5 levels, it is null.
            Edison.SetCurrentSelection(0, 4);
            Assert.Same(Edison.Level(1, 0), Edison.NextLevel());
            Edison.SetCurrentSelection(2, 4);
            Assert.Null(Edison.NextLevel());
        }

        [Fact]
        public void StarsFollowTheLevelsThresholds()
        {
            EdisonLevelController level = SceneParts.BootWithProfile().EdisonController.Level(1, 2);
            // For world 1, level 2 the thresholds are 111 chocolate, 222 silver and 333 gold, so
            // 221 is still chocolate.
            Assert.Equal(new[] { StarType.None, StarType.Chocolate, StarType.Chocolate, StarType.Silver, StarType.Gold },
                new[] { 110, 111, 221, 222, 333 }.Select(level.Star));
            // BestStar follows the highscore, and GoldStars counts levels at gold, going from 0 to
            // 1 at 333.
            level.Highscore = 332;
            Assert.Equal(StarType.Silver, level.BestStar);
            Assert.Equal(0, Edison.GoldStars);
            level.Highscore = 333;
            Assert.True(level.HasGold);
            Assert.Equal(1, Edison.GoldStars);
        }

        [Fact]
        public void LightsBuildTheComboAndMultiplierThatZonesDrainAndCashIn()
        {
            Load(0, 0);
            Level l = Play(leds: 10);
            var multipliers = new int[8];
            // Eight lights a second apart, with the multiplier recorded after each.
            for (int i = 0; i < 8; i++)
            {
                l.Leds[i].SendMessage("OnTriggerEnter", l.Body);
                multipliers[i] = l.Score.Multiplier;
                UnityHost.Frames(60);
            }
            // The multiplier rises at the 3rd, 5th and 8th light. The eight lights give a base of
            // 8 and a combo bar of 3.
            Assert.Equal(new[] { 1, 1, 2, 2, 3, 3, 3, 4 }, multipliers);
            Assert.Equal(8, l.Score.BaseScore);
            Assert.Equal(3, l.Score.ComboBar);

            l.Zone.SendMessage("OnTriggerExit", l.Body);       // the last light's shield
            Assert.Equal(3, l.Score.ComboBar);
            // Two more exits drain the bar to 1 with nothing scored yet. The fourth exit cashes in
            // 8 × 4 = 32 and resets the multiplier to 1.
            l.Zone.SendMessage("OnTriggerExit", l.Body);
            l.Zone.SendMessage("OnTriggerExit", l.Body);
            Assert.Equal(1, l.Score.ComboBar);
            Assert.Equal(0, ED_SessionDataLevel.Score);
            l.Zone.SendMessage("OnTriggerExit", l.Body);
            Assert.Equal(32, ED_SessionDataLevel.Score);       // 8 times 4
            Assert.Equal("32", l.Hud.LblScore.text);
            Assert.Equal(1, l.Score.Multiplier);

            Enter(l.Multipliers[0], l.Part(ED_ImpactTrigger.PartHit.Body));   // no lights in the combo: no multiplier
            Assert.Equal(1, l.Score.Multiplier);
            l.Leds[8].SendMessage("OnTriggerEnter", l.Body);
            // After one new light the pickup works, and the multiplier reaches 2.
            Enter(l.Multipliers[1], l.Part(ED_ImpactTrigger.PartHit.Body));
            Assert.Equal(2, l.Score.Multiplier);
            UnityHost.Frames(60);
            l.Leds[9].SendMessage("OnTriggerEnter", l.Body);   // the last light ends the level and cashes the combo in
            // 32 plus the two new lights at multiplier 2 gives 36, and MaxCombo keeps the highest
            // multiplier reached, 4.
            Assert.Equal(32 + 2 * 2, ED_SessionDataLevel.Score);
            Assert.Equal(4, ED_SessionDataLevel.MaxCombo);
        }
    }
}
