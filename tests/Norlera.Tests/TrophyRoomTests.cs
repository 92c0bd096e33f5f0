/*
 * Drives the trunk scene through its TR_UIManager: each test boots a profile, seeds achievements,
 * high scores, rewards or puzzle pieces in GameDataController, then opens screens by button path
 * and reads back labels, sprites, colours and renderers. The private helpers find screens and list
 * rows by hierarchy path under the manager, and Drag replays a press, trigger and release on a
 * puzzle piece. The two purchase and placement flows reload SaveDataController afterwards to show
 * the change was saved. The last two tests call PuzzleController directly for its placement and
 * pricing rules.
 */
using System.Linq;
using Norlera.Controller;
using UnityEngine;
using Xunit;
using static Norlera.Tests.SceneParts;
using static Norlera.Tests.TrophyScenes;

namespace Norlera.Tests
{
    /// <summary>The trunk scene: its screens, the achievements, scores and rewards lists, and the puzzle board.</summary>
    public class TrophyRoomTests : SceneTest
    {
        /// <summary>
        /// Returns the screen's GameObject whether or not it is active, so callers can assert
        /// activeSelf; an id can be a path such as "Scrn_Puzzle/ScrnBuy", and a missing one gives
        /// null and a NullReferenceException.
        /// </summary>
        static GameObject Screen(TR_UIManager ui, string id) { return ui.ScreenParent.FindChild(id).gameObject; }

        /// <summary>
        /// GetComponentsInChildren without includeInactive returns only active components, in
        /// hierarchy order, so hidden rows are not counted and index 0 is the first visible row.
        /// </summary>
        static T[] Rows<T>(TR_UIManager ui, string list) where T : Component { return Get<Transform>(ui, list).GetComponentsInChildren<T>(); }

        static UIScoreEntry[] ScoreRows(TR_UIManager ui) { return Rows<UIScoreEntry>(ui, "Scrn_CB_Scores/Panel/UIScoreList"); }

        /// <summary>
        /// Reads the UILabel text of a named child of a row; a missing label throws rather than
        /// returning an empty string.
        /// </summary>
        static string Text(Component row, string label) { return row.transform.FindChild(label).GetComponent<UILabel>().text; }

        /// <summary>
        /// Only active piece rows come back, so a piece that leaves the list after placement no
        /// longer counts.
        /// </summary>
        static UIPuzzlePieceListItem[] Pieces(TR_UIManager ui) { return Rows<UIPuzzlePieceListItem>(ui, "Scrn_Puzzle/Panel/UIPuzzleList"); }

        /// <summary>Drags the listed piece onto the board's slot and lets go there, as UICamera and the host physics send it.</summary>
        static void Drag(TR_UIManager ui, UIPuzzlePieceListItem piece, int slot)
        {
            // The message order matters: the press starts the drag, the trigger tells the slot
            // which collider entered it, and the release drops the piece there.
            GameObject mesh = piece.transform.FindChild("Piece").gameObject;
            mesh.SendMessage("OnPress", true);
            // One frame after each step lets that message be handled in its own update before the
            // next arrives.
            UnityHost.Frame();
            Get<Transform>(ui, "Scrn_Puzzle/Board/Slot" + slot + "/Trigger").gameObject.SendMessage("OnTriggerEnter", mesh.collider);
            UnityHost.Frame();
            mesh.SendMessage("OnPress", false);
            // Twenty frames after release let the drop finish before the caller inspects rows or
            // piece state.
            UnityHost.Frames(20);
        }

        /// <summary>
        /// Loads the trunk level by name and hands back the matching Scenes_Ench value.
        /// </summary>
        static Scenes_Ench Enter()
        {
            Application.LoadLevel("trunk");
            return Scenes_Ench.trunk;
        }

