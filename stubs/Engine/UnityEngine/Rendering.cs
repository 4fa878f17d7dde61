// Stand-in for Unity's rendering parts (Material, Shader, Renderer, MeshRenderer, SkinnedMeshRenderer,
// TrailRenderer, TextMesh, GUIText, GUI, Gizmos; Unity engine, not available here): they hold what the
// game sets and draw nothing. A renderer's `material` is its own copy of the shared one, made on first
// access as Unity does; a renderer with no material gets a blank one (missing art is a blank placeholder).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            if (!_found.TryGetValue(name, out s)) { s = new Shader(); s.name = name; _found[name] = s; }
            return s;
        }
    }

    public class Material : Object
    {
        // one entry per property and kind; a List, so that Instantiate gives the copy its own
        struct Prop { public string name; public int kind; public Color color; public Texture texture; public Vector2 vector; }
        const int ColorKind = 0, TextureKind = 1, ScaleKind = 2, OffsetKind = 3;
        List<Prop> _props = new List<Prop>();

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; _props = new List<Prop>(source._props); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { int i = Find("_MainTex", ScaleKind); return i < 0 ? new Vector2(1f, 1f) : _props[i].vector; } set { SetTextureScale("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { int i = Find("_MainTex", OffsetKind); return i < 0 ? Vector2.zero : _props[i].vector; } set { SetTextureOffset("_MainTex", value); } }

        // an unset colour reads white, the default of the shaders' colour properties
        public Color GetColor(string propertyName) { int i = Find(propertyName, ColorKind); return i < 0 ? Color.white : _props[i].color; }
        public void SetColor(string propertyName, Color color) { Set(new Prop { name = propertyName, kind = ColorKind, color = color }); }
        public Texture GetTexture(string propertyName) { int i = Find(propertyName, TextureKind); return i < 0 ? null : _props[i].texture; }
        public void SetTexture(string propertyName, Texture texture) { Set(new Prop { name = propertyName, kind = TextureKind, texture = texture }); }
        public void SetTextureScale(string propertyName, Vector2 scale) { Set(new Prop { name = propertyName, kind = ScaleKind, vector = scale }); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { Set(new Prop { name = propertyName, kind = OffsetKind, vector = offset }); }

        int Find(string name, int kind) { return _props.FindIndex(p => p.kind == kind && p.name == name); }
        void Set(Prop p) { int i = Find(p.name, p.kind); if (i < 0) _props.Add(p); else _props[i] = p; }
    }

    public class Renderer : Component
    {
        Material[] _materials = new Material[0];
        bool _instanced;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; _instanced = false; }
        }
        public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = (Material[])value.Clone(); _instanced = false; } }

        // a material set here is the renderer's own: no copy is made of it later
        public Material material
        {
            get { Instance(); return _materials[0]; }
            set { sharedMaterial = value; _instanced = true; }
        }
        public Material[] materials { get { Instance(); return (Material[])_materials.Clone(); } set { sharedMaterials = value; _instanced = true; } }

        void Instance()
        {
            if (_materials.Length == 0) _materials = new Material[1];
            if (_instanced) return;
            for (int i = 0; i < _materials.Length; i++)
            {
                Material m = _materials[i] != null ? new Material(_materials[i]) : new Material((Shader)null);
                m.name = (_materials[i] != null ? _materials[i].name : "Default-Material") + " (Instance)";
                _materials[i] = m;
            }
            _instanced = true;
        }

        // a clone shares its source's materials until it makes its own copy
        internal override void EngineAfterClone() { _instanced = false; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;
    }

    public sealed class TrailRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class GUIText : Behaviour
    {
        public string text = "";
    }

    // immediate-mode GUI: nothing is drawn
    public class GUI
    {
        public static Color color = Color.white;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public sealed class Gizmos
    {
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
