/*
 * Tests for the store and the expansion-file boot, run against scenes built from bare GameObjects.
 * Most store tests boot the game data, start a level past the free ones so GL_Loading sends them
 * to "store", then build the store's objects with StoreScene. Clicks are simulated by sending
 * OnClick and then running frames. A purchase is made to succeed by calling
 * GST_StoreKit.TestReportPurchase before the buy click. STORE_UIManager's static RequestedScreen
 * and ReturnScene carry the gate's choice of screen and way back into the store. The
 * expansion-file tests point GooglePlayDownloader's path setting, an environment variable, at a
 * file and watch DownloadObb's label and the loaded scene.
 */
using System;
using System.IO;
using Norlera.Controller;
using UnityEngine;
using Xunit;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>The purchase gate, the store screen and the expansion-file boot.</summary>
    public class StoreTests : SceneTest
    {
        // The store's product ids (STORE_UIManager's PID_ constants), as the billing service reports them.
        const string PID_BE = "twiggy", PID_Pack = "full_game_pack";

        /// <summary>
        /// The UILabel is added before the UILocalize on the same object, so the localize component
        /// has a label to write into; tests read the text back through GetComponent&lt;UILabel&gt;.
        /// </summary>
        static UILocalize LocalizedLabel(GameObject parent, string name)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<UILabel>();
            return go.AddComponent<UILocalize>();
        }

        // What UICamera does on a click; then the frames for the billing answer and the store's two ticks.
        static void Click(Component button)
        {
            button.SendMessage("OnClick");
            UnityHost.Frames(4);
        }

        /// <summary>
        /// The store scene: the billing service, the six screens, the five buy buttons on the main screen, a
        /// 'to store' button on each game's screen, back, re-download, the info label.
        /// </summary>
        internal static STORE_UIManager StoreScene()
        {
            // The root stays inactive until every field is set, so no component's Awake runs on a
            // half-built scene. SetActive(true) and one Frame then start the whole store at once.
            GameObject root = new GameObject("UIStore");
            root.SetActive(false);
            STORE_UIManager store = root.AddComponent<STORE_UIManager>();
            store.SK = Node("GST_StoreKit", root).AddComponent<GST_StoreKit>();
            store.MainScreen = Node("Main", root);
            store.ScreenED = Node("ED", root);
            store.ScreenST = Node("ST", root);
            store.ScreenCH = Node("CH", root);
            store.ScreenBE = Node("BE", root);
            store.ScreenWorking = Node("Working", root);
            // The order ED, ST, CH, BE fixes the indexes the tests use: [3] is Broken Engine's
            // button and [1] is Stomp's.
            store.ToStoreButtons = new[] { Button("BtnToStore", store.ScreenED), Button("BtnToStore", store.ScreenST),
                Button("BtnToStore", store.ScreenCH), Button("BtnToStore", store.ScreenBE) };
            store.BackBtn = Button("BtnBack", root);
            store.ReDownloadBtn = Button("BtnReDownload", store.ScreenWorking);
            store.LclStoreInfo = LocalizedLabel(store.ScreenWorking, "LblInfo");
            // The manager's price-label fields are passed as out arguments, so each label that
            // BuyButton creates is stored in the manager directly.
            store.BuyAllBtn = BuyButton(store.MainScreen, STORE_UIBuyButton.BuyItem.Pack, out store.LblPricePack);
            store.BuyEDBtn = BuyButton(store.MainScreen, STORE_UIBuyButton.BuyItem.ED, out store.LblPriceED);
            store.BuySTBtn = BuyButton(store.MainScreen, STORE_UIBuyButton.BuyItem.ST, out store.LblPriceST);
            store.BuyCHBtn = BuyButton(store.MainScreen, STORE_UIBuyButton.BuyItem.CH, out store.LblPriceCH);
            store.BuyBEBtn = BuyButton(store.MainScreen, STORE_UIBuyButton.BuyItem.BE, out store.LblPriceBE);
            root.SetActive(true);
            UnityHost.Frame();
            return store;
        }

        /// <summary>
        /// Builds, for example, "BuyPack" with a "Btn" child, the price label nested under
        /// "LblParent", and a "SprtPurchased" sprite. Item is set right after AddComponent. The
        /// object sits under the still-inactive root, so the button has not awoken yet when Item is
        /// set.
        /// </summary>
        static STORE_UIBuyButton BuyButton(GameObject parent, STORE_UIBuyButton.BuyItem item, out UILabel price)
        {
            GameObject go = Node("Buy" + item, parent);
            Button("Btn", go);
            price = Node("LblPrice", Node("LblParent", go)).AddComponent<UILabel>();
            Node("SprtPurchased", go).AddComponent<UISprite>();
            STORE_UIBuyButton button = go.AddComponent<STORE_UIBuyButton>();
            button.Item = item;
            return button;
        }

        /// <summary>
        /// True only when the given screen is the one active screen among the six. For example,
        /// with screen = ScreenBE, an active ScreenWorking makes this false. activeSelf reads each
        /// screen's own flag, not its parents'.
        /// </summary>
        static bool Shows(STORE_UIManager store, GameObject screen)
        {
            foreach (GameObject s in new[] { store.MainScreen, store.ScreenED, store.ScreenST, store.ScreenCH, store.ScreenBE, store.ScreenWorking })
                if (s.activeSelf != (s == screen)) return false;
            return true;
        }

        /// <summary>Broken Engine's first paid level, through the gate into the store, on to its main screen.</summary>
        static STORE_UIManager OpenStore()
        {
            // Level (1, 6) is past Broken Engine's free levels, as the next test shows, so loading
            // leads to "store" instead of the level.
            DataController.Instance.GameData.BrokenEngineController.StartLevel(1, 6);
            Assert.Equal("store", PassLoading());
            STORE_UIManager store = StoreScene();
            // Pressing Broken Engine's to-store button, then the four frames in Click, brings the
            // store to its main screen.
            Click(store.ToStoreButtons[3]);
            return store;
        }

        [Fact]
        public void PastItsFreeLevelsAGameGoesToTheStore()
        {
            BrokenEngineController be = BootTests.Boot().BrokenEngineController;

            // Level 5 still loads its own scene, and level 6 is redirected. The redirect records
            // the store screen to open and the scene to return to.
            be.StartLevel(1, 5);
            Assert.Equal("BE_T1_05", PassLoading());

            be.StartLevel(1, 6);
            Assert.Equal("store", PassLoading());
            Assert.Equal(STORE_Screen.BE, STORE_UIManager.RequestedScreen);
            Assert.Equal(Scenes_Ench.BE_Menu, STORE_UIManager.ReturnScene);
        }

        [Fact]
        public void TheStoreShowsItsMainScreenWhenTheProductListArrivesAndBackReturns()
        {
            BootTests.Boot().CreateAccount(0, "Ann");
            DataController.Instance.GameData.BrokenEngineController.StartLevel(1, 6);
            PassLoading();
            STORE_UIManager store = StoreScene();
            // Before any click, the store shows the screen the gate requested.
            Assert.True(Shows(store, store.ScreenBE));

            // OnClick is sent with no frames after it, so the waiting screen and its message can
            // be checked before the billing answer arrives.
            store.ToStoreButtons[3].SendMessage("OnClick");
            Assert.True(Shows(store, store.ScreenWorking));
            Assert.Equal("Connecting to the store...", store.LclStoreInfo.GetComponent<UILabel>().text);

            UnityHost.Frames(4);
            Assert.True(Shows(store, store.MainScreen));
            Assert.True(store.BuyBEBtn.Btn.enabled);

            Click(store.BackBtn);
            Assert.Equal("BE_Menu", PassLoading());
        }

        [Fact]
        public void ABuyThroughTheServiceIsCancelledAndNothingIsBought()
        {
            BootTests.Boot().CreateAccount(0, "Ann");
            STORE_UIManager store = OpenStore();

            // No purchase has been reported, so the buy ends without a product. The flag stays
            // false, profile 0 keeps 0 gears, and the button stays usable.
            Click(store.BuyBEBtn.Btn);

            Assert.True(Shows(store, store.MainScreen));
            Assert.False(STORE_BuyManager.Instance.BoughtBE);
            Assert.Equal(0, DataController.Instance.GameData.AccountGlobalController.Gears(0));
            Assert.True(store.BuyBEBtn.Btn.enabled);
        }

        [Fact]
        public void AReportedPurchaseIsKeptAndGivesEveryProfileItsGearsOnce()
        {
            GameDataController data = BootTests.Boot();
            data.CreateAccount(0, "Ann");
            data.CreateAccount(3, "Bob");
            STORE_UIManager store = OpenStore();

            // The purchase is reported to the billing service before the click. The buy then ends
            // with BoughtBE set, the buy button disabled, and GEARS_SINGLE given to profile 0 and
            // to profile 3.
            GST_StoreKit.TestReportPurchase(PID_BE);
            Click(store.BuyBEBtn.Btn);
            Assert.True(STORE_BuyManager.Instance.BoughtBE);
            Assert.True(Shows(store, store.MainScreen));
            Assert.False(store.BuyBEBtn.Btn.enabled);
            Assert.Equal(STORE_BuyManager.GEARS_SINGLE, data.AccountGlobalController.Gears(0));
            Assert.Equal(STORE_BuyManager.GEARS_SINGLE, data.AccountGlobalController.Gears(3));
            Click(store.BackBtn);
            Assert.Equal("BE_Menu", PassLoading());

            // A restart: the flag and the gears are read back; the store reporting the purchase again gives nothing.
            UnityHost.Reset(DataFolder);
            // The second boot reads the saved state, so BoughtBE is already true before the store
            // is opened again.
            data = BootTests.Boot();
            Assert.True(STORE_BuyManager.Instance.BoughtBE);
            // Stomp's selection (0, 3) is gated, as EachGameGates... shows, so loading ST_W1_04
            // leads to the store with Stomp's screen requested.
            data.StompController.SetCurrentSelection(0, 3);
            GL_Loading.Instance.LoadScene(Scenes_Ench.ST_W1_04);
            Assert.Equal("store", PassLoading());
            store = StoreScene();
            // The same product is reported again. Both profiles still hold exactly GEARS_SINGLE,
            // so the gears are given once per purchase.
            GST_StoreKit.TestReportPurchase(PID_BE);
            Click(store.ToStoreButtons[1]);
            Assert.True(Shows(store, store.MainScreen));
            Assert.Equal(STORE_BuyManager.GEARS_SINGLE, data.AccountGlobalController.Gears(0));
            Assert.Equal(STORE_BuyManager.GEARS_SINGLE, data.AccountGlobalController.Gears(3));

            // A bought game's paid levels go where asked.
            data.BrokenEngineController.StartLevel(1, 6);
            Assert.Equal("BE_T1_06", PassLoading());
        }

        [Fact]
        public void BackIsIgnoredWhileTheStoreWaitsSoAPurchaseIsNotLost()
        {
            BootTests.Boot().CreateAccount(0, "Ann");
            STORE_UIManager store = OpenStore();

            // Buy and Back are sent with no frames between them. The scene is still "store" right
            // after, and the purchase is completed in the frames that follow.
            GST_StoreKit.TestReportPurchase(PID_BE);
            store.BuyBEBtn.Btn.SendMessage("OnClick");
            store.BackBtn.SendMessage("OnClick");
            Assert.Equal("store", Application.loadedLevelName);

            UnityHost.Frames(4);
            Assert.True(STORE_BuyManager.Instance.BoughtBE);
        }

        // A game's menu holds a store button (shown while the game is for sale) and a link (shown once bought).
        static UIStoreBtn MenuStoreButtons(STORE_Screen screen, out UIStoreLink link)
        {
            // Built inactive and activated only after ScreenToLoad is set on both components.
            // Child 0 of each, "Btn" and "Lbl", is what the component shows or hides.
            GameObject root = new GameObject("UIMenu");
            root.SetActive(false);
            GameObject btn = Node("StoreBtn", root);
            Button("Btn", btn);
            UIStoreBtn storeBtn = btn.AddComponent<UIStoreBtn>();
            storeBtn.ScreenToLoad = screen;
            GameObject lnk = Node("StoreLink", root);
            Node("Lbl", lnk).AddComponent<UILabel>();
            link = lnk.AddComponent<UIStoreLink>();
            link.ScreenToLoad = screen;
            root.SetActive(true);
            return storeBtn;
        }

        [Fact]
        public void ABoughtGameHidesItsStoreButton()
        {
            BootTests.Boot().CreateAccount(0, "Ann");
            GL_Loading.Instance.LoadScene(Scenes_Ench.BE_Menu);
            PassLoading();
            UIStoreLink link;
            UIStoreBtn storeBtn = MenuStoreButtons(STORE_Screen.BE, out link);
            // Before the purchase, the store button's "Btn" child is active and the link's "Lbl"
            // child is not. After the purchase both flip.
            Assert.True(storeBtn.transform.GetChild(0).gameObject.activeSelf);
            Assert.False(link.transform.GetChild(0).gameObject.activeSelf);

            Click(storeBtn.GetComponentInChildren<UIButtonEvent>());
            Assert.Equal("store", PassLoading());
            Assert.Equal(STORE_Screen.BE, STORE_UIManager.RequestedScreen);
            Assert.Equal(Scenes_Ench.BE_Menu, STORE_UIManager.ReturnScene);

            STORE_UIManager store = StoreScene();
            Click(store.ToStoreButtons[3]);
            GST_StoreKit.TestReportPurchase(PID_BE);
            Click(store.BuyBEBtn.Btn);
            Click(store.BackBtn);
            Assert.Equal("BE_Menu", PassLoading());
            // The menu objects are built again after returning, so the components read the bought
            // state fresh.
            storeBtn = MenuStoreButtons(STORE_Screen.BE, out link);
            Assert.False(storeBtn.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(link.transform.GetChild(0).gameObject.activeSelf);
        }

        // Selects a level and loads its scene as the game's level buttons do; gives the scene GL_Loading asked for.
        static Scenes_Ench Play(Action select, string scene)
        {
            // The selection is set before LoadScene because the gate decides from the current
            // selection. RequestedScene is read at once, with no frames run.
            select();
            GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(scene));
            return GL_Loading.Instance.RequestedScene;
        }

        [Fact]
        public void EachGameGatesFromItsFirstPaidLevelAndNamesItsScreen()
        {
            GameDataController data = BootTests.Boot();
            data.CreateAccount(0, "Ann");
            // Chef's scene name comes from Day + 1, so Level(0, 3) gives "CH_D1". Edison and Stomp
            // use the level's own LevelName.
            Func<ChefLevelController, Scenes_Ench> ch = l => Play(() => data.ChefController.SetCurrentSelection(l.Day, l.Number), "CH_D" + (l.Day + 1));
            Func<EdisonLevelController, Scenes_Ench> ed = l => Play(() => data.EdisonController.SetCurrentSelection(l.World, l.Number), l.LevelName);
            Func<StompLevelController, Scenes_Ench> st = l => Play(() => data.StompController.SetCurrentSelection(l.World, l.Number), l.LevelName);

            // Each pair is the last free level, which loads, then the first gated one, which
            // returns Scenes_Ench.store. The tuple assert checks both store statics that the gated
            // load set.
            Assert.Equal(Scenes_Ench.CH_D1, ch(data.ChefController.Level(0, 3)));
            Assert.Equal(Scenes_Ench.store, ch(data.ChefController.Level(0, 4)));
            Assert.Equal((STORE_Screen.CH, Scenes_Ench.Chef_LevelSelection), (STORE_UIManager.RequestedScreen, STORE_UIManager.ReturnScene));

            Assert.Equal(Scenes_Ench.ED_W1_03, ed(data.EdisonController.Level(0, 2)));
            Assert.Equal(Scenes_Ench.store, ed(data.EdisonController.Level(0, 3)));
            Assert.Equal((STORE_Screen.ED, Scenes_Ench.ED_LevelSelection), (STORE_UIManager.RequestedScreen, STORE_UIManager.ReturnScene));

            Assert.Equal(Scenes_Ench.ST_W1_03, st(data.StompController.Level(0, 2)));
            Assert.Equal(Scenes_Ench.store, st(data.StompController.Level(0, 3)));
            Assert.Equal((STORE_Screen.ST, Scenes_Ench.ST_Menu), (STORE_UIManager.RequestedScreen, STORE_UIManager.ReturnScene));
        }

        [Fact]
        public void BuyingThePackOpensEveryGameAndTheStoreSaysAllIsBought()
        {
            GameDataController data = BootTests.Boot();
            data.CreateAccount(0, "Ann");
            STORE_UIManager store = OpenStore();
            GST_StoreKit.TestReportPurchase(PID_Pack);
            Click(store.BuyAllBtn.Btn);

            // After the pack is bought, the store stays on the waiting screen with the all-owned
            // message. Back is enabled so the player can leave, and profile 0 holds GEARS_PACK.
            Assert.True(Shows(store, store.ScreenWorking));
            Assert.Equal("You own all the games. Thank you!", store.LclStoreInfo.GetComponent<UILabel>().text);
            Assert.True(store.BackBtn.enabled);
            Assert.Equal(STORE_BuyManager.GEARS_PACK, data.AccountGlobalController.Gears(0));

            // A late Chef day now loads directly instead of being sent to the store.
            data.ChefController.SetCurrentSelection(6, 4);
            GL_Loading.Instance.LoadScene(Scenes_Ench.CH_D7);
            Assert.Equal(Scenes_Ench.CH_D7, GL_Loading.Instance.RequestedScene);
        }

        // The expansion-file boot: DownloadObb with its message label, NORLERA_OBB_PATH naming the file.
        static DownloadObb ObbScene(string obbPath)
        {
            // The environment variable is set before DownloadObb is created, so the component sees
            // the path when it starts.
            Environment.SetEnvironmentVariable(GooglePlayDownloader.ObbPathSetting, obbPath);
            GameObject root = new GameObject("DownloadObb");
            root.SetActive(false);
            DownloadObb obb = root.AddComponent<DownloadObb>();
            obb.LblMessage = Node("LblMessage", root).AddComponent<UILabel>();
            root.SetActive(true);
            return obb;
        }

        [Fact]
        public void DownloadObbFindsTheExpansionFileAndLoadsGardenMenu()
        {
            // Only the file's existence matters to the test; its text is filler.
            string file = Path.Combine(DataFolder, "main.1.obb");
            File.WriteAllText(file, "obb");
            try
            {
                DownloadObb obb = ObbScene(file);
                UnityHost.Frame();
                Assert.Equal("Loading", obb.LblMessage.text);
                Assert.Equal("garden_menu", Application.loadedLevelName);
            }
            finally { Environment.SetEnvironmentVariable(GooglePlayDownloader.ObbPathSetting, null); }
        }

        [Fact]
        public void DownloadObbWithoutAnExpansionFileSaysSo()
        {
            // A null path clears the setting. After ten frames the label asks for a restart and no
            // scene has been loaded.
            DownloadObb obb = ObbScene(null);
            UnityHost.Frames(10);
            Assert.Equal("please restart the game", obb.LblMessage.text);
            Assert.Equal("", Application.loadedLevelName);
        }

        [Fact]
        public void DownloadObbWaitsForTheFileThenReadsItFromItsFileAddress()
        {
            // The file sits in a folder that does not exist yet, so the first 60 frames only show
            // "Downloading".
            string file = Path.Combine(DataFolder, "obb", "main.1.obb");
            try
            {
                DownloadObb obb = ObbScene(file);
                UnityHost.Frames(60);
                Assert.Equal("Downloading", obb.LblMessage.text);
                Assert.Equal("", Application.loadedLevelName);

                // Creating the folder and file while DownloadObb waits lets it pick the file up
                // within the next 60 frames and load garden_menu.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "obb");
                UnityHost.Frames(60);
                Assert.Equal("garden_menu", Application.loadedLevelName);
            }
            finally { Environment.SetEnvironmentVariable(GooglePlayDownloader.ObbPathSetting, null); }
        }
    }
}
