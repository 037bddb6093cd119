// Stand-in for UnityEngine.Application (Unity engine, not in the repo): data folders (the host may set
// persistentDataPath), level loading through StandIn.Scenes, Quit raising OnApplicationQuit, the network state the host sets, the URLs the game opens.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataFolder;

        public static event Action quitting;

        static Application()
        {
            Engine.ResetStatics += () => { StandInReachability = NetworkReachability.NotReachable; StandInOpenedUrls.Clear(); };
        }

        /// <summary>
        /// This is read-only in Unity, where it is a platform folder. Here the host may set it, and
        /// otherwise it is a PersistentData folder under the current directory, created on every
        /// read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = dataFolder ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataFolder = value; }
        }
        /// <summary>
        /// Unity returns the game's data folder; here it is the app's base directory.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>
        /// Fixed here; Unity returns the build's version.
        /// </summary>
        public static string version => "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        // Stand-in only: the network the host gives the game; offline unless a test sets it.
        public static NetworkReachability StandInReachability = NetworkReachability.NotReachable;
        public static NetworkReachability internetReachability => StandInReachability;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        // Stand-in only: every URL the game asked the system to open, in order.
        public static readonly System.Collections.Generic.List<string> StandInOpenedUrls = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Nothing is opened here, while Unity hands the URL to the system.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); StandInOpenedUrls.Add(url); }

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            quitting?.Invoke();
        }

        public static string loadedLevelName => Engine.loadedLevelName;
        public static bool isLoadingLevel => Engine.IsLoading;
        public static void LoadLevel(string name) { Engine.RequestLoad(name, false, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, false, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(name, true, true); }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }


    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName, mode == LoadSceneMode.Additive, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.RequestLoad(sceneName, mode == LoadSceneMode.Additive, true);
        }
    }
}
