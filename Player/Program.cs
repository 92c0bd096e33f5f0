// The start: does Unity's part for the boot scene. It creates the boot objects, runs frames until
// GL_Boot has loaded garden_menu, then prints the scene loaded and the profiles in the save data.
using System;
using Norlera.Controller;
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
        return Application.loadedLevelName == "garden_menu" ? 0 : 1;
    }
}