        [Fact]
        public void ScreensSwitchWithTheirTweensAndBackFromTheTopLoadsTheHall()
        {
            GameDataController data = BootWithProfile();
            Enter();
            TR_UIManager ui = Trunk();
            Assert.True(Screen(ui, "Scrn_AA_Top").activeSelf);
            // Six screens sit under ScreenParent and only the top one starts active.
            Assert.Equal(6, ui.ScreenParent.childCount);
            Assert.Single(ui.ScreenParent.Cast<Transform>(), t => t.gameObject.activeSelf);

            Open(ui, "Scrn_AA_Top/GrpStats/Btn");
            Assert.False(Screen(ui, "Scrn_AA_Top").activeSelf);
            // A factor of 1 shows the stats screen's fade-in has finished by the time Open
            // returns.
            Assert.Equal(1f, Get<TweenAlpha>(ui, "Scrn_BA_Stats").tweenFactor);
            Open(ui, "Scrn_BA_Stats/GrpScores/Btn");
            Assert.True(Screen(ui, "Scrn_CB_Scores").activeSelf);
            // Back steps one level up: scores to stats here, then stats to top.
            Open(ui, "Back");
            Assert.True(Screen(ui, "Scrn_BA_Stats").activeSelf);
            Open(ui, "Back");
            Open(ui, "Scrn_AA_Top/GrpPuzzle/Btn");
            Assert.True(Screen(ui, "Scrn_Puzzle").activeSelf);
            // The puzzle screen swaps BgMain for BgPuzzle, and Back from it restores BgMain.
            Assert.True(ui.BgPuzzle.activeSelf && !ui.BgMain.activeSelf);
            Open(ui, "Back");
            Assert.True(Screen(ui, "Scrn_AA_Top").activeSelf);
            Assert.True(ui.BgMain.activeSelf && !ui.BgPuzzle.activeSelf);

            // Back on the top screen leaves the scene: loading goes to "hall" and trunk is
            // recorded as the last scene.
            Open(ui, "Back");
            Assert.Equal("hall", PassLoading());
            Assert.Equal(Scenes_Ench.trunk, data.AccountGlobalController.LastScene);
        }

        [Fact]
        public void AchievementsListEachGamesAchievementsWithTheUnlockedMarkedAndCounted()
        {
            GameDataController data = BootWithProfile();
            // One ST achievement and two BE ones are unlocked so the two tabs show different
            // counts.
            data.GetAchievements().TryUnlock(AchievementId.ST_Hidden, () => true);
            data.GetAchievements().TryUnlock(AchievementId.BE_Lucky, () => true);
            data.GetAchievements().TryUnlock(AchievementId.BE_Tired, () => true);
            TR_UIManager ui = Trunk();
            Open(ui, "Scrn_AA_Top/GrpStats/Btn");
            Open(ui, "Scrn_BA_Stats/GrpAchievements/Btn");

            UIAchievement[] rows = Rows<UIAchievement>(ui, "Scrn_CA_Achievements/Panel/UIAchievementList");
            // The default tab lists the ST game: 12 rows, and its counter reads unlocked/total,
            // here "1/12".
            Assert.Equal(12, rows.Length);
            Assert.Equal("1/12", Get<UILabel>(ui, "Scrn_CA_Achievements/GrpAmount/LblAmount").text);
            UIAchievement hidden = rows.Single(r => r.transform.FindChild("SprtCheck").GetComponent<UISprite>().enabled);
            Assert.Equal("Hide and seek", Text(hidden, "LblTitle"));
            Assert.Equal("HUD_ACH_ST_Hidden", hidden.transform.FindChild("SprtLogo").GetComponent<UISprite>().spriteName);
            // A locked row, such as row 0, draws its title at DisabledAlpha.
            Assert.Equal(UIAchievement.DisabledAlpha, rows[0].transform.FindChild("LblTitle").GetComponent<UILabel>().alpha);

            Tab(ui, "Scrn_CA_Achievements/GameTabs/Tab_BE");
            rows = Rows<UIAchievement>(ui, "Scrn_CA_Achievements/Panel/UIAchievementList");
            // The BE tab rebuilds the list: 11 rows with both BE unlocks checked, "2/11".
            Assert.Equal(11, rows.Length);
            Assert.Equal("2/11", Get<UILabel>(ui, "Scrn_CA_Achievements/GrpAmount/LblAmount").text);
            Assert.Equal(2, rows.Count(r => r.transform.FindChild("SprtCheck").GetComponent<UISprite>().enabled));
        }

