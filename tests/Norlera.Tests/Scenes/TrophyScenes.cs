using UnityEngine;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>
    /// The trunk (trophy room) scene as it holds its objects: the menu sounds, the puzzle sounds and art, and the UI
    /// root with TR_UIManager over one screen per TR_ScreenId (top, stats, achievements, scores, rewards, puzzle),
    /// the back button and the two backgrounds.
    /// </summary>
    public static class TrophyScenes
    {
        /// <summary>Builds the trunk scene after boot, activates it and runs one frame (the top screen is then shown).</summary>
        public static TR_UIManager Trunk()
        {
            MenuAudio();
            GameObject audio = new GameObject("TR_AudioManager");
            audio.SetActive(false);
            TR_AudioManager tra = audio.AddComponent<TR_AudioManager>();
            tra.PuzzlePick = new AudioData(); tra.PuzzlePlace = new AudioData(); tra.PuzzleHighlight = new AudioData();
            audio.SetActive(true);
            UIPuzzleHelper art = new GameObject("UIPuzzleHelper").AddComponent<UIPuzzleHelper>();
            art.PuzzleMaterials = new Material[PuzzleController.NumPuzzles];
            for (int i = 0; i < art.PuzzleMaterials.Length; i++) art.PuzzleMaterials[i] = new Material(Shader.Find("Puzzle" + i));
            art.PuzzlePieceMeshes = new Mesh[PuzzleController.NumPieces];
            for (int i = 0; i < art.PuzzlePieceMeshes.Length; i++) art.PuzzlePieceMeshes[i] = new Mesh();
            art.HighlightMaterial = new Material(Shader.Find("Highlight"));

            GameObject root = new GameObject("UI Root");
            root.SetActive(false);
            TR_UIManager ui = root.AddComponent<TR_UIManager>();
            GameObject screens = Node("Screens", root);
            ui.ScreenParent = screens.transform;

            GameObject top = Screen(screens, "Scrn_AA_Top");
            Button("Btn", Node("GrpPuzzle", top)); Button("Btn", Node("GrpStats", top));
            GameObject stats = Screen(screens, "Scrn_BA_Stats");
            foreach (string g in new[] { "GrpAchievements", "GrpScores", "GrpTrophies" }) Button("Btn", Node(g, stats));

            GameObject ach = Screen(screens, "Scrn_CA_Achievements");
            Child<UILabel>("LblAmount", Node("GrpAmount", ach));
            GameObject achList = List<UIAchievementList>(ach, "UIAchievementList");
            GameObject row = AchievementPrefab();
            row.name = "AchievementEntry";
            row.transform.parent = achList.transform;
            GameTabs(ach);
            ach.AddComponent<TR_Achievements>();

            GameObject scores = Screen(screens, "Scrn_CB_Scores");
            row = Node("ScoreEntry", List<UIScoreList>(scores, "UIScoreList"));
            row.SetActive(false);
            foreach (string l in new[] { "LblLevelNum", "LblPlayerScore", "LblOtherScore", "LblOtherName" }) Child<UILabel>(l, row);
            Star("UIStarPlayer", row, Norlera.Controller.EnchGameId.NONE); Star("UIStarOther", Node("GrpStarOther", row), Norlera.Controller.EnchGameId.NONE);
            row.AddComponent<UIScoreEntry>();
            GameTabs(scores);
            TR_Scores trs = scores.AddComponent<TR_Scores>();
            trs.BtnPrevWorld = Button("BtnPrevWorld", scores); trs.BtnNextWorld = Button("BtnNextWorld", scores);
            trs.LblWorld = Child<UILabel>("LblWorld", scores);

            GameObject rewards = Screen(screens, "Scrn_CC_Rewards");
            row = Node("RewardEntry", List<UIRewardList>(rewards, "UIRewardList"));
            row.SetActive(false);
            Child<UISprite>("SprtCheck", row); Child<UISprite>("SprtLogo", row);
            foreach (string l in new[] { "LblRewardName", "LblTitle", "LblInfo" }) Localized(l, row);
            row.AddComponent<UIRewardEntry>();
            GameObject roomTabs = Node("RoomTabs", rewards);
            foreach (RoomId r in System.Enum.GetValues(typeof(RoomId))) Tab(Node("Btn_" + r, roomTabs));
            roomTabs.AddComponent<TR_RoomTabs>();
            rewards.AddComponent<TR_Rewards>();

            Puzzle(Screen(screens, "Scrn_Puzzle"));

            ui.BtnBack = Button("BtnBack", Node("GrpBack", root));
            ui.BgMain = Node("BgMain", root);
            ui.BgPuzzle = Node("BgPuzzle", root);
            ui.BgPuzzle.SetActive(false);
            root.SetActive(true);
            UnityHost.Frame();
            return ui;
        }

        /// <summary>The object at the path under the UI root's screens (e.g. "Scrn_Puzzle/Board/Slot2").</summary>
        public static T Get<T>(TR_UIManager ui, string path) where T : Component
        {
            return ui.ScreenParent.FindChild(path).GetComponent<T>();
        }

        /// <summary>Clicks the button at the path, then waits out the screen transition (two tweens of 0.3 s).</summary>
        public static void Open(TR_UIManager ui, string button)
        {
            Click(button == "Back" ? ui.BtnBack : Get<UIButtonEvent>(ui, button), 40);
        }

        /// <summary>Presses and releases a tab, as UICamera does over it.</summary>
        public static void Tab(TR_UIManager ui, string tab)
        {
            Click(Get<UIButtonEvent>(ui, tab + "/Btn"));
        }

        static GameObject Screen(GameObject screens, string id)
        {
            GameObject s = Node(id, screens);
            s.AddComponent<TweenAlpha>().duration = TR_UIManager.TransDuration;
            return s;
        }

        // A scroll view: the draggable panel and the list component under it.
        static GameObject List<T>(GameObject screen, string name) where T : Component
        {
            GameObject list = Node(name, Node("Panel", screen).AddComponent<UIDraggablePanel>().gameObject);
            list.AddComponent<T>();
            return list;
        }

        // A tab: the scaled node and, under it, the sprite that is pressed.
        static void Tab(GameObject tab)
        {
            Button("Btn", tab).gameObject.AddComponent<BoxCollider>();
        }

        static void GameTabs(GameObject screen)
        {
            GameObject tabs = Node("GameTabs", screen);
            foreach (string g in new[] { "BE", "CH", "ED", "ST" }) Tab(Node("Tab_" + g, tabs));
            tabs.AddComponent<TR_GameTabs>();
        }

        // The puzzle screen: page buttons and label, the board of six slots (each with its trigger), the piece list
        // (a piece template and the buy row) and the buy confirmation.
        static void Puzzle(GameObject screen)
        {
            GameObject board = Node("Board", screen);
            for (int i = 0; i < PuzzleController.NumPieces; i++)
            {
                GameObject slot = Node("Slot" + i, board);
                slot.AddComponent<MeshRenderer>();
                Child<BoxCollider>("Trigger", slot).gameObject.AddComponent<TriggerUpwards>();
                slot.AddComponent<UIPuzzlePiece>();
            }
            board.AddComponent<UIPuzzle>();
            GameObject list = List<UIPuzzleList>(screen, "UIPuzzleList");
            list.GetComponent<UIPuzzleList>().LblTotalGears = Child<UILabel>("LblTotalGears", screen);
            GameObject piece = Node("Piece", list);
            piece.SetActive(false);
            GameObject mesh = Node("Piece", piece);
            mesh.tag = Tags_Ench.Draggable;
            mesh.AddComponent<MeshFilter>(); mesh.AddComponent<MeshRenderer>(); mesh.AddComponent<MeshCollider>(); mesh.AddComponent<UIButtonEvent>();
            Node("PieceShadow", piece).AddComponent<MeshFilter>();
            Child<UILabel>("LblNew", piece);
            piece.AddComponent<UICursorNoSprite>().enabled = false;
            piece.AddComponent<UIPuzzlePieceListItem>();
            GameObject buy = Node("BuyPiece", list);
            Child<UILabel>("LblCost", buy);
            Button("BtnBuy", buy);
            buy.AddComponent<UIBuyPieceListItem>();

            TR_Puzzle p = screen.AddComponent<TR_Puzzle>();
            p.BtnPrevPuzzle = Button("BtnPrevPuzzle", screen); p.BtnNextPuzzle = Button("BtnNextPuzzle", screen);
            p.LblPuzzle = Child<UILabel>("LblPuzzle", screen);
            p.ScrnBuy = Node("ScrnBuy", screen);
            p.LblBuyAmount = Child<UILabel>("LblBuyAmount", p.ScrnBuy);
            p.BtnBuyConfirm = Button("BtnBuyConfirm", p.ScrnBuy); p.BtnBuyCancel = Button("BtnBuyCancel", p.ScrnBuy);
            p.ScrnBuy.SetActive(false);
        }
    }
}
