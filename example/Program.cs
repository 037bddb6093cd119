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
        if (!quit)
        {
            // The time is up: the player closes the window, which sends OnApplicationQuit.
            Application.Quit();
        }
        return 0;
    }

    // The host's observer: reports before and after the game's own Update of each frame.
    class BootReport : MonoBehaviour
    {
        void Update() { Report(); }
        void LateUpdate() { Report(); }
    }

    // What the boot has done so far, read off the game's own objects.
    static readonly HashSet<object> reported = new HashSet<object>();
    static List<LoadingAction> lastSteps = new List<LoadingAction>();
    static string language;

    static void Report()
    {
        foreach (Transform singleton in PRIRATIX.SceneManager.GetSingletonsRoot().transform)
        {
            if (reported.Add(singleton.gameObject)) Console.WriteLine("[start] singleton created: " + singleton.name);
        }
        gzApplicationParams settings = UnityEngine.Object.FindObjectOfType<gzApplicationParams>();
        if (settings != null && reported.Add(settings))
        {
            Console.WriteLine("[start] settings loaded: gamepad " + settings.IsGamepadEnabled + ", pause panel " + settings.IsGlobalPausePanel
                + ", save folder " + gzApplication.GetAppSaveDataPath());
        }
        LoadingManager loading = UnityEngine.Object.FindObjectOfType<LoadingManager>();
        if (loading != null)
        {
            var steps = new List<LoadingAction>((List<LoadingAction>)typeof(LoadingManager)
                .GetField("actions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(loading));
            foreach (LoadingAction step in lastSteps)
            {
                if (!steps.Contains(step)) Console.WriteLine("[start] loading step run: " + step.GetType().Name);
            }
            lastSteps = steps;
        }
        if (settings != null && I2.Loc.LocalizationManager.CurrentLanguage != language)
        {
            language = I2.Loc.LocalizationManager.CurrentLanguage;
            Console.WriteLine("[start] language: " + language);
        }
    }

    static void BuildFirstScene()
    {
        new GameObject("Boot report").AddComponent<BootReport>();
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