        [Fact]
        public void ScoresListEachWorldsLevelsWithThePlayersScoreAndStar()
        {
            GameDataController data = BootWithProfile();
            // Level(0, 1) is world 0's second level, so it fills row 2 of "World 1" with "97%";
            // unscored levels show "-".
            data.StompController.Level(0, 1).Highscore = 97;
            data.StompController.Level(1, 0).Highscore = 40;
            TR_UIManager ui = Trunk();
            Open(ui, "Scrn_AA_Top/GrpStats/Btn");
            Open(ui, "Scrn_BA_Stats/GrpScores/Btn");

            UIScoreEntry[] rows = ScoreRows(ui);
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, rows.Select(r => Text(r, "LblLevelNum")));
            Assert.Equal(new[] { "-", "97%", "-", "-", "-" }, rows.Select(r => Text(r, "LblPlayerScore")));
            // The player's star shows only on a row with a score.
            Assert.True(rows[1].transform.FindChild("UIStarPlayer").GetComponent<UITexture>().enabled);
            Assert.False(rows[0].transform.FindChild("UIStarPlayer").GetComponent<UITexture>().enabled);
            Assert.Equal("World 1", Get<UILabel>(ui, "Scrn_CB_Scores/LblWorld").text);

            Click(Get<UIButtonEvent>(ui, "Scrn_CB_Scores/BtnNextWorld"));
            Assert.Equal("World 2", Get<UILabel>(ui, "Scrn_CB_Scores/LblWorld").text);
            Assert.Equal("40%", Text(ScoreRows(ui)[0], "LblPlayerScore"));
            // Two Prev clicks from World 2 end on World 1, so paging does not go below the first
            // world.
            Click(Get<UIButtonEvent>(ui, "Scrn_CB_Scores/BtnPrevWorld"));
            Click(Get<UIButtonEvent>(ui, "Scrn_CB_Scores/BtnPrevWorld"));
            Assert.Equal("World 1", Get<UILabel>(ui, "Scrn_CB_Scores/LblWorld").text);

            Tab(ui, "Scrn_CB_Scores/GameTabs/Tab_BE");
            // The BE tab has 10 levels, and its scores are separate from ST's, so row 1 reads "-".
            Assert.Equal(10, ScoreRows(ui).Length);
            Assert.Equal("-", Text(ScoreRows(ui)[1], "LblPlayerScore"));
        }

        [Fact]
        public void TheOtherScoreIsTheBestOtherProfilesInEachGame()
        {
            GameDataController data = BootWithProfile();
            // BE addresses its first level as World(1).Level(1) while the other games use Level(0,
            // 0); each setter fills entry 0 of GetScoreEntries(game, 1).
            System.Action<int>[] setLevel1 = {
                s => data.BrokenEngineController.World(1).Level(1).Highscore = (ushort)s,
                s => data.ChefController.Level(0, 0).Highscore = (ushort)s,
                s => data.StompController.Level(0, 0).Highscore = (ushort)s,
                s => data.EdisonController.Level(0, 0).Highscore = (ushort)s };
            EnchGameId[] games = { EnchGameId.BE, EnchGameId.CH, EnchGameId.ST, EnchGameId.ED };
            data.CreateAccount(1, "Bob");
            // The setters after each CreateAccount write into that new account's data.
            foreach (var set in setLevel1) set(95);
            data.CreateAccount(2, "Cid");
            foreach (var set in setLevel1) set(80);
            data.SwitchAccount(0);
            foreach (var set in setLevel1) set(85);

            foreach (EnchGameId game in games)
            {
                var first = data.GetScoreEntries(game, 1)[0];
                // From account 0 with 85, the best other profile is Bob with 95, above Cid's 80.
                Assert.Equal((85, 95, "Bob"), (first.PlayerScore, first.OtherScore, first.OtherName));
                // An entry no other profile has scored gives 0 as the other score.
                Assert.Equal(0, data.GetScoreEntries(game, 1)[1].OtherScore);
            }
            data.SwitchAccount(1);
            foreach (EnchGameId game in games)
            {
                var first = data.GetScoreEntries(game, 1)[0];
                // From Bob's account (95), the best other is 85 from "Ann" rather than Cid's 80.
                Assert.Equal((95, 85, "Ann"), (first.PlayerScore, first.OtherScore, first.OtherName));
            }
            // Reading score entries leaves the active account unchanged.
            Assert.Equal(1, data.ActiveAccount);

            // On the scores screen the better of the two scores takes the winning colour.
            data.SwitchAccount(0);
            TR_UIManager ui = Trunk();
            Open(ui, "Scrn_AA_Top/GrpStats/Btn");
            Open(ui, "Scrn_BA_Stats/GrpScores/Btn");
            UIScoreEntry row = ScoreRows(ui)[0];
            Assert.Equal(("85%", "95%", "Bob"), (Text(row, "LblPlayerScore"), Text(row, "LblOtherScore"), Text(row, "LblOtherName")));
            // 95 beats 85, so the other score takes ClrWinScore and the player's score stays
            // white.
            Assert.Equal(row.ClrWinScore, row.transform.FindChild("LblOtherScore").GetComponent<UILabel>().color);
            Assert.Equal(Color.white, row.transform.FindChild("LblPlayerScore").GetComponent<UILabel>().color);
            // A row with no other score shows an empty name.
            Assert.Equal("", Text(ScoreRows(ui)[1], "LblOtherName"));
            Assert.Equal(0, data.ActiveAccount);
        }

