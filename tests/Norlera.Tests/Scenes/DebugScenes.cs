using UnityEngine;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>
    /// The debug and demo scenes' objects: the cheat panel, the IMGUI debug menu, the instructions pages, the
    /// password-gated garden and demo menus, and the host's click on an IMGUI rect.
    /// </summary>
    public static class DebugScenes
    {
        /// <summary>The host's click at a point of the IMGUI screen (x from the left, y from the top): press, release.</summary>
        public static void ClickAt(float x, float y)
        {
            Vector3 p = new Vector3(x, Screen.height - y, 0f);
            UnityHost.SetMouse(p, true);
            UnityHost.Frame();
            UnityHost.SetMouse(p, false);
            UnityHost.Frame();
        }

        /// <summary>The cheat panel (keys and IMGUI), as the debug builds hold it.</summary>
        public static DEBUG_UI Cheats()
        {
            return new GameObject("DEBUG_UI").AddComponent<DEBUG_UI>();
        }

        /// <summary>The IMGUI debug menu with its ForwardLevelName as set in the inspector ("" shows the menu).</summary>
        public static MainMenu DebugMenu(string forwardLevelName = "")
        {
            GameObject go = new GameObject("MainMenu");
            go.SetActive(false);
            MainMenu menu = go.AddComponent<MainMenu>();
            menu.ForwardLevelName = forwardLevelName;
            go.SetActive(true);
            UnityHost.Frame();
            return menu;
        }

        /// <summary>The instructions: five pages, the Next/Start button with its shadowed label, one object hidden on load.</summary>
        public static _InstructionsMenu Instructions()
        {
            GameObject root = new GameObject("Instructions");
            root.SetActive(false);
            _InstructionsMenu menu = root.AddComponent<_InstructionsMenu>();
            menu.TiltImage = new Texture2D(64, 64);
            menu.Pages = new GameObject[5];
            for (int i = 0; i < menu.Pages.Length; i++) menu.Pages[i] = Node("Page" + i, root);
            menu.BtnStartGame = Button("BtnStartGame", root);
            menu.BtnLabel = Child<UILabel>("Label", menu.BtnStartGame.gameObject).gameObject.AddComponent<UILabelShadow>();
            menu.BtnLabel.Shadow = Child<UILabel>("Shadow", menu.BtnStartGame.gameObject);
            menu.HideOnLoad = new[] { Node("Title", root) };
            root.SetActive(true);
            UnityHost.Frame();
            return menu;
        }

        /// <summary>The garden demo menu: password field, one start button per level, loading sign, Reset.</summary>
        public static GardenGUI GardenMenu(params string[] levels)
        {
            GameObject root = new GameObject("GardenGUI");
            root.SetActive(false);
            GardenGUI gui = root.AddComponent<GardenGUI>();
            gui.GrpPwd = Node("GrpPwd", root).transform;
            gui.InputPassword = Child<UIInput>("InputPassword", gui.GrpPwd.gameObject);
            gui.GameButtons = new GameObject[levels.Length];
            for (int i = 0; i < levels.Length; i++)
            {
                gui.GameButtons[i] = Node("Btn" + levels[i], root);
                Button("Btn", gui.GameButtons[i]).gameObject.AddComponent<Garden_BtnStart>().LevelToLoad = levels[i];
            }
            gui.Loading = Node("Loading", root);
            gui.HideOnLoad = new[] { Node("Title", root) };
            gui.ResetButton = Node("Reset", root);
            Button("Btn", gui.ResetButton);
            root.SetActive(true);
            UnityHost.Frame();
            return gui;
        }

        /// <summary>The demo's IMGUI password menu.</summary>
        public static _DemoMenu DemoMenu()
        {
            _DemoMenu menu = new GameObject("DemoMenu").AddComponent<_DemoMenu>();
            UnityHost.Frame();
            return menu;
        }
    }
}
