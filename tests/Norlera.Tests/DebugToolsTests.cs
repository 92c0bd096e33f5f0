/*
 * Tests the debug and demo components by driving UnityHost directly. Press gives a key one frame
 * down and one up, and ClickGUI names the IMGUI button pressed in the next frame's OnGUI. ClickAt
 * and Type give screen clicks and keyboard text to the debug menus. Each test then reads the
 * result back from the profile controllers, a freshly built GameDataController,
 * Application.loadedLevelName or Time's settings.
 */
using System.IO;
using System.Linq;
using Norlera.Controller;
using UnityEngine;
using Xunit;
using static Norlera.Tests.DebugScenes;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>The cheat panel, the debug menus, the password-gated demo menus and the device helpers.</summary>
    public class DebugToolsTests : SceneTest
    {
        /// <summary>The host's key press and release, a frame each.</summary>
        static void Press(KeyCode key)
        {
            // The key is down for one whole frame and up for the next, so code watching for the
            // press and code watching for the release each get a frame.
            UnityHost.SetKey(key, true);
            UnityHost.Frame();
            UnityHost.SetKey(key, false);
            UnityHost.Frame();
        }

        static void ClickGUI(string button)
        {
            // UnityHost.Frame clears the clicked name after OnGUI, so the click lasts exactly this
            // one frame.
            UnityHost.ClickGUI(button);
            UnityHost.Frame();
        }

        [Fact]
        public void TheCheatPanelRewritesTheSaveAsItsKeysAndButtonsSayAndBuyAllBuysNothingUnpaid()
        {
            GameDataController data = BootWithProfile(gears: 7);
            // With a GST_StoreKit present, Buy All below buys nothing and grants no free gears.
            GST_StoreKit billing = new GameObject("GST_StoreKit").AddComponent<GST_StoreKit>();
            Cheats();
            AccountGlobalController acc = data.AccountGlobalController;

            Press(KeyCode.K);
            Assert.Equal(("Cheater", 9, 999), (acc.AccountName, (int)acc.TutorialStep, acc.Gears()));
            Assert.Equal(5, acc.PuzzleController.GetPiecesAvailable().Count);
            Assert.All(acc.AchievementListController.Achievements, a => Assert.True(a.AchievementUnlocked()));
            Assert.All(acc.RoomListController.Rooms, r => Assert.True(SaveDataController.Instance.RoomDiscovered(r.Id)));
            Assert.True(data.ChefController.Level(6, 4).Highscore >= 500);

            // Keypad4 puts the profile back at tutorial step 4 in the living room with the kitchen
            // undiscovered. U then discovers the kitchen and gives world 3, level 10 a score.
            Press(KeyCode.Keypad4);
            Assert.Equal(("Tutorial", 4, RoomId.Living), (acc.AccountName, (int)acc.TutorialStep, acc.RoomListController.CurrentRoom.Id));
            Assert.False(SaveDataController.Instance.RoomDiscovered(RoomId.Kitchen));
            Press(KeyCode.U);
            Assert.True(SaveDataController.Instance.RoomDiscovered(RoomId.Kitchen));
            Assert.True(data.BrokenEngineController.World(3).Level(10).Highscore > 0);

            ClickGUI("FastStart (F)");                       // the panel is closed: only CHEAT is there
            Assert.Equal("Tutorial", acc.AccountName);
            ClickGUI("CHEAT");
            // FastStart fills Edison's world 0 up to level 4 (800) but leaves world 1 untouched.
            ClickGUI("FastStart (F)");
            Assert.Equal(("Player", 9), (acc.AccountName, (int)acc.TutorialStep));
            Assert.Equal(800, data.EdisonController.Level(0, 4).Highscore);
            Assert.Equal(0, data.EdisonController.Level(1, 0).Highscore);

            ClickGUI("Buy All");
            UnityHost.Frames(2);
            Assert.False(STORE_BuyManager.Instance.BoughtPack);
            Assert.Equal(0, STORE_BuyManager.Instance.NumFreeGears);
            Object.Destroy(billing.gameObject);                  // outside the store: no billing to ask
            // Destroy takes effect only when UnityHost.Frame runs Object.ProcessDestroys at the
            // end of a frame. So one frame passes before Buy All is clicked again.
            UnityHost.Frame();
            ClickGUI("Buy All");
            Assert.False(STORE_BuyManager.Instance.BoughtPack);

            ClickGUI("Delete Data");
            // A new GameDataController finds slot 0 free, so Delete Data reached the saved data
            // and not only the live controller.
            Assert.False(new GameDataController().AccountGlobalController.IsTaken(0));
        }

        [Fact]
        public void TheDebugMenuAddsSwitchesAndClearsProfilesAndLoadsScenes()
        {
            GameDataController data = BootWithProfile();
            DebugMenu();
            ClickAt(950, 25);                                  // Accounts
            ClickAt(120, 90);                                  // slot 1: Add
            Type("bob");
            ClickAt(120, 80);                                  // Ok
            // Adding bob in slot 1 also makes slot 1 the active account.
            Assert.Equal(("bob", 1), (data.AccountGlobalController.GetAccountName(1), data.ActiveAccount));
            ClickAt(950, 25);
            ClickAt(120, 40);                                  // slot 0: Ann
            Assert.Equal(0, data.ActiveAccount);
            ClickAt(950, 25);
            ClickAt(240, 90);                                  // slot 1: X
            Assert.False(new GameDataController().AccountGlobalController.IsTaken(1));
            ClickAt(120, 40);
            ClickAt(120, 424);                                 // Quickstart: Broken Engine
            Assert.Equal("BE_Menu", Application.loadedLevelName);

            DebugMenu("hall");
            Assert.Equal("hall", Application.loadedLevelName);
        }

        [Fact]
        public void TheInstructionsPageOnAndStartTheDemo()
        {
            _InstructionsMenu menu = Instructions();
            // Only the first of the five pages is shown at first. Three clicks reach the fourth
            // page, where the button label becomes Start Demo. The next click hides the HideOnLoad
            // objects, and the menu scene is loaded within 10 frames.
            Assert.Equal(new[] { true, false, false, false, false }, menu.Pages.Select(p => p.activeSelf));
            Assert.Equal("Next", menu.BtnLabel.Shadow.text);
            for (int i = 0; i < 3; i++) Click(menu.BtnStartGame);
            Assert.True(menu.Pages[3].activeSelf);
            Assert.Equal("Start Demo", menu.BtnLabel.text);
            Click(menu.BtnStartGame);
            Assert.False(menu.HideOnLoad[0].activeSelf);
            UnityHost.Frames(10);
            Assert.Equal("BE_Menu", Application.loadedLevelName);
        }

        [Fact]
        public void AWrongPasswordShowsNoLevelsAndOnceLetInTheButtonsLoadOrReset()
        {
            BootWithProfile();
            GardenGUI gui = GardenMenu("BE_Menu", "ST_Menu");
            gui.InputPassword.SendMessage("OnSelect", true);
            // The carriage return submits the typed password. A wrong one leaves the password
            // group up and hides every game button and the reset button.
            Type("letmein\r");
            Assert.False(GardenGUI.passwordOk);
            Assert.True(gui.GrpPwd.gameObject.activeSelf);
            Assert.All(gui.GameButtons, b => Assert.False(b.activeSelf));
            Assert.False(gui.ResetButton.activeSelf);

            DemoMenu();
            Type("letmein");
            ClickAt(512, 175);                                 // where Start would be
            // No level has been loaded since UnityHost.Reset, which leaves the level name empty,
            // so the click where Start would be had no effect.
            Assert.Equal("", Application.loadedLevelName);

            try
            {
                // passwordOk is static and outlives a scene switch. The finally block puts it back
                // to false so later tests start locked even if an assert fails.
                GardenGUI.passwordOk = true;                   // as a return to the scene finds it
                Application.LoadLevel("test_garden");
                gui = GardenMenu("BE_Menu", "ST_Menu");
                Assert.False(gui.GrpPwd.gameObject.activeSelf);
                Assert.True(gui.ResetButton.activeSelf && gui.GameButtons.All(b => b.activeSelf));
                Click(gui.ResetButton.GetComponentInChildren<UIButtonEvent>());
                Assert.False(new GameDataController().AccountGlobalController.IsTaken(0));
                Click(gui.GameButtons[1].GetComponentInChildren<UIButtonEvent>(), 0);
                // Right after the click, the loading object is on and the first HideOnLoad object
                // is off. The switch to ST_Menu follows within two frames.
                Assert.True(gui.Loading.activeSelf && !gui.HideOnLoad[0].activeSelf);
                UnityHost.Frames(2);
                Assert.Equal("ST_Menu", Application.loadedLevelName);
            }
            finally { GardenGUI.passwordOk = false; }
        }

        /// <summary>
        /// Records OnApplicationQuit so the test can see that EscToQuit asked the application to
        /// quit.
        /// </summary>
        class QuitProbe : MonoBehaviour
        {
            public bool Quit;
            void OnApplicationQuit() { Quit = true; }
        }

        [Fact]
        public void DeviceHelpersShowTheFrameRateApplyTheirSettingsAndDoWhatTheirKeysSay()
        {
            GameObject hud = new GameObject("HudFps");
            // UnityHost runs no script on an inactive object, so the label is assigned before
            // FpsRendererNgui first runs.
            hud.SetActive(false);
            FpsRendererNgui fps = hud.AddComponent<FpsRendererNgui>();
            fps.LabelFps = Child<UILabel>("LblFps", hud);
            hud.SetActive(true);
            // The label shows 60.0 in green at 1/60 s per frame and 20.0 in yellow at 1/20 s, each
            // checked after 40 frames at that rate.
            UnityHost.Frames(40, 1f / 60f);
            Assert.Equal(("60.0", Color.green), (fps.LabelFps.text, fps.LabelFps.color));
            UnityHost.Frames(40, 1f / 20f);
            Assert.Equal(("20.0", Color.yellow), (fps.LabelFps.text, fps.LabelFps.color));

            // These starting values differ from what QualitySettingsManager sets, so the assert
            // shows it changed both: vSync 1 and no antialiasing.
            QualitySettings.antiAliasing = 4;
            QualitySettings.vSyncCount = 0;
            Add<QualitySettingsManager>("QualitySettingsManager");
            Assert.Equal((1, 0), (QualitySettings.vSyncCount, QualitySettings.antiAliasing));
            GameObject times = new GameObject("TimeManager");
            // The object is inactive while the device data are filled in. The second entry matches
            // this machine's device model in lowercase, so its values apply.
            times.SetActive(false);
            TimeManager tm = times.AddComponent<TimeManager>();
            tm.DefaultData = new TimeSettingsData();
            tm.DeviceExceptionData = new[] { new TimeSettingsDeviceExceptionData { DeviceId = "Other", Data = new TimeSettingsData() },
                new TimeSettingsDeviceExceptionData { DeviceId = SystemInfo.deviceModel.ToLower(),
                    Data = new TimeSettingsData { DefaultTimeScale = 0.5f, FixedTimestep = 0.04f, MaximumAllowedTimestep = 0.1f } } };
            times.SetActive(true);
            Assert.Equal((0.5f, 0.04f, 0.1f), (Time.timeScale, Time.fixedDeltaTime, Time.maximumDeltaTime));
            tm.DeviceExceptionData[1].DeviceId = "Another";
            // The clone carries the changed DeviceId, so no entry matches. The default
            // TimeSettingsData restores timeScale 1, a fixed step of 0.02 and a maximum step of
            // 1/3.
            Object.Instantiate(times);                         // another device: the defaults
            Assert.Equal((1f, 0.02f, 1f / 3f), (Time.timeScale, Time.fixedDeltaTime, Time.maximumDeltaTime));

            GameObject[] toggled = { new GameObject("A"), new GameObject("B"), new GameObject("C") };
            DebugToggle toggle = Add<DebugToggle>("DebugToggle");
            toggle.Interval = 1f;
            toggle.ToggledObjects = toggled;
            System.Func<string> hidden = () => string.Concat(toggled.Where(t => !t.activeSelf).Select(t => t.name));
            string seen = "";
            // Each pass is 5 frames of 0.25 s, which is 1.25 s of game time at the restored
            // timeScale of 1 and under the 1/3 s cap. With an Interval of 1, each pass moves one
            // step: A hidden, then B, then C, then none, then A again.
            for (int i = 0; i < 5; i++) { UnityHost.Frames(5, 0.25f); seen += hidden() + "|"; }
            Assert.Equal("A|B|C||A|", seen);

            new GameObject("Main Camera").AddComponent<Camera>();
            GameObject ui = new GameObject("UI Camera");
            ui.AddComponent<Camera>();
            ui.AddComponent<UICamera>();
            Add<HiResScreenShots>("HiResScreenShots");
            string dir = Path.Combine(Application.dataPath, "screenshots");
            string[] before = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];   // a missing folder is made
            Press((KeyCode)'k');
            // Only files new since the press are counted and then deleted, and the folder too if
            // the press made it.
            string[] shots = Directory.GetFiles(dir).Except(before).OrderBy(f => f).ToArray();
            foreach (string f in shots) File.Delete(f);
            if (before.Length == 0) Directory.Delete(dir);
            // Two shots are taken, one ending in Bare and one in Compo, both named for the iPad
            // Retina landscape size. timeScale is 1 again afterwards.
            Assert.Equal(new[] { "Bare", "Compo" }, shots.Select(f => Path.GetFileNameWithoutExtension(f).Split('_').Last()));
            Assert.All(shots, f => Assert.Contains("_iPadRetina_Landscape_", f));
            Assert.Equal(1f, Time.timeScale);

            GameObject info = new GameObject("Info");
            Add<HideInfo>("HideInfo").Info = info.transform;
            Add<HideMouse>("HideMouse");
            QuitProbe probe = Add<QuitProbe>("QuitProbe");
            Add<EscToQuit>("EscToQuit");
            // One frame runs Start on the new helpers, after which HideMouse has hidden the
            // cursor.
            UnityHost.Frame();
            Assert.False(Screen.showCursor);
            // Space hides the object given to HideInfo. Escape makes EscToQuit quit, which reaches
            // the probe's OnApplicationQuit.
            Press(KeyCode.Space);
            Assert.False(info.activeSelf);
            Press(KeyCode.Escape);
            Assert.True(probe.Quit);
        }
    }
}