        [Fact]
        public void RewardsListEachRoomsRewardsUnlockedOrNot()
        {
            GameDataController data = BootWithProfile();
            data.GetAchievements().TryUnlock(AchievementId.BE_Finished, () => true);
            TR_UIManager ui = Trunk();
            Open(ui, "Scrn_AA_Top/GrpStats/Btn");
            Open(ui, "Scrn_BA_Stats/GrpTrophies/Btn");

            UIRewardEntry[] rows = Rows<UIRewardEntry>(ui, "Scrn_CC_Rewards/Panel/UIRewardList");
            // The default tab is the Hall room, one row per Hall reward.
            Assert.Equal(data.AccountGlobalController.RoomListController.Room(RoomId.Hall).Rewards.Count, rows.Length);
            // The unlocked BE_Finished gives the first reward its name and check; locked rewards
            // read "??????".
            Assert.Equal("Reward: Engine repaired", Text(rows[0], "LblRewardName"));
            Assert.True(rows[0].transform.FindChild("SprtCheck").GetComponent<UISprite>().enabled);
            Assert.Equal("??????", Text(rows[1], "LblRewardName"));
            Assert.False(rows[1].transform.FindChild("SprtCheck").GetComponent<UISprite>().enabled);

            Tab(ui, "Scrn_CC_Rewards/RoomTabs/Btn_Garden");
            rows = Rows<UIRewardEntry>(ui, "Scrn_CC_Rewards/Panel/UIRewardList");
            Assert.Equal(5, rows.Length);
            // Garden rows take their titles from the localized achievement key, and all five are
            // still locked.
            Assert.Equal(Localization.Localize("ACH_BE_BeesKiller"), Text(rows[0], "LblTitle"));
            Assert.All(rows, r => Assert.Equal("??????", Text(r, "LblRewardName")));
        }

