/*
 * Tests for the garden_menu scene, the loading screen and the profile, sound and language
 * settings. OpenMenu boots, loads the scene and builds the menu's objects in code. Click and Type
 * then stand in for UICamera input, and each step runs frames through UnityHost. Assertions check
 * which screens are active, the label texts and the stored data. Several tests call
 * UnityHost.Reset and open the menu again, to check that settings read back on a new start come
 * from storage and not from memory.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Norlera.Tests
{
    /// <summary>The garden_menu's profiles and settings screens, and the loading screen.</summary>
    public class GardenMenuTests : SceneTest
    {
        /// <summary>
        /// Each name is used twice: as the Resources path of a language's TextAsset and as the
        /// LangId that Menu.Language looks up. The test also expects the language list to hold one
        /// entry per name.
        /// </summary>
        static readonly string[] Languages = { "English", "French", "Dutch", "German", "Italian", "Spanish", "Korean", "Russian" };

        /// <summary>The garden_menu scene's objects the tests look at.</summary>
        class Menu
        {
            public GL_UIMainMenu Driver;
            public MenuAudioManager Audio;
            public UILabel TapLabel, SettingsTitle, LanguageTitle;
            /// <summary>
            /// Queried again on each access, so the array shows the entries the list holds at that
            /// moment. Tests use the array's hierarchy order as slot indices 0 to 4.
            /// </summary>
            public GL_UIAccountEntry[] Entries { get { return Driver.AccountList.GetComponentsInChildren<GL_UIAccountEntry>(); } }
            /// <summary>
            /// Single throws unless exactly one language entry carries the id, so a missing or
            /// doubled language fails the test here.
            /// </summary>
            public GL_UILanguage Language(string id) { return Driver.LanguageList.GetComponentsInChildren<GL_UILanguage>().Single(l => l.LangId == id); }
        }

        /// <summary>
        /// The new object is parented under the component's transform, so it takes on the active
        /// state of its parent chain.
        /// </summary>
        static GameObject Node(string name, Component parent)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        static T Child<T>(string name, Component parent) where T : Component { return Node(name, parent).AddComponent<T>(); }

        /// <summary>
        /// The text comes from the UILocalize key, not from the label itself; the tests read .text
        /// to see the localized result.
        /// </summary>
        static UILabel Localized(string name, Component parent, string key)
        {
            UILabel label = Child<UILabel>(name, parent);
            label.gameObject.AddComponent<UILocalize>().key = key;
            return label;
        }

        /// <summary>
        /// The object is created inactive so that Unity defers Awake on the added component until
        /// SetActive(true). The caller can set inspector fields first, as the scene file would.
        /// </summary>
        static T Inactive<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Boots, loads garden_menu and creates its objects as the scene holds them: built inactive, inspector
        /// fields set, then activated, and one frame for their Start (the welcome screen is then shown).
        /// </summary>
        static Menu OpenMenu()
        {
            BootTests.Boot();
            // LoadLevel completes at the end of the frame, so the frame is stepped before creating
            // objects. Objects made earlier would be destroyed by the load.
            Application.LoadLevel("garden_menu");
            UnityHost.Frame();
            var m = new Menu();

            Localization loc = Inactive<Localization>("Localization");
            // Languages are loaded in array order and assigned before the object activates, so its
            // Awake sees them.
            loc.languages = Languages.Select(l => (TextAsset)Resources.Load(l, typeof(TextAsset))).ToArray();
            loc.gameObject.SetActive(true);

            m.Audio = Inactive<MenuAudioManager>("MenuAudioManager");
            // Only Music gets a clip, and its AudioSource (AS) is what the sound test checks for
            // isPlaying.
            m.Audio.Music = new AudioData { AudioClip = new AudioClip { length = 60f }, Loop = true };
            m.Audio.Select = new AudioData(); m.Audio.Return = new AudioData(); m.Audio.BtnClick = new AudioData(); m.Audio.BtnRelease = new AudioData();
            m.Audio.gameObject.SetActive(true);

            // Everything below is parented under this inactive root, so no menu component wakes
            // until the root activates.
            GL_UIMainMenu d = m.Driver = Inactive<GL_UIMainMenu>("UI Root");

            d.ScrnWelcome = Child<GL_UIScrnWelcome>("ScrnWelcome", d);
            d.ScrnWelcome.BtnWelcome = Child<UIButtonEvent>("BtnWelcome", d.ScrnWelcome);
            m.TapLabel = d.ScrnWelcome.LblTapWelcome = Localized("LblTapWelcome", d.ScrnWelcome, "GL_TapTheScreen");
            m.TapLabel.gameObject.AddComponent<TweenAlpha>();
            d.ScrnWelcome.TexTitle = Child<UITexture>("TexTitle", d.ScrnWelcome);
            d.ScrnWelcome.TexTitle.material = new Material(Shader.Find("Unlit/Transparent"));

            d.ScrnAccounts = Child<GL_UIScreen>("ScrnAccounts", d);
            d.AccountList = Child<GL_UIAccountList>("AccountList", d.ScrnAccounts);
            // This entry is the template the list copies for its slots. Its Select, Edit and Add
            // children are the per-slot states that tests read through activeSelf.
            GL_UIAccountEntry entry = Child<GL_UIAccountEntry>("Entry", d.AccountList);
            entry.Select = Node("Select", entry);
            entry.Edit = Node("Edit", entry);
            entry.Add = Node("Add", entry);
            entry.LblName = Child<UILabel>("LblName", entry.Select.transform);
            entry.BtnSelect = Child<UIButtonEvent>("BtnSelect", entry.Select.transform);
            entry.BtnEdit = Child<UIButtonEvent>("BtnEdit", entry.Edit.transform);
            entry.BtnAdd = Child<UIButtonEvent>("BtnAdd", entry.Add.transform);
            d.AccountList.BaseEntry = entry.gameObject;
            d.BtnPlay = Child<UIButtonEvent>("BtnPlay", d.ScrnAccounts);
            d.BtnSettings = Child<UIButtonEvent>("BtnSettings", d.ScrnAccounts);
            d.BtnTrailer = Child<UIButtonEvent>("BtnTrailer", d.ScrnAccounts);

            d.ScrnName = Child<GL_UIScreen>("ScrnName", d);
            d.InputName = Child<UIInput>("InputName", d.ScrnName);
            d.BtnClear = Child<UIButtonEvent>("BtnClear", d.ScrnName);

            d.ScrnSettings = Child<GL_UIScrnSettings>("ScrnSettings", d);
            d.ScrnSettings.BtnLanguage = Child<UIButtonEvent>("BtnLanguage", d.ScrnSettings);
            m.SettingsTitle = Localized("LblTitle", d.ScrnSettings, "TH_MainMenu");
            d.AudioToggle = Child<UIAudioToggle>("AudioToggle", d.ScrnSettings);
            d.AudioToggle.On = Node("On", d.AudioToggle);
            d.AudioToggle.Off = Node("Off", d.AudioToggle);
            d.MusicToggle = Child<UIMusicToggle>("MusicToggle", d.ScrnSettings);
            d.MusicToggle.On = Node("On", d.MusicToggle);
            d.MusicToggle.Off = Node("Off", d.MusicToggle);

            d.ScrnLanguage = Child<GL_UIScreen>("ScrnLanguage", d);
            // Uses the same key as the welcome label, so the language test can see a relabel on
            // the language screen itself.
            m.LanguageTitle = Localized("LblTitle", d.ScrnLanguage, "GL_TapTheScreen");
            GL_UILanguageList list = d.LanguageList = Child<GL_UILanguageList>("LanguageList", d.ScrnLanguage);
            list.FontReference = Child<UIFont>("FontReference", d);
            list.FontLatin = Child<UIFont>("FontLatin", d);
            list.FontKorean = Child<UIFont>("FontKorean", d);
            list.FontRussian = Child<UIFont>("FontRussian", d);
            // The BoxCollider lets the entry take clicks like the scene's language entries. This
            // entry is the template the language list fills from.
            GL_UILanguage language = Child<GL_UILanguage>("Language", list);
            language.gameObject.AddComponent<BoxCollider>();
            language.LangName = Child<UILabel>("LangName", language);
            language.Bg = Child<UISprite>("Bg", language);

            d.ScrnTrailer = Child<GL_UIScrnTrailer>("ScrnTrailer", d);
            d.ScrnTrailer.BtnShowTrailer = Child<UIButtonEvent>("BtnShowTrailer", d.ScrnTrailer);
            d.BtnBack = Child<UIButtonEvent>("BtnBack", d);

            // Activating the root runs Awake and OnEnable across the whole tree; the next frame
            // runs Start, after which the welcome screen shows.
            d.gameObject.SetActive(true);
            UnityHost.Frame();
            return m;
        }

        /// <summary>What UICamera sends to a button that is pressed and released; one frame after.</summary>
        static void Click(Component button)
        {
            // DontRequireReceiver keeps the call from logging an error when no component handles
            // OnClick.
            button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            UnityHost.Frame();
        }

        /// <summary>Selects the text field as UICamera does, types the letters one a frame, then Return.</summary>
        static void Type(UIInput input, string text)
        {
            input.gameObject.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
            // The char is cast straight to a KeyCode. For example, 'a' is 97 = KeyCode.A and '\r'
            // is 13 = KeyCode.Return. Each key is held for one frame, then released, and an empty
            // text sends only Return.
            foreach (char c in text + "\r")
            {
                UnityHost.SetKey((KeyCode)c, true);
                UnityHost.Frame();
                UnityHost.SetKey((KeyCode)c, false);
            }
            UnityHost.Frame();
        }

        /// <summary>
        /// activeInHierarchy is false whenever any parent is inactive, so this reflects what is
        /// really visible.
        /// </summary>
        static bool Shown(Component screen) { return screen.gameObject.activeInHierarchy; }

        [Fact]
        public void AProfileIsCreatedSelectedRenamedAndClearedThroughTheScreens()
        {
            Menu m = OpenMenu();
            GL_UIMainMenu d = m.Driver;
            Assert.True(Shown(d.ScrnWelcome) && !Shown(d.ScrnAccounts));
            Click(d.ScrnWelcome.BtnWelcome);
            GL_UIAccountEntry[] e = m.Entries;
            // The list is expected to hold five slots once the accounts screen opens.
            Assert.Equal(5, e.Length);

            Click(e[1].BtnAdd);
            Assert.True(Shown(d.ScrnName) && !Shown(d.ScrnAccounts));
            Type(d.InputName, "ann");
            // Submitting a name returns to the accounts screen, so the next slot's Add button is
            // reachable straight away.
            Click(e[3].BtnAdd);
            Type(d.InputName, "bob");
            Assert.True(Shown(d.ScrnAccounts) && !Shown(d.ScrnName));
            Click(e[1].BtnSelect);

            // Filled slots 1 and 3 show their Select node, and empty slots show Add.
            Assert.Equal(new[] { false, true, false, true, false }, e.Select(x => x.Select.activeSelf));
            Assert.Equal(new[] { true, false, true, false, true }, e.Select(x => x.Add.activeSelf));
            Assert.Equal("ann", e[1].LblName.text);
            Assert.Equal("bob", e[3].LblName.text);
            // The selected profile's name is fully opaque and other filled slots are dimmed.
            Assert.Equal(1f, e[1].LblName.color.a);
            Assert.True(e[3].LblName.color.a < 1f);

            Click(e[1].BtnEdit);
            Type(d.InputName, "anna");
            Assert.Equal("anna", e[1].LblName.text);
            // A fresh controller reads stored data, so this checks that the rename was saved at
            // once; empty slots read as null.
            Assert.Equal(new[] { null, "anna", null, "bob", null }, new GameDataController().AccountGlobalController.AccountNames);
            Click(e[3].BtnEdit);
            // BtnClear on the name screen of a filled slot empties that slot.
            Click(d.BtnClear);
            Assert.True(e[3].Add.activeSelf && !e[3].Select.activeSelf);

            var saved = new GameDataController();
            Assert.Equal(new[] { null, "anna", null, null, null }, saved.AccountGlobalController.AccountNames);
            Assert.Equal(1, saved.ActiveAccount);
        }

        [Fact]
        public void TheWelcomeTapArrivesThroughTheUICamera()
        {
            Menu m = OpenMenu();
            var eye = new GameObject("UI Camera");
            // The orthographic camera sits 10 units back, so a ray from the screen centre hits the
            // collider at the origin.
            eye.transform.position = new Vector3(0f, 0f, -10f);
            eye.AddComponent<Camera>().orthographic = true;
            eye.AddComponent<UICamera>();
            m.Driver.ScrnWelcome.BtnWelcome.gameObject.AddComponent<BoxCollider>();
            var center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

            UnityHost.SetMouse(center, true);
            UnityHost.Frame();
            // Pressing alone does not change screens; the click fires on release.
            Assert.False(Shown(m.Driver.ScrnAccounts));
            UnityHost.SetMouse(center, false);
            UnityHost.Frame();
            Assert.True(Shown(m.Driver.ScrnAccounts));
        }

        [Fact]
        public void SoundAndMusicSwitchesAreStoredAndReadBackOnTheNextStart()
        {
            Menu m = OpenMenu();
            Assert.True(m.Audio.Music.AS.isPlaying);
            Click(m.Driver.ScrnWelcome.BtnWelcome);
            Click(m.Driver.BtnSettings);
            Click(m.Driver.AudioToggle);
            Click(m.Driver.MusicToggle);
            Assert.Equal(0f, AudioListener.volume);
            Assert.False(m.Audio.Music.AS.isPlaying);
            Assert.True(m.Driver.AudioToggle.Off.activeSelf && !m.Driver.AudioToggle.On.activeSelf);

            UnityHost.Reset(DataFolder);   // the next start, with the same PlayerPrefs
            // The volume is put back to 1 by hand, so a 0 after reopening can only come from the
            // stored sound switch.
            AudioListener.volume = 1f;
            m = OpenMenu();
            Assert.Equal(0f, AudioListener.volume);
            Assert.False(m.Audio.Music.AS.isPlaying);
            Click(m.Driver.ScrnWelcome.BtnWelcome);
            Click(m.Driver.BtnSettings);
            Assert.True(m.Driver.AudioToggle.Off.activeSelf && m.Driver.MusicToggle.Off.activeSelf);
            Click(m.Driver.AudioToggle);
            Click(m.Driver.MusicToggle);
            Assert.Equal(1f, AudioListener.volume);
            Assert.True(m.Audio.Music.AS.isPlaying);
        }

        [Fact]
        public void ChoosingALanguageRelabelsTheScreensAndIsKept()
        {
            Menu m = OpenMenu();
            Assert.Equal("Tap the screen", m.TapLabel.text);
            Click(m.Driver.ScrnWelcome.BtnWelcome);
            Click(m.Driver.BtnSettings);
            Assert.Equal("Main menu", m.SettingsTitle.text);
            Click(m.Driver.ScrnSettings.BtnLanguage);
            Assert.Equal(Languages.Length, m.Driver.LanguageList.GetComponentsInChildren<GL_UILanguage>().Length);

            // Clicking an entry sends OnClick to its root object, where the GL_UILanguage
            // component is.
            Click(m.Language("French"));
            Assert.Equal("Touche l'écran", m.LanguageTitle.text);
            Assert.True(Shown(m.Driver.ScrnSettings) && !Shown(m.Driver.ScrnLanguage));
            // Labels already on screen are relabelled at once, and the language screen closes back
            // to settings.
            Assert.Equal("Menu principal", m.SettingsTitle.text);

            UnityHost.Reset(DataFolder);   // the next start
            m = OpenMenu();
            Assert.Equal("French", Localization.instance.currentLanguage);
            Assert.Equal("Touche l'écran", m.TapLabel.text);
            // The welcome title texture follows the stored language as well.
            Assert.Equal("HUD_Title_French", m.Driver.ScrnWelcome.TexTitle.mainTexture.name);
        }

        [Fact]
        public void AScreenTakesNoClicksUntilItsShowTweenEnds()
        {
            Menu m = OpenMenu();
            GL_UIScrnSettings settings = m.Driver.ScrnSettings;
            TweenScale tween = settings.gameObject.AddComponent<TweenScale>();
            tween.duration = 0.5f;
            // The tween is assigned after OpenMenu, so only the next show of the settings screen
            // plays it.
            settings.UIScreen.Tweens = new UITweener[] { tween };
            Click(m.Driver.ScrnWelcome.BtnWelcome);
            Click(m.Driver.BtnSettings);

            Click(settings.BtnLanguage);
            // A click during the show tween is ignored.
            Assert.False(Shown(m.Driver.ScrnLanguage));
            // The test relies on 30 frames outlasting the 0.5 s duration.
            UnityHost.Frames(30);
            Click(settings.BtnLanguage);
            Assert.True(Shown(m.Driver.ScrnLanguage));
            // After the accepted click the settings screen stays up for its hide tween, then
            // deactivates.
            Assert.True(Shown(settings));
            UnityHost.Frames(30);
            Assert.False(Shown(settings));
        }

        /// <summary>The loading scene's objects: its screen with the title and icon, and the orientation keeper.</summary>
        static GL_UILoading OpenLoading()
        {
            Add<MobileOrientation>("MobileOrientation");
            Add<UIRoot>("UI Root");
            // Built inactive for the same reason as in OpenMenu: LclTitle and TexIcon must be set
            // before the component wakes.
            GL_UILoading loading = Inactive<GL_UILoading>("Loading");
            loading.LclTitle = Child<UILabel>("LblTitle", loading).gameObject.AddComponent<UILocalize>();
            loading.TexIcon = Child<UITexture>("TexIcon", loading);
            loading.gameObject.SetActive(true);
            return loading;
        }

        [Fact]
        public void LoadSceneSavesRecordsTheSceneLeftAndGoesThroughTheLoadingScreen()
        {
            GameDataController data = BootTests.Boot();
            data.CreateAccount(0, "ann");
            Application.LoadLevel("kitchen");
            UnityHost.Frame();
            // The rename changes only the in-memory data after the scene load; the disk check
            // below shows LoadScene saved it.
            data.AccountGlobalController.SetAccountName(0, "anna");

            GL_Loading.Instance.LoadScene(Scenes_Ench.living);
            UnityHost.Frame();
            Assert.Equal("loading", Application.loadedLevelName);
            // LastScene holds the scene being left, kitchen, not the requested scene.
            Assert.Equal(Scenes_Ench.kitchen, data.AccountGlobalController.LastScene);
            Assert.Equal("anna", new GameDataController().AccountGlobalController.GetAccountName(0));

            GL_UILoading loading = OpenLoading();
            Assert.Equal("Living room", loading.LclTitle.GetComponent<UILabel>().text);
            Assert.True(loading.TexIcon.enabled && loading.TexIcon.mainTexture != null);
            // Regular scenes keep portrait rotation off on the loading screen.
            Assert.False(Screen.autorotateToPortrait);
            UnityHost.Frames(5);
            Assert.Equal("living", Application.loadedLevelName);
        }

        [Fact]
        public void ABrokenEngineSceneLoadsInPortrait()
        {
            BootTests.Boot();
            GL_Loading.Instance.LoadScene(Scenes_Ench.BE_Menu);
            UnityHost.Frame();
            OpenLoading();
            // The root is looked up while the loading scene is open, and its manualHeight is
            // checked once BE_Menu has loaded.
            var root = (UIRoot)UnityEngine.Object.FindObjectOfType(typeof(UIRoot));
            Assert.True(Screen.autorotateToPortrait && !Screen.autorotateToLandscapeLeft);
            Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
            UnityHost.Frames(5);
            Assert.Equal("BE_Menu", Application.loadedLevelName);
            Assert.Equal(2048, root.manualHeight);
        }

        [Fact]
        public void PlayWaitsForAnActiveProfileAndEntersItsRoom()
        {
            Menu m = OpenMenu();
            GL_UIMainMenu d = m.Driver;
            Click(d.ScrnWelcome.BtnWelcome);
            GL_UIAccountEntry[] e = m.Entries;
            // Play stays disabled while no profile is active.
            Assert.False(d.BtnPlay.enabled);

            Click(e[0].BtnAdd);
            // An empty name followed by Return leaves the name screen open.
            Type(d.InputName, "");
            Assert.True(Shown(d.ScrnName));
            Type(d.InputName, "ann");
            Assert.True(d.BtnPlay.enabled);
            Click(e[0].BtnEdit);
            Click(d.BtnClear);
            // Clearing the only profile disables Play again.
            Assert.False(d.BtnPlay.enabled);

            Click(e[2].BtnAdd);
            Type(d.InputName, "bob");
            Click(d.BtnPlay);
            Assert.Equal("loading", Application.loadedLevelName);
            // Play requests the garden scene and records garden_menu as the scene left.
            Assert.Equal(Scenes_Ench.garden, GL_Loading.Instance.RequestedScene);
            Assert.Equal(Scenes_Ench.garden_menu, DataController.Instance.GameData.AccountGlobalController.LastScene);
        }
    }
}
