/*
 * Checks boot and the profile save data. Boot adds the boot scene's three objects and returns the
 * GameDataController held by DataController; the tests then create, rename, switch, clear and
 * delete profiles on it. Persistence is checked by constructing a new GameDataController, which
 * reads the saved state afresh. So a value asserted on that reread object came through the save,
 * not from the first object's memory.
 */
using Norlera.Controller;
using UnityEngine;
using Xunit;

namespace Norlera.Tests
{
    /// <summary>The boot scene and the profiles in the save data.</summary>
    public class BootTests : SceneTest
    {
        /// <summary>The boot scene's objects, as the Player creates them.</summary>
        internal static GameDataController Boot()
        {
            // The returned data is read through DataController.Instance, so the DataController
            // added here must have set Instance by the time Add returns.
            Add<DataController>("DataController");
            Add<GL_Loading>("GL_Loading");
            Add<STORE_BuyManager>("STORE_BuyManager");
            return DataController.Instance.GameData;
        }

        [Fact]
        public void BootLoadsTheLevelFilesAndGardenMenu()
        {
            Boot();
            // The boot object is pointed at the garden menu, and two frames are enough for the
            // scene load asserted below.
            Add<GL_Boot>("GL_Boot").levelName = Scenes_Ench.garden_menu;
            UnityHost.Frames(2);

            Assert.Equal("garden_menu", Application.loadedLevelName);
            GameDataController data = DataController.Instance.GameData;
            Assert.True(DataController.Instance.IsReady);
            // The counts pin the level files: 3 Broken Engine worlds of 10 levels each, 35 Chef
            // levels, and 15 each for Edison and Stomp.
            Assert.Equal(3, data.BrokenEngineController.Worlds.Count);
            Assert.All(data.BrokenEngineController.Worlds, w => Assert.Equal(10, w.Levels.Count));
            Assert.Equal(35, data.ChefController.Levels.Count);
            Assert.Equal(15, data.EdisonController.Levels.Count);
            Assert.Equal(15, data.StompController.Levels.Count);
            Assert.NotEmpty(data.BrokenEngineController.Upgrades);
            Assert.NotEmpty(data.ChefController.Upgrades);
            Assert.NotEmpty(data.EdisonController.Upgrades);
            Assert.NotEmpty(data.StompController.Upgrades);
        }

        [Fact]
        public void AProfileIsCreatedSavedAndReadBack()
        {
            GameDataController data = Boot();
            // The pack is bought before any profile exists. The reread below finds exactly
            // GEARS_PACK gears in slot 2, so the purchase is credited to the profile created next.
            STORE_BuyManager.Instance.BuyPack();
            data.CreateAccount(2, "Ann");

            // No SaveData call comes before this reread, so CreateAccount has to save on its own
            // for these assertions to hold; the new profile also becomes the active one.
            var reread = new GameDataController();
            Assert.True(reread.AccountGlobalController.IsTaken(2));
            Assert.False(reread.AccountGlobalController.IsTaken(0));
            Assert.Equal("Ann", reread.AccountGlobalController.GetAccountName(2));
            Assert.Equal(2, reread.ActiveAccount);
            Assert.Equal(STORE_BuyManager.GEARS_PACK, reread.AccountGlobalController.Gears(2));
        }

        [Fact]
        public void RenameSwitchClearAndDeleteDoWhatTheySay()
        {
            GameDataController data = Boot();
            data.CreateAccount(0, "Ann");
            data.CreateAccount(1, "Bob");

            data.AccountGlobalController.SetAccountName(1, "Rob");
            data.SwitchAccount(0);
            // Renaming and switching are saved explicitly before the reread.
            data.SaveData();
            var reread = new GameDataController();
            Assert.Equal("Rob", reread.AccountGlobalController.GetAccountName(1));
            Assert.Equal(0, reread.ActiveAccount);

            // Clearing slot 1 on the reread object and reading again frees only that slot.
            // DeleteData below then frees slot 0 as well.
            reread.ClearAccount(1);
            reread = new GameDataController();
            Assert.False(reread.AccountGlobalController.IsTaken(1));
            Assert.True(reread.AccountGlobalController.IsTaken(0));

            reread.DeleteData();
            reread = new GameDataController();
            Assert.False(reread.AccountGlobalController.IsTaken(0));
        }

