// Stand-in for UnityEngine.Input, Touch, KeyCode, Screen, SystemInfo and iPhoneSettings (Unity engine,
// not available here): an 800x480 Android phone whose keys and touches the start feeds frame by frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public int tapCount { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _nextKeys = new HashSet<KeyCode>(), _keys = new HashSet<KeyCode>();
        static readonly List<Touch> _nextTouches = new List<Touch>();
        static Touch[] _touches = new Touch[0];
        static bool _nextMouse, _mouse;

        // the start's feed: a key pressed in the next frame (GetKeyDown true for that frame)
        public static void PressKey(KeyCode key) { _nextKeys.Add(key); }
        // a touch of the given phase in the next frame; a Began touch also presses mouse button 0
        public static void AddTouch(Vector2 position, TouchPhase phase)
        {
            Touch t = new Touch();
            t.fingerId = _nextTouches.Count; t.position = position; t.phase = phase; t.tapCount = 1;
            _nextTouches.Add(t);
            if (phase == TouchPhase.Began) { _nextMouse = true; mousePosition = position; }
        }
        public static void Tap(Vector2 position) { AddTouch(position, TouchPhase.Began); }

        /// <summary>
        /// Keys and mouse button 0 count only in the frame they were fed. GetKey and GetMouseButton
        /// are true just then, where Unity keeps them true while the key or button is held.
        /// GetKeyUp and GetMouseButtonUp never give true here, where Unity does in the frame of
        /// release.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouse; }
        public static bool GetMouseButton(int button) { return button == 0 && _mouse; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static Touch GetTouch(int index) { return _touches[index]; }

        internal static void BeginFrame()
        {
            _keys.Clear();
            _keys.UnionWith(_nextKeys);
            _nextKeys.Clear();
            _touches = _nextTouches.ToArray();
            _nextTouches.Clear();
            _mouse = _nextMouse;
            _nextMouse = false;
        }

        internal static void EndFrame() { _keys.Clear(); _touches = new Touch[0]; _mouse = false; }

        internal static void Reset() { _nextKeys.Clear(); _nextTouches.Clear(); _nextMouse = false; EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
        public static float dpi = 240f;
        public static int sleepTimeout = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel = "Stand-in Android phone";
        public static string deviceName = "stand-in";
        public static string operatingSystem = "Android OS 4.0.4 / API-15 (stand-in)";

        // 32 hex digits, made once and kept in the data folder, so it is stable per data folder
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device_id");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                // Unity takes this identifier from the device. Here a random GUID is made on the
                // first read, and later reads give it back from the file.
                string id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(file, id);
                return id;
            }
        }
    }

    public static class iPhoneSettings
    {
        public static bool screenCanDarken = true;
    }
}
