// The game scene, built in code as Unity would load it: every GameObject the code finds or holds,
// with its project components and the values the jobs read. Each part of the game builds its own
// objects in its own file (GameScene.*.cs); the core objects are built first and the parts set the
// fields of the core objects that point at theirs. Awake runs once the whole build has returned.
using System;
using UnityEngine;

public static partial class GameScene
{
    // core objects the parts wire into
    public static GameManager gm;
    public static Constants constants;
    public static GUIEventHandler1 gui;
    public static NetEventHandler net;
    public static UIPanelManager panels;
    public static PopupWindow popup;

    public static void Build()
    {
        BuildCore();
        BuildMenus();
        BuildInGame();
        BuildShop();
        BuildOnline();
        BuildServices();

        // as saved in the scene, only the first panel is active: the others wake when brought in
        foreach (Transform t in panels.transform)
            if (t != panels.initialPanel.transform && t.GetComponent<UIPanelBase>() != null) t.gameObject.SetActiveRecursively(false);
    }

    static partial void BuildInGame();
    static partial void BuildShop();
    static partial void BuildOnline();
    static partial void BuildServices();

    //--- building blocks ---

    public static GameObject Go(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    // a prefab: a template that gets no messages and is only cloned
    public static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        Resources.Register("Prefabs/" + name, go);
        return go;
    }

    // a panel the panel manager brings in
    public static UIPanel Panel(string name)
    {
        return Add<UIPanel>(name, panels.transform);
    }

    // a button that invokes method on the default script (GUIEventHandler1) or on target
    public static T Button<T>(Transform parent, string name, string method, MonoBehaviour target = null) where T : UIButton
    {
        T b = Add<T>(name, parent);
        b.methodToInvoke = method;
        b.scriptWithMethodToInvoke = target;
        Add<SpriteText>("Text", b.transform).Text = name;
        return b;
    }

    public static UIButton Button(Transform parent, string name, string method, MonoBehaviour target = null)
    {
        return Button<UIButton>(parent, name, method, target);
    }

    public static UIRadioBtn Radio(Transform parent, string name, string method, MonoBehaviour target = null)
    {
        UIRadioBtn b = Add<UIRadioBtn>(name, parent);
        b.methodToInvoke = method;
        b.scriptWithMethodToInvoke = target;
        return b;
    }

    public static UIStateToggleBtn Toggle(Transform parent, string name, string method, MonoBehaviour target = null)
    {
        UIStateToggleBtn b = Add<UIStateToggleBtn>(name, parent);
        b.methodToInvoke = method;
        b.scriptWithMethodToInvoke = target;
        return b;
    }

    public static SpriteText Text(Transform parent, string name, string text = "")
    {
        SpriteText t = Add<SpriteText>(name, parent);
        t.Text = text;
        return t;
    }

    // a label filled from the string table (a SpriteText under a SpriteTextHelper)
    public static SpriteTextHelper Label(Transform parent, string name, StringTable.StringId id)
    {
        SpriteTextHelper h = Add<SpriteTextHelper>(name, parent);
        h.stringId = id;
        Add<SpriteText>("Text", h.transform);
        return h;
    }

    public static UIProgressBar Bar(Transform parent, string name)
    {
        return Add<UIProgressBar>(name, parent);
    }

    public static PackedSprite Sprite(Transform parent, string name, params string[] anims)
    {
        PackedSprite s = Add<PackedSprite>(name, parent);
        s.animations = Array.ConvertAll(anims, a => new UVAnimation(a));
        return s;
    }

    public static Animation Anim(GameObject go, params string[] clipNames)
    {
        Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        a.clips = Array.ConvertAll(clipNames, n => new AnimationClip(n, 1f));
        if (a.clips.Length > 0) a.clip = a.clips[0];
        a.playAutomatically = false;
        return a;
    }
}