        [Fact]
        public void LevelProgressIsKeptPerAccountAndPerLevel()
        {
            GameDataController data = Boot();
            data.CreateAccount(0, "Ann");
            data.CreateAccount(1, "Bob");
            var levels = data.ChefController.Levels;
            ChefLevelController day2level3 = levels.Find(l => l.Day == 2 && l.Number == 3);

            data.SwitchAccount(0);
            // Highscore on the shared level object belongs to the active profile: 500 written
            // under profile 0 reads as 0 once profile 1 is active. GetHighscore(0) below reads
            // profile 0's value by index.
            day2level3.Highscore = 500;
            data.SwitchAccount(1);
            Assert.Equal(0, day2level3.Highscore);
            data.SaveData();

            var reread = new GameDataController();
            Assert.Equal(500, reread.ChefController.Levels.Find(l => l.Day == 2 && l.Number == 3).GetHighscore(0));
            // Every other Chef level keeps 0 for profile 0, so the score went to the one level
            // only.
            Assert.All(reread.ChefController.Levels.FindAll(l => l.Day != 2 || l.Number != 3), l => Assert.Equal(0, l.GetHighscore(0)));
        }

        [Fact]
        public void AfterASwitchEachGamesAchievementsFollowTheActiveProfilesOwnSave()
        {
            GameDataController data = Boot();
            // Sets each game's goal counter in the active profile's save: 4000 energy, 50 flies,
            // 10 head crashes and a score of 100 on the first three Stomp levels.
            System.Action reachTheGoals = () =>
            {
                SaveDataController.Instance.BrokenEngine().EnergyWon = 4000;    // 200 wrenches of 20
                SaveDataController.Instance.Chef().TotalFliesKilled = 50;
                SaveDataController.Instance.Edison().TotalHeadCrashes = 10;
                for (int i = 0; i < 3; i++) data.StompController.Levels[i].Highscore = 100;
            };
            data.CreateAccount(0, "Fay");
            data.BrokenEngineController.SetCurrentSelection(1, 1);
            BrokenEngineScenes.LevelScene();                           // its start builds the BE checks; BE_Survive counts in its wrenches
            reachTheGoals();
            // The goals are reached and each game started under the first profile; the second
            // profile created next has none of that progress.
            data.ChefController.StartLevel();
            data.EdisonController.StartLevel();
            data.StompController.StartLevel();

            data.CreateAccount(1, "Gus");
            // Each game's realtime check is paired with the one achievement whose goal
            // reachTheGoals meets.
            var checks = new (System.Action<AchievementId> check, AchievementId id)[] {
                (data.BrokenEngineController.CheckRealtimeAchievement, AchievementId.BE_Survive),
                (data.ChefController.CheckRealtimeAchievement, AchievementId.CH_FlyKiller),
                (data.EdisonController.CheckRealtimeAchievement, AchievementId.ED_CrashHead),
                (data.StompController.CheckRealtimeAchievement, AchievementId.ST_CompleteThree),
            };
            // Run right after the new profile is created, no check unlocks, because each reads
            // that profile's empty save. Once the same goals are reached again under it, every
            // check unlocks.
            foreach (var c in checks) c.check(c.id);
            Assert.All(checks, c => Assert.False(data.AccountGlobalController.AchievementListController.Achievement(c.id).AchievementUnlocked()));

            reachTheGoals();
            foreach (var c in checks) c.check(c.id);
            Assert.All(checks, c => Assert.True(data.AccountGlobalController.AchievementListController.Achievement(c.id).AchievementUnlocked()));
        }

        [Fact]
        public void ASlotThatDoesNotLoadIsFreeAndTheOthersStay()
        {
            GameDataController data = Boot();
            data.CreateAccount(0, "Ann");
            data.CreateAccount(1, "Bob");
            // Overwrites slot 1's save, under the key made of PPID_Account and the slot number,
            // with text that is not Base64.
            PlayerPrefs.SetString(SaveDataController.PPID_Account + 1, "not base64 data");

            var reread = new GameDataController();
            Assert.True(reread.AccountGlobalController.IsTaken(0));
            Assert.False(reread.AccountGlobalController.IsTaken(1));
            // Slot 1 was created last and so was active. With it unreadable, the active account is
            // -1 rather than the remaining slot 0.
            Assert.Equal(-1, reread.ActiveAccount);
        }
    }
}
