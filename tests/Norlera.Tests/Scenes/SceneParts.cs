using Norlera.Controller;
using UnityEngine;
using Xunit;

namespace Norlera.Tests
{
    /// <summary>
    /// The pieces every scene shares, built once here as the scenes hold them: nodes and buttons, the boot
    /// objects with a profile, the loading scene, the upgrades screen, the session achievements and the menu
    /// sounds. Each scene's own helper (Scenes/*.cs) builds on these.
    /// </summary>
    public static class SceneParts
    {
        public static GameObject Node(string name, GameObject parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            return go;
        }

        public static T Child<T>(string name, GameObject parent) where T : Component { return Node(name, parent).AddComponent<T>(); }

        /// <summary>A button as the scenes hold it: a sprite and a UIButtonEvent.</summary>
        public static UIButtonEvent Button(string name, GameObject parent)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<UISprite>();
            return go.AddComponent<UIButtonEvent>();
        }

        public static UILabel Localized(string name, GameObject parent, string key = "")
        {
            UILabel label = Child<UILabel>(name, parent);
            label.gameObject.AddComponent<UILocalize>().key = key;
            return label;
        }

        /// <summary>What UICamera sends to a button pressed and released over it; then the given frames.</summary>
        public static void Click(Component button, int frames = 1)
        {
            button.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            button.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            UnityHost.Frames(frames);
        }

        /// <summary>Types the text on the host's keyboard, one key a frame, then one frame more (a selected field takes it).</summary>
        public static void Type(string text)
        {
            foreach (char c in text)
            {
                UnityHost.SetKey((KeyCode)c, true);
                UnityHost.Frame();
                UnityHost.SetKey((KeyCode)c, false);
            }
            UnityHost.Frame();
        }

        /// <summary>The boot scene's objects with an active profile holding the given gears.</summary>
        public static GameDataController BootWithProfile(int gears = 0, string name = "Ann")
        {
            new GameObject("DataController").AddComponent<DataController>();
            new GameObject("GL_Loading").AddComponent<GL_Loading>();
            new GameObject("STORE_BuyManager").AddComponent<STORE_BuyManager>();
            GameDataController data = DataController.Instance.GameData;
            data.CreateAccount(0, name);
            data.AccountGlobalController.RemoveGears(data.AccountGlobalController.Gears());
            data.AccountGlobalController.SumGears(gears);
            return data;
        }

        /// <summary>Plays the loading scene that GL_Loading.LoadScene switched to, until it loads the scene asked for.</summary>
        public static string PassLoading()
        {
            Assert.Equal("loading", Application.loadedLevelName);
            GameObject root = new GameObject("UILoading");
            root.SetActive(false);
            root.AddComponent<UIRoot>();
            root.AddComponent<MobileOrientation>();
            GL_UILoading loading = root.AddComponent<GL_UILoading>();
            loading.LclTitle = Node("LblTitle", root).AddComponent<UILabel>().gameObject.AddComponent<UILocalize>();
            loading.TexIcon = Child<UITexture>("TexIcon", root);
            root.SetActive(true);
            for (int i = 0; i < 10 && Application.loadedLevelName == "loading"; i++) UnityHost.Frame();
            return Application.loadedLevelName;
        }

        /// <summary>The menu sounds (MenuAudioManager with its five AudioData).</summary>
        public static MenuAudioManager MenuAudio()
        {
            GameObject go = new GameObject("MenuAudioManager");
            go.SetActive(false);
            MenuAudioManager audio = go.AddComponent<MenuAudioManager>();
            audio.Music = new AudioData(); audio.Select = new AudioData(); audio.Return = new AudioData();
            audio.BtnClick = new AudioData(); audio.BtnRelease = new AudioData();
            go.SetActive(true);
            return audio;
        }

        /// <summary>
        /// An upgrades screen under parent: the total label and one UIUpgrade per index (logo, gear, check,
        /// info, cost, and the buy button with its toggle). Its Start (next frame) reads the selected game's upgrades.
        /// </summary>
        public static UIUpgrades Upgrades(GameObject parent, int count)
        {
            GameObject root = Node("UIUpgrades", parent);
            bool active = root.activeSelf;
            root.SetActive(false);
            Child<UILabel>("LblTotal", root);
            for (int i = 0; i < count; i++)
            {
                GameObject row = Node("UIUpgrade" + i, root);
                Child<UISprite>("SprtLogo", row);
                Child<UISprite>("SprtGear", row);
                Child<UISprite>("SprtCheck", row);
                Child<UILabel>("LblInfo", row);
                Child<UILabel>("LblCost", row);
                Button("BtnBuy", row).gameObject.AddComponent<UIToggleButton>();
                row.AddComponent<UIUpgrade>().Index = i;
            }
            UIUpgrades upgrades = root.AddComponent<UIUpgrades>();
            root.SetActive(active);
            return upgrades;
        }

        /// <summary>The buy button of the upgrades screen's row for the given index.</summary>
        public static UIButtonEvent BuyButton(UIUpgrades upgrades, int index)
        {
            return upgrades.transform.FindChild("UIUpgrade" + index + "/BtnBuy").GetComponent<UIButtonEvent>();
        }

        /// <summary>A star as the prefabs hold it: a texture and its own three star materials, for the given game.</summary>
        public static UIStar Star(string name, GameObject parent, EnchGameId game)
        {
            UIStar star = Child<UITexture>(name, parent).gameObject.AddComponent<UIStar>();
            star.InitialGameId = game;
            star.MatChocolate = new Material(Shader.Find("Unlit/Transparent"));
            star.MatSilver = new Material(Shader.Find("Unlit/Transparent"));
            star.MatGold = new Material(Shader.Find("Unlit/Transparent"));
            return star;
        }

        /// <summary>An achievement row as the prefab holds it (check, logo, title, info), kept inactive as a prefab.</summary>
        public static GameObject AchievementPrefab()
        {
            GameObject row = new GameObject("UIAchievement");
            row.SetActive(false);
            Child<UISprite>("SprtCheck", row);
            Child<UISprite>("SprtLogo", row);
            Localized("LblTitle", row);
            Localized("LblInfo", row);
            row.AddComponent<UIAchievement>();
            return row;
        }

        /// <summary>The session achievements pop-up: the row prefab, GrpVictory and GrpMove.</summary>
        public static UISessionAchievements SessionAchievements(GameObject parent = null)
        {
            GameObject root = Node("UISessionAchievements", parent);
            root.SetActive(false);
            UISessionAchievements ui = root.AddComponent<UISessionAchievements>();
            ui.AchievementPrefab = AchievementPrefab();
            ui.AchievementPrefab.transform.parent = Node("Prefabs", root).transform;   // a prefab asset is active: its clones wake
            ui.AchievementPrefab.transform.parent.gameObject.SetActive(false);
            ui.AchievementPrefab.SetActive(true);
            ui.GrpVictory = Node("GrpVictory", root).transform;
            ui.GrpMove = Node("GrpMove", root).transform;
            root.SetActive(true);
            return ui;
        }
    }
}
