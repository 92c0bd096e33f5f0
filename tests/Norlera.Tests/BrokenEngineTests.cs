/*
 * Plays the Broken Engine minigame through UnityHost. Each test boots a profile and loads a scene
 * through PassLoading. It then steps frames and fakes tilt, touches, hits and clicks, and checks
 * both the live objects and the session totals in BE_SessionDataLevel. Five of the tests end by
 * asserting that no frame threw, resetting the host on the same DataFolder and booting again, so
 * the checks after that read only what was saved. Frame counts assume the default 1/60 s, so 185
 * frames is a little over three seconds of game time.
 */
using System.Linq;
using Norlera.Controller;
using UnityEngine;
using Xunit;
using static Norlera.Tests.BrokenEngineScenes;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>Broken Engine: its menu, levels played to victory and to death, the tutorial, upgrades, achievements.</summary>
    public class BrokenEngineTests : SceneTest
    {
        /// <summary>
        /// Fails the test unless the loading scene ends on BE_Menu. The returned manager is the
        /// root that the menu paths below are looked up from.
        /// </summary>
        static BE_MenuManager OpenMenu()
        {
            GL_Loading.Instance.LoadScene(Scenes_Ench.BE_Menu);
            Assert.Equal("BE_Menu", PassLoading());
            return Menu();
        }

        /// <summary>
        /// Looks up the child at a slash-separated path under root and returns its component of
        /// type T.
        /// </summary>
        static T At<T>(Component root, string path) where T : Component { return Find(root, path).GetComponent<T>(); }

        [Fact]
        public void TheMenuShowsWorldsAndLevelsAndALevelButtonLoadsItsScene()
        {
            BrokenEngineController be = BootWithProfile().BrokenEngineController;
            // World 1 is set up with three level states: level 1 played with a highscore, level 2
            // unlocked but unplayed, and level 3 locked. The detail grid shows one of each.
            be.World(1).Unlocked = true;
            be.World(1).Level(1).Unlocked = true;
            // 160 is at or above level 1's gold threshold of 150, as the star test shows. So the
            // top screen counts one gold star and the level's star uses the gold material.
            be.World(1).Level(1).Highscore = 160;
            be.World(1).Level(2).Unlocked = true;
            BE_MenuManager menu = OpenMenu();

            // World 1 was unlocked above and world 2 was not. So only world 2 shows its lock and
            // has its select button disabled.
            Assert.False(At<UISprite>(menu, "TopScreens/01_T1/Lock").enabled);
            Assert.Equal("1", At<UILabel>(menu, "TopScreens/01_T1/Stars/LblGold").text);
            Assert.True(At<UISprite>(menu, "TopScreens/02_T2/Lock").enabled);
            Assert.False(At<UIToggleButton>(menu, "TopScreens/02_T2/BtnSelect/00_Btn").enabled);
            // The first top screen has no Prev button and the last one has no Next button.
            Assert.False(Find(menu, "TopScreens/00_Tutorial/BtnPrev").gameObject.activeSelf);
            Assert.False(Find(menu, "TopScreens/03_T3/BtnNext").gameObject.activeSelf);

            // Next and then Prev return to the tutorial screen, so TopMenuHasPrev is false. A
            // second Next moves to world 1, which does have a previous screen.
            Click(Find(menu, "TopScreens/00_Tutorial/BtnNext"));
            Click(Find(menu, "TopScreens/01_T1/BtnPrev"));
            Assert.False(menu.TopMenuHasPrev());
            Click(Find(menu, "TopScreens/00_Tutorial/BtnNext"));
            Assert.True(menu.TopMenuHasPrev());
            Click(Find(menu, "TopScreens/01_T1/BtnSelect/00_Btn"), 40);
            // Selecting world 1 records it as SelectedWorld and opens its detail grid.
            Assert.Equal(1, BrokenEngineController.SelectedWorld);
            Assert.True(Find(menu, "DetailScreens/T1").gameObject.activeSelf);

            UIStar star = At<UIStar>(menu, "DetailScreens/T1/Level01/Star");
            Assert.Equal(star.MatGold, star.GetComponent<UITexture>().material);
            Assert.Equal("160", At<UILabel>(menu, "DetailScreens/T1/Level01/LevelScore/Lbl").text);
            // Level 1 has a score, so it shows that score and no New label. Level 2 is unlocked
            // without a score, so it shows New and hides its score label.
            Assert.False(Find(menu, "DetailScreens/T1/Level01/LblNew").gameObject.activeSelf);
            Assert.True(Find(menu, "DetailScreens/T1/Level02/LblNew").gameObject.activeSelf);
            Assert.False(Find(menu, "DetailScreens/T1/Level02/LevelScore/Lbl").gameObject.activeSelf);
            Assert.Equal("3", At<UILabel>(menu, "DetailScreens/T1/Level03/LevelNumber/Lbl").text);
            Assert.True(At<UISprite>(menu, "DetailScreens/T1/Level03/Lock").enabled);

            // A locked level ignores the click and the menu stays loaded. The unlocked level 1
            // loads BE_T1_01 and records world 1, level 1 as the selection.
            Click(Find(menu, "DetailScreens/T1/Level03"));
            Assert.Equal("BE_Menu", Application.loadedLevelName);
            Click(Find(menu, "DetailScreens/T1/Level01"));
            Assert.Equal("BE_T1_01", PassLoading());
            Assert.Equal((1, 1), (BrokenEngineController.SelectedWorld, BrokenEngineController.SelectedLevel));
        }

        [Fact]
        public void TheTutorialKioskLoadsTheTutorialAndBackLeavesTheWorldThenTheMenu()
        {
            BrokenEngineController be = BootWithProfile().BrokenEngineController;
            BE_MenuManager menu = OpenMenu();
            // Turning from the tutorial screen to world 1 rotates the menu camera. The yaw reached
            // there is kept so it can be compared after the return from a level.
            Click(Find(menu, "TopScreens/00_Tutorial/BtnNext"), 40);
            float yawOnWorld1 = BE_MenuCamera.Instance.transform.rotation.eulerAngles.y;
            Click(Find(menu, "TopScreens/01_T1/BtnPrev"), 40);
            // The tutorial kiosk loads BE_Tutorial and also selects world 1, level 1.
            Click(Find(menu, "TopScreens/00_Tutorial/BtnSelect/00_Btn"));
            Assert.Equal("BE_Tutorial", PassLoading());
            Assert.Equal((1, 1), (BrokenEngineController.SelectedWorld, BrokenEngineController.SelectedLevel));

            // Back from a level, the menu opens on the level's world grid.
            be.StartLevel(1, 2);
            PassLoading();
            menu = OpenMenu();
            UnityHost.Frames(40);
            Assert.True(Find(menu, "DetailScreens/T1").gameObject.activeSelf);
            Assert.Equal(yawOnWorld1, BE_MenuCamera.Instance.transform.rotation.eulerAngles.y, 1);  // faces world 1 as Next turned it
            // The first Back only closes the world grid and resets SelectedWorld to -1. A second
            // Back leaves the menu for the garden scene.
            Click(Find(menu, "Buttons/BtnBack"), 40);
            Assert.False(Find(menu, "DetailScreens/T1").gameObject.activeSelf);
            Assert.Equal(-1, BrokenEngineController.SelectedWorld);
            Click(Find(menu, "Buttons/BtnBack"));
            Assert.Equal("garden", PassLoading());
        }

        static Level Play(BrokenEngineController be, int world, int level)
        {
            // The scene name is built as BE_T{world}_{level:00}, so world 1, level 2 gives
            // BE_T1_02. Twiggy must still be asleep on arrival and awake after 185 frames.
            be.StartLevel(world, level);
            Assert.Equal(string.Format("BE_T{0}_{1:00}", world, level), PassLoading());
            Level l = LevelScene();
            Assert.Equal(BE_Twiggy.TwiggyState.Sleep, l.Twiggy.CurrentState);
            UnityHost.Frames(185);
            Assert.Equal(BE_Twiggy.TwiggyState.Idle, l.Twiggy.CurrentState);
            return l;
        }

        /// <summary>The host reports the landing trigger; then the landing, the wait and the victory screen's steps run.</summary>
        static void Land(Level l)
        {
            // Landing must begin at once when the trigger is reported. The 1200 frames are twenty
            // seconds at the default frame time.
            l.Near(l.StartLanding);
            Assert.Equal(BE_Twiggy.TwiggyState.Landing, l.Twiggy.CurrentState);
            UnityHost.Frames(1200);
        }

        [Fact]
        public void ALevelFlownToTheLandingScoresSavesAndOpensTheNextLevel()
        {
            GameDataController data = BootWithProfile();
            BrokenEngineController be = data.BrokenEngineController;
            // GearChance is set before StartLevel, so the level is built with it. At 100, one gear
            // is counted as collected below and in the saved account.
            be.World(1).Level(1).GearChance = 100;
            Level l = Play(be, 1, 1);

            // A sideways tilt of -0.3 held for one second moves Twiggy while keeping both the tilt
            // amount and x small. The acceleration is then set back to zero so it does not carry
            // into later steps.
            UnityHost.SetAcceleration(new Vector3(-0.3f, 0f, 0f));
            UnityHost.Frames(60);
            Assert.True(l.Twiggy.TiltAmount < 0.2f);
            Assert.True(l.Twiggy.CS.position.x < 5f);
            UnityHost.SetAcceleration(Vector3.zero);

            // Pressing starts the boost, and a single frame of boosting drains the meter below 70.
            // Releasing returns Twiggy to Idle.
            l.Boost.SendMessage("OnPress", true);
            UnityHost.Frame();
            Assert.Equal(BE_Twiggy.TwiggyState.Boosting, l.Twiggy.CurrentState);
            Assert.True(BE_SessionDataLevel.BoostMeter < 70f);
            l.Boost.SendMessage("OnPress", false);
            UnityHost.Frame();
            Assert.Equal(BE_Twiggy.TwiggyState.Idle, l.Twiggy.CurrentState);

            // Apples taken 15 frames apart score 10, 20, 30 and then 10 again, because without the
            // FourCombo upgrade the combo tops out at three. The upgrade test gets 40 for the
            // fourth apple instead.
            foreach (BE_Pickup apple in l.Apples) { l.Touch(apple.CS.GetChild(0)); UnityHost.Frames(15); }
            l.Touch(l.Gear.CS.GetChild(0));
            // Touching the balloon and then, 15 frames later, its child pops it, which switches
            // the balloon's parent object off.
            l.Touch(l.Balloon);
            UnityHost.Frames(15);
            l.Touch(l.Balloon.CSBalloon.GetChild(0));
            Assert.False(l.Balloon.CSBalloon.parent.gameObject.activeSelf);
            l.Sting(l.Bee);
            float energy = BE_SessionDataLevel.EnergyMeter;
            // A body hit of 2 on the branch costs exactly 10 energy and puts Twiggy in Collided.
            // The upgrade test sees only 5 for the same hit with LessDamage.
            l.Hit(l.Branch, l.Body, 2f);
            Assert.Equal(BE_Twiggy.TwiggyState.Collided, l.Twiggy.CurrentState);
            Assert.Equal(energy - 10f, BE_SessionDataLevel.EnergyMeter, 3);
            UnityHost.Frames(70);
            Assert.Equal(10 + 20 + 30 + 10, BE_SessionDataLevel.PickupScore);
            Assert.Equal(1, BE_SessionDataLevel.GearsCollected);

            Land(l);
            // TotalScore is PickupScore (70) plus LifeScore. The victory screen shows both the
            // life bonus and this total, and shows Next because level 2 has been opened.
            ushort total = BE_SessionDataLevel.TotalScore;
            Assert.Equal(70 + BE_SessionDataLevel.LifeScore, total);
            BE_UIVictory victory = l.UI.UIVictory;
            Assert.Equal(BE_SessionDataLevel.LifeScore.ToString(), victory.UILblLifeBonus.text);
            Assert.Equal(total.ToString(), victory.UILblFinalScore.text);
            Assert.True(victory.StarGlow.activeSelf);
            Assert.True(l.Next.gameObject.activeSelf);
            Click(l.Next);
            Assert.Equal("BE_T1_02", PassLoading());

            // Saved: read back after a restart.
            Assert.Empty(UnityHost.Exceptions);
            UnityHost.Reset(DataFolder);
            be = BootTests.Boot().BrokenEngineController;
            Assert.Equal(total, be.World(1).Level(1).Highscore);
            Assert.Equal(1, be.World(1).Level(1).FinishedGames);
            Assert.True(be.World(1).Level(2).Unlocked);
            Norlera.Model.BrokenEngine save = SaveDataController.Instance.BrokenEngine();
            // The saved counters read 4 apples, one three-apple combo, one balloon pop and one bee
            // hit, matching the actions above.
            Assert.Equal("4 1 1 1", string.Join(" ", save.NumApples, save.NumCombo3, save.NumBalloonPops, save.NumBeeHits));
            Assert.Equal(1, DataController.Instance.GameData.AccountGlobalController.Gears());
        }

        [Fact]
        public void EnergyLostToHitsEndsInADeathThatIsSavedAndTheDeathScreenOffersRestartAndMenu()
        {
            BrokenEngineController be = BootWithProfile().BrokenEngineController;
            Level l = Play(be, 1, 2);
            // A projectile that cannot break the engine costs PropellerHitDamage once, however many
            // propeller contacts its collision reports.
            GameObject projectile = Node("Projectile", null);
            // The projectile stays inactive, so UnityHost never runs Start or Update on its
            // scripts. It serves only as the collision's other object.
            projectile.SetActive(false);
            projectile.AddComponent<BE_CollisionData>().CanStartBrokenEngine = false;
            projectile.AddComponent<BE_Projectile>();
            Collider shot = Child<SphereCollider>("Col", Node("CS", projectile));
            float energy = BE_SessionDataLevel.EnergyMeter;
            l.Twiggy.CS.SendMessage("OnCollisionEnter", new Collision(shot, Vector3.down,
                new ContactPoint(l.Twiggy.CS.position, Vector3.up, l.Propeller, shot), new ContactPoint(l.Twiggy.CS.position, Vector3.left, l.Propeller, shot)));
            Assert.Equal(energy - l.Twiggy.PropellerHitDamage, BE_SessionDataLevel.EnergyMeter, 3);
            // A branch hit on the propeller, unlike the projectile, does break the engine.
            l.Hit(l.Branch, l.Propeller, 2f);
            Assert.Equal(BE_Twiggy.TwiggyState.BrokenEngine, l.Twiggy.CurrentState);
            // Six body hits of 4, one frame apart, then 15 more frames bring Twiggy to Dead. The
            // death screen is not up yet and appears only after 125 further frames.
            for (int i = 0; i < 6; i++) { l.Hit(l.Branch, l.Body, 4f); UnityHost.Frame(); }
            UnityHost.Frames(15);
            Assert.Equal(BE_Twiggy.TwiggyState.Dead, l.Twiggy.CurrentState);
            Assert.False(l.UI.DeathScreen.activeSelf);

            UnityHost.Frames(125);
            Assert.True(l.UI.DeathScreen.activeSelf);
            Assert.Equal(BE_Twiggy.TwiggyState.Sleep, l.Twiggy.CurrentState);
            // While the death screen holds timeScale at 0, UnityHost.Frame skips FixedUpdate.
            // Restart sets it back to 1 before loading the same level again.
            Assert.Equal(0f, Time.timeScale);
            Assert.True(l.DeathMenu.gameObject.activeInHierarchy);
            Click(l.DeathRestart);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("BE_T1_02", PassLoading());

            Assert.Empty(UnityHost.Exceptions);
            UnityHost.Reset(DataFolder);
            be = BootTests.Boot().BrokenEngineController;
            Norlera.Model.BrokenEngine save = SaveDataController.Instance.BrokenEngine();
            // The save holds one death with at least 100 energy lost. The level itself counts no
            // finished game and keeps a highscore of 0.
            Assert.Equal(1, save.Deaths);
            Assert.True(save.EnergyLost >= 100);
            Assert.Equal("0 0", be.World(1).Level(2).FinishedGames + " " + be.World(1).Level(2).Highscore);
        }

        [Fact]
        public void TheTutorialRunsItsMissionsInOrderAndItsLastOneUnlocksTheFirstLevel()
        {
            BrokenEngineController be = BootWithProfile().BrokenEngineController;
            Click(Find(OpenMenu(), "TopScreens/00_Tutorial/BtnSelect/00_Btn"));
            Assert.Equal("BE_Tutorial", PassLoading());
            Tutorial t = TutorialScene();
            UnityHost.Frame();
            // One frame after loading, the tilt step is running: Twiggy is in TutorialTilt and the
            // prompt asks for a right tilt first.
            Assert.Equal(BE_Twiggy.TwiggyState.TutorialTilt, t.Twiggy.CurrentState);
            Assert.Equal("Tilt right!", t.Tilt.GetComponentInChildren<UILabel>().text);

            // Touching the right trigger switches the prompt to the left. Touching the left
            // trigger then closes the tilt step and shows mission 0's info.
            t.Touch(t.Tilt.TiltTriggerRight);
            Assert.Equal("Tilt left!", t.Tilt.GetComponentInChildren<UILabel>().text);
            t.Touch(t.Tilt.TiltTriggerLeft);
            Assert.False(t.Tilt.gameObject.activeSelf);
            Assert.True(t.Missions[0].MissionInfo.activeSelf);

            // Start hides the info and lets Twiggy fly. After 190 frames mission 0 is complete and
            // Twiggy is asleep.
            Click(t.Start[0]);
            Assert.False(t.Missions[0].MissionInfo.activeSelf);
            Assert.Equal(BE_Twiggy.TwiggyState.Idle, t.Twiggy.CurrentState);
            UnityHost.Frames(190);
            Assert.True(t.Manager.MissionComplete.activeSelf);
            Assert.Equal(BE_Twiggy.TwiggyState.Sleep, t.Twiggy.CurrentState);

            Click(t.MissionNext);
            Assert.True(t.Missions[1].MissionInfo.activeSelf);
            Click(t.Start[1]);
            // Mission 1 completes on a single apple. At that point level 1 of world 1 is still
            // locked.
            t.Touch(t.Apples[0].CS.GetChild(0));
            UnityHost.Frames(20);
            Assert.True(t.Manager.MissionComplete.activeSelf);
            Assert.False(be.World(1).Level(1).Unlocked);

            // The unlock happens when MissionNext opens the third mission's info, before that
            // mission is played.
            Click(t.MissionNext);
            Assert.True(t.Missions[2].MissionInfo.activeSelf);
            Assert.True(be.World(1).Unlocked && be.World(1).Level(1).Unlocked);
            Click(t.Start[2]);
            UnityHost.Frames(60);
            Assert.True(t.Manager.MissionComplete.activeSelf);

            // The menu is loaded before the reset, and the reboot then still finds level 1
            // unlocked.
            GL_Loading.Instance.LoadScene(Scenes_Ench.BE_Menu);
            Assert.Empty(UnityHost.Exceptions);
            UnityHost.Reset(DataFolder);
            be = BootTests.Boot().BrokenEngineController;
            Assert.True(be.World(1).Level(1).Unlocked);
        }

        [Fact]
        public void UpgradesBoughtWithGearsInTheMenuChangePlay()
        {
            // The profile starts with 60 gears, which the upgrade screen shows as its total.
            GameDataController data = BootWithProfile(60);
            BE_MenuManager menu = OpenMenu();
            Click(Find(menu, "Buttons/BtnUpgrades"), 40);
            UIUpgrades upgrades = At<UIUpgrades>(menu, "DetailScreens/Upgrades/UIUpgrades");
            Assert.True(upgrades.gameObject.activeInHierarchy);
            Assert.Equal("60", At<UILabel>(upgrades, "LblTotal").text);

            // The three purchases together spend all 60 gears.
            Click(BuyButton(upgrades, (int)UpgradeId.FourCombo));
            Click(BuyButton(upgrades, (int)UpgradeId.BoostRefill));
            Click(BuyButton(upgrades, (int)UpgradeId.LessDamage));
            Assert.Equal("0", At<UILabel>(upgrades, "LblTotal").text);
            // Only the first upgrade row shows its check. The controller reports LessDamage and
            // FourCombo active and BoostRefill not.
            Assert.True(At<UISprite>(upgrades, "UIUpgrade0/SprtCheck").enabled);
            Assert.False(At<UISprite>(upgrades, "UIUpgrade1/SprtCheck").enabled);
            BrokenEngineController be = data.BrokenEngineController;
            Assert.Equal("True False True", string.Join(" ", be.IsUpgradeActive(UpgradeId.LessDamage),
                be.IsUpgradeActive(UpgradeId.BoostRefill), be.IsUpgradeActive(UpgradeId.FourCombo)));

            Assert.Empty(UnityHost.Exceptions);
            UnityHost.Reset(DataFolder);
            be = BootTests.Boot().BrokenEngineController;
            Level l = Play(be, 1, 1);
            // After the reboot, play reflects the bought upgrades: a combo limit of 4, a
            // BoostFillRate of 50, and a body hit costing 5 energy instead of 10.
            Assert.Equal(4, BE_PickupManager.Instance.MaxScoreCombo);
            Assert.Equal(50f, l.Twiggy.BoostFillRate);
            float energy = BE_SessionDataLevel.EnergyMeter;
            l.Hit(l.Branch, l.Body, 2f);
            Assert.Equal(energy - 5f, BE_SessionDataLevel.EnergyMeter, 3);
            UnityHost.Frames(70);
            foreach (BE_Pickup apple in l.Apples) { l.Touch(apple.CS.GetChild(0)); UnityHost.Frames(15); }
            // Four apples now score 10 + 20 + 30 + 40 = 100 and count as one four-apple combo.
            Assert.Equal(10 + 20 + 30 + 40, BE_SessionDataLevel.PickupScore);
            Assert.Equal(1u, BE_SessionDataLevel.NumCombo4);
        }

        [Fact]
        public void AchievementsUnlockInPlayShowAreSavedAndListedInTheMenu()
        {
            BrokenEngineController be = BootWithProfile().BrokenEngineController;
            // Levels 6 to 10 of world 1 start at 150. So landing level 1 unlocks BE_5Gold, while
            // BE_GoldStars stays locked.
            for (int i = 6; i <= 10; i++) be.World(1).Level(i).Highscore = 150;
            Level l = Play(be, 1, 1);
            BE_Bee[] bees = { l.Bee, Bee(3f, 6f), Bee(4f, 6f), Bee(5f, 6f) };
            // One frame lets Start run on the three bees made from Bee before any of them is
            // stung.
            UnityHost.Frame();
            AchievementListController achievements = DataController.Instance.GameData.GetAchievements();
            foreach (BE_Bee bee in bees) l.Sting(bee);
            // Four stings unlock BE_BeesKiller, and its row appears in GrpMove under its
            // localization key.
            Assert.True(achievements.Achievement(AchievementId.BE_BeesKiller).AchievementUnlocked());
            UISessionAchievements shown = UISessionAchievements.Instance;
            Assert.True(shown.GrpMove.gameObject.activeSelf);
            Assert.Equal("ACH_BE_BeesKiller", shown.GrpMove.GetComponentInChildren<UIAchievement>().transform.FindChild("LblTitle").GetComponent<UILocalize>().key);

            Land(l);
            Assert.True(achievements.Achievement(AchievementId.BE_5Gold).AchievementUnlocked());
            Assert.False(achievements.Achievement(AchievementId.BE_GoldStars).AchievementUnlocked());
            Assert.True(shown.GrpVictory.gameObject.activeSelf);

            Click(l.Menu);
            Assert.Equal("BE_Menu", PassLoading());
            Assert.Empty(UnityHost.Exceptions);
            UnityHost.Reset(DataFolder);
            BootTests.Boot();
            Norlera.Model.BrokenEngine save = SaveDataController.Instance.BrokenEngine();
            Assert.Equal("4 0", save.NumBeeHits + " " + save.NumBalloonPops);
            Assert.True(DataController.Instance.GameData.GetAchievements().Achievement(AchievementId.BE_BeesKiller).AchievementUnlocked());
            BE_MenuManager menu = OpenMenu();
            Click(Find(menu, "Buttons/BtnAchievements"), 40);
            UIAchievement[] rows = Find(menu, "DetailScreens/Achievements/AchievementList").GetComponentsInChildren<UIAchievement>();
            // The menu lists 11 achievements, and two rows are checked, matching the two unlocked
            // in this test.
            Assert.Equal(11, rows.Length);
            Assert.Equal(2, System.Array.FindAll(rows, r => r.transform.FindChild("SprtCheck").GetComponent<UISprite>().enabled).Length);
        }

        [Fact]
        public void TheDebugHelperUnlocksEveryWorldAndLevel()
        {
            BrokenEngineController be = BootWithProfile().BrokenEngineController;
            GL_Loading.Instance.LoadScene(Scenes_Ench.BE_Menu);
            PassLoading();
            // Adding the helper to the loaded menu unlocks every world and level in the
            // controller. The menu then hides the locks of world 3 and of its level 10.
            Add<BE_DEBUG_UnlockAllLevels>("DEBUG_UnlockAllLevels");
            BE_MenuManager menu = Menu();
            Assert.All(be.Worlds, w => { Assert.True(w.Unlocked); Assert.All(w.Levels, level => Assert.True(level.Unlocked)); });
            Assert.False(At<UISprite>(menu, "TopScreens/03_T3/Lock").enabled);
            Assert.False(At<UISprite>(menu, "DetailScreens/T3/Level10/Lock").enabled);
        }

        [Fact]
        public void TheScoreIsPickupsPlusWholeEnergyPlusOneAndTheStarFollowsTheLevelsThresholds()
        {
            BrokenEngineLevelController level = BootWithProfile().BrokenEngineController.World(1).Level(1);
            // StartLevel gets 200 as its second argument. The total of 158 computed below is not
            // reported as a new highscore.
            BE_SessionDataLevel.StartLevel(10f, 200);
            BE_SessionDataLevel.PickupScore = 100;
            // Energy 57.8 gives a LifeScore of 58, the whole 57 plus one, for a total of 100 + 58
            // = 158. Energy 0 gives a LifeScore of 1 and a total of 101.
            BE_SessionDataLevel.EnergyMeter = 57.8f;
            BE_SessionDataLevel.LevelFinished();
            Assert.Equal(58, BE_SessionDataLevel.LifeScore);
            Assert.Equal(158, BE_SessionDataLevel.TotalScore);
            Assert.False(BE_SessionDataLevel.IsNewHighscore);
            BE_SessionDataLevel.EnergyMeter = 0f;
            BE_SessionDataLevel.LevelFinished();
            Assert.Equal(101, BE_SessionDataLevel.TotalScore);

            // For level 1: 49 earns no star, 50 chocolate, 149 silver, and 150 or more gold.
            Assert.Equal(new[] { StarType.None, StarType.Chocolate, StarType.Silver, StarType.Gold, StarType.Gold },
                new[] { 49, 50, 149, 150, 400 }.Select(level.Star).ToArray());
        }

        [Fact]
        public void AScoreBelowChocolateKeepsTheNextLevelLockedAndTheLastLevelOfAWorldOpensTheNextWorld()
        {
            BrokenEngineController be = BootWithProfile().BrokenEngineController;
            Level l = Play(be, 1, 3);
            // Five body hits of 3, each followed by 70 frames, drain enough energy that the landed
            // total stays under 50, the chocolate score.
            for (int i = 0; i < 5; i++) { l.Hit(l.Branch, l.Body, 3f); UnityHost.Frames(70); }
            Land(l);
            Assert.True(BE_SessionDataLevel.TotalScore < 50);
            // A score below chocolate is still stored as the highscore, but it leaves level 4
            // locked and hides Next.
            Assert.Equal(BE_SessionDataLevel.TotalScore, be.World(1).Level(3).Highscore);
            Assert.False(be.World(1).Level(4).Unlocked);
            Assert.False(l.Next.gameObject.activeSelf);
            Click(l.Menu);
            Assert.Equal("BE_Menu", PassLoading());

            // The last level of world 1 reaching its chocolate score opens world 2 and its first level.
            SessionAchievements();
            // This level is finished through the controllers alone, without loading its scene. The
            // selection is set to world 1, level 10 and the session totals are written directly.
            be.SetCurrentSelection(1, 10);
            be.StartLevel();
            BE_SessionDataLevel.StartLevel(10f, 0);
            BE_SessionDataLevel.PickupScore = 49;
            BE_SessionDataLevel.EnergyMeter = 0f;
            BE_SessionDataLevel.LevelFinished();
            // 49 pickups plus a LifeScore of 1 for zero energy make exactly 50.
            Assert.Equal(50, BE_SessionDataLevel.TotalScore);
            be.FinishedLevel();
            Assert.True(be.World(2).Unlocked && be.World(2).Level(1).Unlocked);
            // CanGoToNextLevel is true because world 2's first level is now open.
            Assert.True(be.CanGoToNextLevel());
        }
    }
}
