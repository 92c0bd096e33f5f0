// The start: does Unity's part for the boot scene. It creates the boot objects, runs frames until
// GL_Boot has loaded garden_menu, then prints the scene loaded and the profiles in the save data.
// With a name as argument it first creates a profile of that name in the first free slot, as the
// profiles screen does.
using System;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        UnityHost.Reset(UnityHost.DataFolder);

        new GameObject("DataController").AddComponent<DataController>();
        new GameObject("GL_Loading").AddComponent<GL_Loading>();
        new GameObject("STORE_BuyManager").AddComponent<STORE_BuyManager>();
        new GameObject("GL_Boot").AddComponent<GL_Boot>().levelName = Scenes_Ench.garden_menu;

        for (int i = 0; i < 100 && Application.loadedLevelName != "garden_menu"; i++)
            UnityHost.Frame();
        Console.WriteLine("scene: " + Application.loadedLevelName);

        GameDataController data = DataController.Instance.GameData;
        if (args.Length > 0)
        {
            int slot;
            for (slot = 0; slot < 5 && data.AccountGlobalController.IsTaken(slot); slot++) { }
            if (slot == 5)
            {
                Console.WriteLine("no free profile slot");
                return 1;
            }
            data.CreateAccount(slot, args[0]);
        }

        for (int i = 0; i < 5; i++)
        {
            Console.WriteLine("profile " + i + ": " + (data.AccountGlobalController.IsTaken(i)
                ? data.AccountGlobalController.GetAccountName(i) + ", " + data.AccountGlobalController.Gears(i) + " gears"
                  + (data.ActiveAccount == i ? " (active)" : "")
                : "free"));
        }
        return Application.loadedLevelName == "garden_menu" ? 0 : 1;
    }
}