        [Fact]
        public void AFoundPieceIsPlacedOnItsSlotAndSavedAndAPieceIsBoughtForGears()
        {
            GameDataController data = BootWithProfile(gears: 3);
            PuzzleController puzzles = data.AccountGlobalController.PuzzleController;
            puzzles.Pieces[8].State = PuzzlePieceState.AvailableNew;     // puzzle 1, position 2
            TR_UIManager ui = Trunk();
            Open(ui, "Scrn_AA_Top/GrpPuzzle/Btn");
            Assert.Equal("Puzzle 1", Get<UILabel>(ui, "Scrn_Puzzle/LblPuzzle").text);
            // Only the piece made available is listed.
            Assert.Single(Pieces(ui));

            // Slot 3 is the wrong position, so the piece stays listed, though viewing it turns
            // AvailableNew into AvailableStandard.
            Drag(ui, Pieces(ui)[0], 3);
            Assert.Equal(PuzzlePieceState.AvailableStandard, puzzles.Pieces[8].State);
            Assert.Single(Pieces(ui));
            Drag(ui, Pieces(ui)[0], 2);
            Assert.Empty(Pieces(ui));
            // Placing the piece on slot 2 enables that slot's renderer with puzzle 1's material
            // and empties the list.
            Assert.True(Get<Renderer>(ui, "Scrn_Puzzle/Board/Slot2").enabled);
            Assert.Equal(UIPuzzleHelper.Instance.PuzzleMaterials[1], Get<Renderer>(ui, "Scrn_Puzzle/Board/Slot2").sharedMaterial);
            // Reloading save data shows the piece stored as Placed, with board 0 linked to puzzle
            // 1.
            SaveDataController.Instance.Load();
            Assert.Equal(PuzzlePieceState.Placed, puzzles.Pieces[8].State);
            Assert.Equal(1, puzzles.GetPuzzleIndexFromSlot(0));

            Click(Get<UIButtonEvent>(ui, "Scrn_Puzzle/Panel/UIPuzzleList/BuyPiece/BtnBuy"));
            Assert.True(Screen(ui, "Scrn_Puzzle/ScrnBuy").activeSelf);
            // The first purchase costs 1 gear: 3 gears become 2, one piece is added and the next
            // price shows 2.
            Assert.Equal("1", Get<UILabel>(ui, "Scrn_Puzzle/ScrnBuy/LblBuyAmount").text);
            Click(Get<UIButtonEvent>(ui, "Scrn_Puzzle/ScrnBuy/BtnBuyConfirm"));
            Assert.False(Screen(ui, "Scrn_Puzzle/ScrnBuy").activeSelf);
            Assert.Single(Pieces(ui));
            Assert.Equal("2", Get<UILabel>(ui, "Scrn_Puzzle/LblTotalGears").text);
            Assert.Equal("2", Get<UILabel>(ui, "Scrn_Puzzle/Panel/UIPuzzleList/BuyPiece/LblCost").text);
            SaveDataController.Instance.Load();
            Assert.Equal(2, data.AccountGlobalController.Gears());
            Assert.Equal(1, SaveDataController.Instance.PuzzlePiecesBought);

            Click(Get<UIButtonEvent>(ui, "Scrn_Puzzle/Panel/UIPuzzleList/BuyPiece/BtnBuy"));
            Click(Get<UIButtonEvent>(ui, "Scrn_Puzzle/ScrnBuy/BtnBuyConfirm"));
            // The second purchase spends both remaining gears and raises the price to 5.
            Assert.Equal("5", Get<UILabel>(ui, "Scrn_Puzzle/Panel/UIPuzzleList/BuyPiece/LblCost").text);
            // With 0 gears against a price of 5 the buy dialog stays closed, and gears, the
            // purchase count and the list are unchanged.
            Click(Get<UIButtonEvent>(ui, "Scrn_Puzzle/Panel/UIPuzzleList/BuyPiece/BtnBuy"));   // 0 gears for 5
            Assert.False(Screen(ui, "Scrn_Puzzle/ScrnBuy").activeSelf);
            Assert.Equal((0, 2, 2), (data.AccountGlobalController.Gears(), (int)SaveDataController.Instance.PuzzlePiecesBought, Pieces(ui).Length));
        }

        [Fact]
        public void APieceFitsOnlyItsOwnPositionOnTheBoardOfItsPuzzle()
        {
            GameDataController data = BootWithProfile();
            PuzzleController puzzles = data.AccountGlobalController.PuzzleController;
            PuzzlePieceController piece = puzzles.Pieces[8];                  // puzzle 1, position 2
            // CanPlacePiece(piece, board, position) accepts the piece's own position 2 on a board
            // that holds no puzzle yet.
            Assert.True(puzzles.CanPlacePiece(piece, 0, 2));                  // an empty board
            Assert.False(puzzles.CanPlacePiece(piece, 0, 3));                 // another position
            puzzles.LinkPuzzleIndexWithSlot(1, 4);
            // Once puzzle 1 is linked to board 4, only board 4 accepts its pieces.
            Assert.False(puzzles.CanPlacePiece(piece, 0, 2));                 // its puzzle is on another board
            Assert.True(puzzles.CanPlacePiece(piece, 4, 2));                  // the board of its puzzle
            puzzles.LinkPuzzleIndexWithSlot(5, 6);
            Assert.False(puzzles.CanPlacePiece(piece, 6, 2));                 // the board of another puzzle
        }

        [Fact]
        public void PiecesCostMoreEachPurchaseUntilTwelveAreBought()
        {
            GameDataController data = BootWithProfile(gears: 413);
            PuzzleController puzzles = data.AccountGlobalController.PuzzleController;
            var prices = new System.Collections.Generic.List<int>();
            // PiecePrice returns -1 once no more pieces can be bought, which ends the loop.
            while (puzzles.PiecePrice() != -1)
            {
                prices.Add(puzzles.PiecePrice());
                puzzles.BuyPiece();
            }
            // 413 gears is exactly the sum of the twelve prices (1 + 2 + 5 + ... + 80 + 100), so
            // the loop ends with 0 gears and 12 pieces available.
            Assert.Equal(new[] { 1, 2, 5, 10, 15, 20, 30, 40, 50, 60, 80, 100 }, prices);
            Assert.Equal(0, data.AccountGlobalController.Gears());
            Assert.Equal(12, puzzles.GetPiecesAvailable().Count);
        }
    }
}
