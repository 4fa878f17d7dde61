// Stand-in for Unity's serialization of scene and prefab data (Unity engine, not available here):
// Instantiate's copy of a GameObject tree, and the defaults the deserializer would give fields that
// the start (which builds scenes in code) leaves unset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SceneData
    {
        static readonly Assembly _engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- Instantiate

        // Clones the GameObject tree of original (or original's GameObject, answering the matching
        // component). Every field is copied: Object references into the tree are remapped, arrays,
        // Lists and [Serializable] class values copied; other objects (dictionaries, delegates ...)
        // are shared for the engine's own components (EngineAfterClone rebuilds them) and, as Unity
        // does not serialize them, left as the new script's constructor made them for the game's.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original)._gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                Object copy = (Object)New(original.GetType());
                CopyFields(original, copy, map);
                copy.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            EngineLoop.Hold();
            try
            {
                List<Component> made = new List<Component>(), from = new List<Component>();
                GameObject root = CloneTree(src, map, made, from);
                for (int i = 0; i < made.Count; i++) CopyFields(from[i], made[i], map);
                root.name = src.name + "(Clone)";
                if (position.HasValue) { root.transform.localPosition = position.Value; root.transform.localRotation = rotation.Value; }
                foreach (Component c in made)
                {
                    try { c.EngineAfterClone(); }
                    catch (Exception e) { EngineLoop.Report(e); }
                }
                foreach (Component c in made)
                    if (c is MonoBehaviour) EngineLoop.Refresh((MonoBehaviour)c);
                return (Object)map[original];
            }
            finally { EngineLoop.Release(); }
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> made, List<Component> from)
        {
            GameObject go = new GameObject(src.name);
            go._active = src._active;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            made.Add(go.transform);
            from.Add(src.transform);
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d._gameObject = go;
                go._components.Add(d);
                map[c] = d;
                made.Add(d);
                from.Add(c);
            }
            foreach (Transform t in src.transform._children)
            {
                if (t.gameObject._destroyed) continue;
                Transform ct = CloneTree(t.gameObject, map, made, from).transform;
                ct._parent = go.transform;
                go.transform._children.Add(ct);
            }
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] found;
            if (_fields.TryGetValue(type, out found)) return found;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsDefined(typeof(NoClone), false)) list.Add(f);
            return _fields[type] = list.ToArray();
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                bool keep;
                object v = CopyValue(f.GetValue(src), map, f.DeclaringType.Assembly == _engine, out keep);
                if (!keep) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engineField, out bool keep)
        {
            keep = false;
            if (v == null || v is string) return v;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (t.IsValueType)
            {
                if (IsSerializableData(t)) CopyFields(v, v, map);   // v is a fresh box: copy into it
                return v;
            }
            if (map.TryGetValue(v, out mapped)) return mapped;
            bool k;
            Array a = v as Array;
            if (a != null && a.Rank == 1)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, true, out k), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in (IList)v) n.Add(CopyValue(e, map, true, out k));
                return n;
            }
            if (IsSerializableData(t))
            {
                object n = New(t);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            keep = !engineField;
            return v;
        }

        // a [Serializable] class or struct of the game or the stand-ins (not the framework's own)
        static bool IsSerializableData(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
                && !(t.Namespace ?? "").StartsWith("System") && !t.IsAbstract && !t.IsInterface;
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- scene defaults

        // serialized: public or [SerializeField], not [NonSerialized], not readonly
#pragma warning disable SYSLIB0050 // FieldAttributes.NotSerialized is what [NonSerialized] sets
        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != null && t.Assembly != _engine && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        yield return f;
        }
#pragma warning restore SYSLIB0050

        // what the deserializer gives a field left unset: a null array or List becomes empty, a null
        // [Serializable] class value gets a new instance (and the same inside those, 7 levels deep)
        internal static void ApplyDefaults(object obj, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Serialized(obj.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (!ft.IsValueType && IsSerializableData(ft) && depth < 7) v = New(ft);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (IsSerializableData(ft)) { if (!ft.IsValueType) ApplyDefaults(v, depth + 1); }
                else if (v is IList && !(v is Object))
                {
                    Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType ? ft.GetGenericArguments()[0] : null;
                    if (et == null || et.IsValueType || !IsSerializableData(et)) continue;
                    IList list = (IList)v;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] == null && depth < 7) list[i] = New(et);
                        if (list[i] != null) ApplyDefaults(list[i], depth + 1);
                    }
                }
            }
        }

        // At Awake of a script added while a scene is built: each null serialized field of type
        // GameObject, Transform or a concrete built-in component (Engine assembly, not a script base)
        // gets a blank placeholder GameObject (with that component), as missing art would be in the
        // scene. Placeholders are detached roots, active, never found by Find/FindObjectsOfType,
        // kept by scene loads and destroyed with their owner.
        internal static void FillPlaceholders(MonoBehaviour m)
        {
            foreach (FieldInfo f in Serialized(m.GetType()))
            {
                Type ft = f.FieldType;
                bool builtIn = typeof(Component).IsAssignableFrom(ft) && ft.Assembly == _engine && !ft.IsAbstract
                    && ft != typeof(Component) && ft != typeof(Behaviour) && ft != typeof(MonoBehaviour);
                if ((ft != typeof(GameObject) && !builtIn) || !ReferenceEquals(f.GetValue(m), null)
                    || EngineLoop.keepNull.Contains(f.DeclaringType.Name + "." + f.Name)) continue;
                GameObject p = new GameObject(f.Name);
                p._placeholder = true;
                if (m._placeholders == null) m._placeholders = new List<GameObject>();
                m._placeholders.Add(p);
                f.SetValue(m, ft == typeof(GameObject) ? (object)p : ft == typeof(Transform) ? p.transform : p.AddComponent(ft));
            }
        }
    }
}
