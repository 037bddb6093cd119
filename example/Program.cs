// The start: plays the Unity player's part. It builds the game's first scene as the scene would hold
// it (a UI camera, the EasyTouch object, RootObjects and StartLoadingComponent), loads it, and runs
// frames until Application.Quit or the given number of seconds of game time has passed.
//   dotnet run --project example -- [seconds=10] [data folder=./PersistentData]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using HedgehogTeam.EasyTouch;
using PRIRATIX;
using UnityEngine;

static class Program
{
    const string FirstScene = "Start";

    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        StandIn.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        Application.persistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "PersistentData", "Game");

        bool quit = false;
        Application.quitting += () => quit = true;
        StandIn.Scenes[FirstScene] = BuildFirstScene;
        UnityEngine.SceneManagement.SceneManager.LoadScene(FirstScene);
        while (!quit && Time.time < seconds)
        {
            StandIn.Frame();
        }
        return 0;
    }

    static void BuildFirstScene()
    {
        var camera = new GameObject("UI Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographic = true;
        camera.AddComponent<UICamera>();

        var touch = new GameObject("EasyTouch");
        touch.AddComponent<EasyTouch>();

        var start = new GameObject("StartLoading");
        var roots = start.AddComponent<RootObjects>();
        start.AddComponent<StartLoadingComponent>();
        roots.SceneName = FirstScene;
        roots.Root_Objects = new List<Transform> { camera.transform, touch.transform, start.transform };
    }
}
