/*
 * Plays the Chef game through its scenes. BootWithProfile gives fresh save data and an active
 * profile. Menu loads the level selection and gathers its parts, and EnterLevel sets the day and
 * level before loading that day's scene. Input goes in as screen taps, drags and trigger messages.
 * Results are read from the static CH_SessionDataLevel fields, from ChefController reached through
 * DataController, and from the scene name PassLoading returns after a load.
 */
using System.Linq;
using Norlera.Controller;
using UnityEngine;
using Xunit;
using static Norlera.Model.Chef;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>Chef: the day menu, a level played to its result, the tutorial, upgrades, achievements, the debug helper.</summary>
    public class ChefTests : SceneTest
    {
        /// <summary>
        /// Read through DataController on every use, so after a reset and a new boot it gives the
        /// new controller.
        /// </summary>
        static ChefController Chef { get { return DataController.Instance.GameData.ChefController; } }

        static ChefScenes.Menu OpenMenu(int gears = 0)
        {
            BootWithProfile(gears);
            return Menu();
        }

        static ChefScenes.Menu Menu()
        {
            Application.LoadLevel("Chef_LevelSelection");
            // One frame runs after the load before the menu's parts are collected.
            UnityHost.Frame();
            return ChefScenes.LevelSelection();
        }

        /// <summary>Boots with a profile and enters the level as its menu button does (selection, scene), then taps past the intro.</summary>
        static ChefScenes.Level PlayLevel(int day, int level)
        {
            BootWithProfile();
            return EnterLevel(day, level);
        }

        static ChefScenes.Level EnterLevel(int day, int level)
        {
            Chef.SetCurrentSelection(day, level);
            // Days are zero-based while scene names count from one, so day 0 loads CH_D1 and day 2
            // loads CH_D3. The selection is set before the load, as a level button does.
            Application.LoadLevel("CH_D" + (day + 1));
            UnityHost.Frame();
            ChefScenes.Level l = ChefScenes.Day();
            // A tap anywhere passes the level's intro.
            ChefScenes.Tap(new Vector2(500, 400));
            return l;
        }

        [Fact]
        public void TappingADayShowsItsLevelsAndALevelButtonLoadsItsScene()
        {
            BootWithProfile();
            // Only the first two levels of day 0 are unlocked, and the first gets a score of 250.
            // The data is saved before the menu is loaded.
            Chef.Levels[0].Unlocked = Chef.Levels[1].Unlocked = true;
            Chef.Levels[0].Highscore = 250;
            DataController.Instance.GameData.SaveData();
            ChefScenes.Menu m = Menu();

            // Tapping the day's Border starts the camera move, and 40 frames bring it onto the
            // day's CamTarget.
            ChefScenes.TapAt(m.Days[0].transform.FindChild("Border").position);
            UnityHost.Frames(40);

            Assert.Equal(m.Days[0].CamTarget.position, m.Camera.transform.position);
            CH_UIMenuLevel[] levels = m.Levels;
            Assert.Equal(5, levels.Length);
            Assert.Equal("1", levels[0].transform.FindChild("LblLevelNumber").GetComponent<UILabel>().text);
            Assert.Equal("250", levels[0].transform.FindChild("LblLevelScore").GetComponent<UILabel>().text);
            UIStar star = levels[0].GetComponentInChildren<UIStar>();
            // 250 on day 0's first level earns the silver star.
            Assert.Same(star.MatSilver, star.GetComponent<UITexture>().material);
            // Each day lists five levels, and the lock shows only on the three still locked.
            Assert.Equal(new[] { false, false, true, true, true }, levels.Select(l => l.transform.FindChild("Lock").GetComponent<UISprite>().enabled));

            Click(levels[0].GetComponentInChildren<UIButtonEvent>());
            Assert.Equal(0, ChefController.SelectedDay);
            Assert.Equal(0, ChefController.SelectedLevel);
            // The level button stores day 0, level 0 and loads the first day's scene.
            Assert.Equal("CH_D1", PassLoading());
        }

        [Fact]
        public void ALevelPlayedToItsEndSavesTheScoreAndUnlocksTheNextLevel()
        {
            ChefScenes.Level l = PlayLevel(0, 0);
            // Day 0, level 0 asks for a single rat, so each drop followed by a pan tap completes a
            // dish.
            Assert.Equal(new[] { Ingredient.Rat }, CH_Recipe.Instance.Ingredients);
            Assert.True(l.Dish.enabled);

            for (int i = 0; i < 5; i++)
            {
                ChefScenes.DropInGoal(l, ChefScenes.Spawned(false, Ingredient.Rat));
                ChefScenes.TapPan(l);
            }
            // Five dishes give 100, or 20 each: the 5 + 5 doubled that the scoring test traces.
            Assert.Equal(100, CH_SessionDataLevel.TotalScore);
            Assert.Equal("100", l.LblScore.text);

            // 1000 frames of 0.1 s make 100 s, past the 90 s the level starts with. The clock runs
            // out, and the victory screen stops time.
            UnityHost.Frames(1000, 0.1f);
            Assert.Equal(0, Time.timeScale);
            Assert.True(l.UI.UIVictory.gameObject.activeSelf);
            // 100 becomes the highscore, earns the chocolate star and unlocks level 1 of the same
            // day.
            Assert.Equal(100, Chef.Level(0, 0).Highscore);
            Assert.True(Chef.Level(0, 1).Unlocked);
            Assert.True(l.UI.UIVictory.BtnNext.activeSelf);
            UIStar star = l.UI.UIVictory.GetComponentInChildren<UIStar>();
            Assert.Same(star.MatChocolate, star.GetComponent<UITexture>().material);

            Click(l.UI.UIVictory.BtnNext.transform);
            // Next moves the selection to level 1 and reloads CH_D1, because that level lies in
            // the same day.
            Assert.Equal(1, ChefController.SelectedLevel);
            Assert.Equal("CH_D1", PassLoading());
        }

        [Fact]
        public void PauseStopsTheClockAndOffersContinueRetryAndExit()
        {
            ChefScenes.Level l = PlayLevel(0, 0);
            Click(l.UI.BtnPause.transform);
            // The clock is read after pausing, and 60 paused frames leave it unchanged because
            // timeScale is 0.
            float left = CH_SessionDataLevel.TimeLeft;
            UnityHost.Frames(60);
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(left, CH_SessionDataLevel.TimeLeft);
            Assert.True(l.UI.UIPaused.gameObject.activeSelf);
            Assert.False(l.Controller.InputActive);

            Click(l.UI.UIPaused.BtnContinue.transform, 60);
            Assert.Equal(1, Time.timeScale);
            Assert.False(l.UI.UIPaused.gameObject.activeSelf);
            Assert.True(l.Controller.InputActive);
            // Continuing with 60 frames restores timeScale to 1, and the clock loses more than 0.9
            // s.
            Assert.True(CH_SessionDataLevel.TimeLeft < left - 0.9f);

            Click(l.UI.BtnPause.transform);
            Click(l.UI.UIPaused.BtnRetry.transform);
            Assert.Equal("CH_D1", PassLoading());
            l = ChefScenes.Day();
            // Retry reloads the day with the clock back at the full 90 s.
            Assert.Equal(90, CH_SessionDataLevel.TimeLeft);
            ChefScenes.Tap(new Vector2(500, 400));
            Click(l.UI.BtnPause.transform);
            Click(l.UI.UIPaused.BtnExit.transform);
            Assert.Equal("Chef_LevelSelection", PassLoading());
            // The level controller compares false once the scene load has destroyed it.
            Assert.False(l.Controller);
        }

        [Fact]
        public void TheDishScoresAFullRecipeAndPunishesWrongAndRottenItems()
        {
            ChefScenes.Level l = PlayLevel(0, 0);

            CH_Ingredient bacon = ChefScenes.Spawned(false, Ingredient.Bacon);
            float left = CH_SessionDataLevel.TimeLeft;
            // A wrong item costs 2 s, is disabled and leaves the recipe as it was.
            ChefScenes.DropInGoal(l, bacon);
            Assert.Equal(left - 2, CH_SessionDataLevel.TimeLeft, 3);
            Assert.False(bacon.enabled);
            Assert.Equal(new[] { Ingredient.Rat }, l.Dish.IngredientsNeeded);

            CH_Ingredient rotten = ChefScenes.Spawned(true, Ingredient.Rat);
            left = CH_SessionDataLevel.TimeLeft;
            // A rotten item also costs 2 s and spoils the dish. Tapping the pan then empties it
            // back to Active with nothing scored.
            ChefScenes.DropInGoal(l, rotten);
            Assert.Equal(left - 2, CH_SessionDataLevel.TimeLeft, 3);
            Assert.Equal(CH_Dish.State.Rotten, l.Dish.CurrentState);
            ChefScenes.TapPan(l);
            Assert.Equal(CH_Dish.State.Active, l.Dish.CurrentState);
            Assert.Equal(0, CH_SessionDataLevel.TotalScore);

            CH_Ingredient rat = ChefScenes.DropInGoal(l, ChefScenes.Spawned(false, Ingredient.Rat));
            Assert.Equal(CH_Ingredient.State.InPan, rat.CurrentState);
            // The rat completes the recipe, so IngredientsNeeded is empty before the pan is
            // tapped.
            Assert.Empty(l.Dish.IngredientsNeeded);
            ChefScenes.TapPan(l);
            // 5 for the ingredient, 5 for the full dish, doubled for the combo kept from the start.
            Assert.Equal(20, CH_SessionDataLevel.TotalScore);
            Assert.Equal(1, CH_SessionDataLevel.DishesCompleted);
            Assert.Equal("20", l.LblScore.text);
        }

        [Fact]
        public void StarsFollowTheThresholdsAndTheNextLevelUnlocksFromChocolateUp()
        {
            BootWithProfile();
            SessionAchievements();
            ChefLevelController level = Chef.Level(2, 4);
            // Day 2, level 4 traces as 99 none, 100 chocolate, 299 silver and 300 gold.
            Assert.Equal(new[] { StarType.None, StarType.Chocolate, StarType.Silver, StarType.Gold },
                new[] { 99, 100, 299, 300 }.Select(level.Star));

            Chef.StartLevel();
            // Each pass replays the finish in order: select, LevelSetup with 90 s and the stored
            // highscore, set the score, LevelFinished, then FinishedLevel. A score of 99 leaves
            // day 3, level 0 locked; 100 unlocks it. Both scores become the highscore, since each
            // beats the one before.
            foreach (int score in new[] { 99, 100 })
            {
                Chef.SetCurrentSelection(2, 4);
                CH_SessionDataLevel.LevelSetup(90, level.Highscore);
                CH_SessionDataLevel.TotalScore = score;
                CH_SessionDataLevel.LevelFinished();
                Chef.FinishedLevel();
                Assert.Equal(score >= 100, Chef.Level(3, 0).Unlocked);
                Assert.Equal(score, level.Highscore);
            }
            // Day 6, level 4 is the last of 7 days of 5 levels, the 35 the boot test counts, so
            // there is no next level.
            Chef.SetCurrentSelection(6, 4);
            Assert.Null(Chef.NextLevel());
        }

        /// <summary>Waits for the tutorial's next screen to take taps (0.7 s to show, 1 s before taps count), then taps.</summary>
        static void Continue()
        {
            UnityHost.Frames(120);
            ChefScenes.Tap(new Vector2(500, 400));
        }

        [Fact]
        public void TheTutorialRunsItsStepsAndUnlocksTheFirstLevel()
        {
            ChefScenes.Menu m = OpenMenu();
            // The eighth day entry, index 7, is the tutorial's. Tapping it and waiting 40 frames
            // brings up the tutorial button.
            ChefScenes.TapAt(m.Days[7].transform.FindChild("Border").position);
            UnityHost.Frames(40);
            Click(m.Manager.BtnStartTutorial);
            Assert.Equal("CH_Tutorial", PassLoading());
            ChefScenes.Level l = ChefScenes.Tutorial();
            GameObject[] steps = l.Tutorial.Instructions;

            // The first tap passes the intro, and each Continue then waits out the next screen
            // before tapping it away.
            ChefScenes.Tap(new Vector2(500, 400));
            Continue();
            Assert.True(steps[0].activeSelf);
            // Step 0 wants a drag across the screen and a rat dropped in the dish. Step 1 wants a
            // bacon drop and step 2 a pan tap.
            ChefScenes.Drag(new Vector2(300, 300), new Vector2(600, 300));
            ChefScenes.DropInGoal(l, ChefScenes.Spawned(false, Ingredient.Rat));
            Continue();
            Continue();
            Assert.True(steps[1].activeSelf);
            ChefScenes.DropInGoal(l, ChefScenes.Spawned(false, Ingredient.Bacon));
            Continue();
            Assert.True(steps[2].activeSelf);
            ChefScenes.TapPan(l);
            Continue();
            UnityHost.Frames(140);  // the fridge takes its three items over 2.2 s
            Continue();
            Assert.True(steps[3].activeSelf);
            // Step 3 is passed by an item entering the fridge's trigger through the collider of
            // the item's Collider child.
            CH_Ingredient extra = ChefScenes.Spawned(false, Ingredient.GOOD4_BULB, Ingredient.GOOD1_YOLK, Ingredient.GOOD1_SAUSAGE);
            l.Fridge.SendMessage("OnTriggerEnter", extra.transform.FindChild("Collider").collider);
            Assert.True(steps[4].activeSelf);
            // Step 4 wants a tap on the fridge, so its spawn point is converted from world to
            // screen position before tapping. Step 5 likewise wants a tap on a rotten item.
            ChefScenes.Tap(CH_ScaleInfo.WorldToLBScene(l.Fridge.SpawnOrigin.position));
            Continue();
            Assert.True(steps[5].activeSelf);
            CH_Ingredient rotten = ChefScenes.Spawned(true, Ingredient.Rat, Ingredient.Bacon);
            ChefScenes.Tap(CH_ScaleInfo.WorldToLBScene(rotten.transform.position));
            Continue();
            Continue();

            // Finishing the last screen returns to the level selection with day 0's first level
            // unlocked.
            Assert.Equal("Chef_LevelSelection", PassLoading());
            Assert.True(Chef.Levels[0].Unlocked);
        }

        [Fact]
        public void UpgradesBoughtWithGearsAreSavedAndFeltInPlay()
        {
            // The profile starts with 89 gears. The first two buys spend 60 and leave 29, too few
            // for GoldFinger, which the checks below show was not bought.
            ChefScenes.Menu m = OpenMenu(gears: 20 + 40 + 29);
            Click(m.BtnUpgrades, 30);
            Click(BuyButton(m.Upgrades, (int)ChefController.UpgradeId.ExtraLine));
            Click(BuyButton(m.Upgrades, (int)ChefController.UpgradeId.FridgeTime));
            Click(BuyButton(m.Upgrades, (int)ChefController.UpgradeId.GoldFinger));
            Assert.Equal("29", m.Upgrades.transform.FindChild("LblTotal").GetComponent<UILabel>().text);
            // Switching to the same profile again keeps the 29 gears and the two upgrades.
            DataController.Instance.GameData.SwitchAccount(0);
            Assert.Equal(29, DataController.Instance.GameData.AccountGlobalController.Gears());
            Assert.Equal(new[] { true, false, true }, new[] { ChefController.UpgradeId.FridgeTime, ChefController.UpgradeId.GoldFinger, ChefController.UpgradeId.ExtraLine }.Select(Chef.IsUpgradeActive));

            ChefScenes.Level l = EnterLevel(0, 0);
            // The bought fridge upgrade reaches the level controller; the unbought gold finger
            // does not.
            Assert.True(l.Controller.UpgradeFridgeActive);
            Assert.False(l.Controller.UpgradeGoldFingerActive);
            // With one rat needed, the dish completes and gives one second back on top of 90.
            ChefScenes.DropInGoal(l, ChefScenes.Spawned(false, Ingredient.Rat));
            ChefScenes.TapPan(l);
            // A full dish gives a second per ingredient back.
            Assert.Equal(91, CH_SessionDataLevel.TimeLeft + CH_SessionDataLevel.Playtime, 2);
            // With ExtraLine bought, all three drags at y 200, 300 and 400 leave a trampoline.
            for (int y = 200; y <= 400; y += 100) ChefScenes.Drag(new Vector2(200, y), new Vector2(450, y));
            Assert.Equal(3, ChefScenes.Trampolines().Length);
        }

        [Fact]
        public void AnAchievementUnlockedInPlayIsShownAndSaved()
        {
            ChefScenes.Level l = PlayLevel(0, 0);
            CH_Ingredient rat = ChefScenes.Spawned(false, Ingredient.Rat);
            // Each pass draws a line at y 300, bounces the same rat on the first trampoline and
            // waits 40 frames. Five bounces reach MaxBounces 5 and unlock CH_Bouncer.
            for (int i = 0; i < 5; i++)
            {
                ChefScenes.Drag(new Vector2(200, 300), new Vector2(450, 300));
                ChefScenes.Bounce(ChefScenes.Trampolines()[0], rat);
                UnityHost.Frames(40);
            }
            Assert.Equal(5, CH_SessionDataLevel.MaxBounces);
            Assert.True(DataController.Instance.GameData.GetAchievements().Achievement(AchievementId.CH_Bouncer).AchievementUnlocked());
            Assert.True(l.Achievements.GrpMove.gameObject.activeSelf);
            // The popup shown is the one whose title key is ACH_CH_Bouncer.
            Assert.Equal("ACH_CH_Bouncer", l.Achievements.GrpMove.GetComponentInChildren<UIAchievement>().transform.FindChild("LblTitle").GetComponent<UILocalize>().key);

            Assert.Empty(UnityHost.Exceptions);
            // After a check that no exception was logged, the host is reset to the data folder and
            // booted again. The achievement is still there, so it was saved.
            UnityHost.Reset(DataFolder);
            Assert.True(BootTests.Boot().GetAchievements().Achievement(AchievementId.CH_Bouncer).AchievementUnlocked());
        }

        [Fact]
        public void TheDebugHelperUnlocksDaysGivesGearsAndTakesUpgradesOff()
        {
            BootWithProfile(gears: 20);
            // 20 gears buy the first upgrade before the menu opens.
            Chef.Upgrades[0].BuyUpgrade();
            Application.LoadLevel("Chef_LevelSelection");
            UnityHost.Frame();
            GameObject debug = new GameObject("DEBUG");
            // The object stays inactive while the component is added, so DEBUG_UnlockDays is set
            // before activation. Unity runs Awake only once the object is active.
            debug.SetActive(false);
            CH_DEBUG_CheatInput cheat = debug.AddComponent<CH_DEBUG_CheatInput>();
            cheat.DEBUG_UnlockDays = new[] { false, true };
            debug.SetActive(true);
            ChefScenes.Menu m = ChefScenes.LevelSelection();

            // With {false, true}, day 0 stays locked while day 1 and all its levels open. The
            // helper also sets gears to 100 and takes off the bought upgrade.
            Assert.False(m.Days[0].Unlocked);
            Assert.True(m.Days[1].Unlocked);
            Assert.True(Chef.LevelsOfDay(1).All(lvl => lvl.Unlocked));
            Assert.Equal(100, DataController.Instance.GameData.AccountGlobalController.Gears());
            Assert.False(Chef.IsUpgradeActive(ChefController.UpgradeId.FridgeTime));
        }

        [Fact]
        public void DetailScreensOpenAndCloseAndBackLeavesStepByStep()
        {
            ChefScenes.Menu m = OpenMenu();
            Assert.False(m.UpgradesScreen.gameObject.activeSelf);

            Click(m.BtnUpgrades, 30);
            Assert.True(m.UpgradesScreen.gameObject.activeSelf);
            // Opening the upgrades records Chef as the selected game.
            Assert.Equal(EnchGameId.CH, GameDataController.SelectedGame);
            Click(m.Back, 30);
            Assert.False(m.UpgradesScreen.gameObject.activeSelf);
            Click(m.BtnAchievements, 30);
            Assert.True(m.AchievementsScreen.gameObject.activeSelf);
            Click(m.Back, 30);
            Assert.False(m.AchievementsScreen.gameObject.activeSelf);

            ChefScenes.TapAt(m.Days[7].transform.FindChild("Border").position);
            UnityHost.Frames(40);
            // The tutorial entry selects day 0 and shows the tutorial button. Back with 40 frames
            // hides it and returns the camera to (0, 0, -10) without leaving the scene; a second
            // Back loads the kitchen.
            Assert.Equal(0, ChefController.SelectedDay);
            Assert.True(m.TutorialButton.activeSelf);
            Click(m.Back, 40);
            Assert.False(m.TutorialButton.activeSelf);
            Assert.Equal(new Vector3(0, 0, -10), m.Camera.transform.position);
            Assert.Equal("Chef_LevelSelection", Application.loadedLevelName);
            Click(m.Back);
            Assert.Equal("kitchen", PassLoading());
        }
    }
}
