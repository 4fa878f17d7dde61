// Stand-in for UnityEngine.Resources, TextAsset, AssetBundle and AsyncOperation (Unity engine, not
// available here). Text assets are files under the Resources folder (<path>.bytes, .txt, .xml ...);
// prefabs and other assets are objects the start registers under a resource path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static string _folder;
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, TextAsset> _texts = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] _textExtensions = { ".bytes", ".txt", ".xml", ".json", ".csv", ".htm", ".html" };

        // the folder of the text assets (default <Application.dataPath>/Resources)
        public static string folder
        {
            get { return _folder ?? Path.Combine(Application.dataPath, "Resources"); }
            set { _folder = value; _texts.Clear(); }
        }

        // Registers an asset under a resource path ("ShopItemInfo/101"). A GameObject becomes a prefab
        // template: no messages, not found by Find; Instantiate makes live copies. Build a prefab
        // inside EngineLoop.Build (or register it before adding scripts) so that it never wakes.
        public static void Register(string path, Object asset)
        {
            _assets[path] = asset;
            GameObject go = asset as GameObject;
            if (go == null) return;
            go._asset = true;
            EngineLoop.RefreshTree(go);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            Object o;
            if (_assets.TryGetValue(path, out o) && o != null && type.IsInstanceOfType(o)) return o;
            return type.IsAssignableFrom(typeof(TextAsset)) ? LoadText(path) : null;
        }

        static TextAsset LoadText(string path)
        {
            TextAsset t;
            if (_texts.TryGetValue(path, out t)) return t;
            foreach (string ext in _textExtensions)
            {
                string file = Path.Combine(folder, path + ext);
                if (File.Exists(file)) return _texts[path] = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
            }
            return null;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        // everything registered or stored at the path and below it, ordered by path
        public static Object[] LoadAll(string path, Type type)
        {
            string prefix = path.TrimEnd('/') + "/";
            SortedDictionary<string, Object> found = new SortedDictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, Object> kv in _assets)
                if ((kv.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || kv.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    && kv.Value != null && type.IsInstanceOfType(kv.Value)) found[kv.Key] = kv.Value;
            string dir = Path.Combine(folder, path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    string rel = Path.GetRelativePath(folder, file).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    if (!found.ContainsKey(rel) && Array.IndexOf(_textExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                        found[rel] = LoadText(rel);
                }
            return new List<Object>(found.Values).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }

        internal static void Reset()
        {
            _assets.Clear();
            _texts.Clear();
            _folder = null;
        }
    }

    // a text or binary file under Resources; text is the UTF-8 decoding (a byte-order mark stays in it)
    public class TextAsset : Object
    {
        byte[] _bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(_bytes); } }
        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return text; }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get { return null; } }
        public Object Load(string name) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    // the progress of a scene load or an unload; a coroutine can yield it
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation = true;
        internal void Finish() { isDone = true; }
    }
}
