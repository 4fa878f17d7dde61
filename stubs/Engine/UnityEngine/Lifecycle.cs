// Stand-in for the Unity object lifecycle (Unity engine, not available here): Instantiate, Destroy,
// DontDestroyOnLoad, FindObjectOfType(s), GameObject.Find and SendMessage/BroadcastMessage.
// Prefab templates registered with Resources and scene placeholders are never found.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Object
    {
        internal void NewId() { _instanceId = _nextId++; }

        public static Object Instantiate(Object original) { return SceneData.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return SceneData.Clone(original, position, rotation); }

        // takes effect at the end of the frame (after the delay in scaled game time)
        public static void Destroy(Object obj) { EngineLoop.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { EngineLoop.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { EngineLoop.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so the object is always destroyed. Unity refuses to
        /// destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineLoop.DestroyNow(obj); }

        // the object's root GameObject survives scene loads
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target)._gameObject;
            if (go != null) go.transform.root.gameObject._ddol = true;
        }

        // live objects on active GameObjects, in creation order
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in GameObject._all)
            {
                if (go._destroyed || !go.activeInHierarchy || EngineLoop.IsHidden(go)) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go._components)
                    if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    public sealed partial class GameObject
    {
        partial void OnActiveChanged(bool value) { EngineLoop.RefreshTree(this); }
        partial void OnComponentAdded(Component c) { EngineLoop.ComponentAdded(c); }

        // an active GameObject by name, or by a path of names ("a/b/c"; "/a/b" starts at a root)
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in GameObject._all)
            {
                if (go._destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy || EngineLoop.IsHidden(go)) continue;
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i]) break;
                }
                if (i < 0 && (!rooted || t.parent == null)) return go;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        // calls the method on every script of this GameObject that has it (with the value when it
        // takes one); an inactive GameObject gets nothing
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (!_destroyed && activeInHierarchy)
                foreach (Component c in _components.ToArray())
                    if (c is MonoBehaviour && !c._destroyed && EngineLoop.HasMessage(c, methodName, value, true))
                    {
                        received = true;
                        EngineLoop.CallMessage(c, methodName, value, true);
                    }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        // SendMessage to this GameObject and every active one below it
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            List<GameObject> tree = new List<GameObject>();
            Collect(this, tree);
            foreach (GameObject go in tree)
                foreach (Component c in go._components.ToArray())
                    if (c is MonoBehaviour && !c._destroyed && !go._destroyed && EngineLoop.HasMessage(c, methodName, value, true))
                    {
                        received = true;
                        EngineLoop.CallMessage(c, methodName, value, true);
                    }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            if (go._destroyed || !go.activeInHierarchy) return;
            tree.Add(go);
            foreach (Transform t in go.transform._children) Collect(t.gameObject, tree);
        }
    }
}
