// Stand-in for UnityEngine.Application (Unity engine, not available here): the platform is Android,
// the data folder is the one the start is given; scenes are built in code by the start, which
// registers each by name (RegisterScene), and load at the end of a frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
        Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
    }

    public static partial class Application
    {
        // PlayerPrefs and the device ids live here; the start sets it from its options
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "freekick-data");
        // the player's folder; Resources reads <dataPath>/Resources unless Resources.folder is set
        public static string dataPath = AppContext.BaseDirectory;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool runInBackground;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;

        public static string temporaryCachePath
        {
            get { string p = Path.Combine(persistentDataPath, "cache"); Directory.CreateDirectory(p); return p; }
        }

        // set by Quit; the start ends its run when it sees it
        public static bool isQuitting { get; private set; }
        public static void Quit() { isQuitting = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

        // ---- scenes

        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static string _pendingLevel;
        static AsyncOperation _pendingOperation;
        static bool _loading;

        public static string loadedLevelName { get; private set; }
        public static bool isLoadingLevel { get { return _pendingLevel != null; } }

        // the start registers each scene: build makes its GameObjects (run inside EngineLoop.Build)
        public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

        // At the end of the frame (at once when called between frames): every GameObject not kept by
        // DontDestroyOnLoad is destroyed, then the scene is built.
        public static void LoadLevel(string name) { LoadLevelAsync(name); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            if (!_scenes.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                op.Finish();
                return op;
            }
            _pendingLevel = name;
            _pendingOperation = op;
            if (!EngineLoop.inFrame && !_loading) LoadPendingLevel();
            return op;
        }

        internal static void LoadPendingLevel()
        {
            string name = _pendingLevel;
            AsyncOperation op = _pendingOperation;
            if (name == null || _loading) return;
            _loading = true;
            _pendingLevel = null;
            _pendingOperation = null;
            foreach (GameObject go in GameObject._all.ToArray())
                if (!go._destroyed && go.transform.parent == null && !go._ddol && !go._asset && !go._placeholder)
                    EngineLoop.DestroyNow(go);
            loadedLevelName = name;
            Time._levelLoadTime = Time._time;
            Debug.Log("Loading level " + name);
            try { EngineLoop.Build(_scenes[name]); }
            finally { _loading = false; }
            op.Finish();
        }

        internal static void Reset()
        {
            _scenes.Clear();
            _pendingLevel = null;
            _pendingOperation = null;
            loadedLevelName = null;
            isQuitting = false;
        }
    }
}
