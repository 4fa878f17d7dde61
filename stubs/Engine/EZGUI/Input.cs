// Stand-in for EZ GUI's pointer input (POINTER_INFO, EZInputDelegate and the UI manager's pointer
// dispatch; EZ GUI control package, not available here). EZGUIInput is the entry point through which
// the start hands typed pointer commands to a control: positions are in the control's local space
// and the device position is taken as the world position (a pixel-per-unit UI camera looking along +z).
using UnityEngine;

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }

    public INPUT_EVENT evt;
    public Vector3 devicePos;
    public Ray ray;
    public float rayDepth;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public static class EZGUIInput
{
    // a press released within this distance of where it began (and not dragged further) is a tap
    public const float dragThreshold = 8f;

    static AutoSpriteControlBase _held;
    static Vector3 _pressPos, _lastLocal;
    static bool _isTap;

    // the control a pointer can reach on go: active, enabled, not hidden, not scaled to nothing
    public static AutoSpriteControlBase ControlOf(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return null;
        AutoSpriteControlBase c = go.GetComponent<AutoSpriteControlBase>();
        if (c == null || c.IsHidden() || !c.controlIsEnabled) return null;
        Vector3 s = go.transform.lossyScale;
        return s.x == 0f || s.y == 0f ? null : c;
    }

    // press and release at the control's centre: the control gets PRESS and then TAP
    public static bool Tap(GameObject go)
    {
        return Press(go, Vector2.zero) && Release(go);
    }

    public static bool Press(GameObject go, Vector2 local)
    {
        AutoSpriteControlBase c = ControlOf(go);
        if (c == null) return false;
        _held = c;
        _isTap = true;
        _lastLocal = local;
        _pressPos = c.transform.TransformPoint(local);
        Send(c, POINTER_INFO.INPUT_EVENT.PRESS, local);
        return true;
    }

    public static bool Drag(GameObject go, Vector2 local)
    {
        AutoSpriteControlBase c = _held != null && _held.gameObject == go ? _held : null;
        if (c == null) return false;
        _lastLocal = local;
        Vector3 p = c.transform.TransformPoint(local);
        if ((p - _pressPos).magnitude > dragThreshold) _isTap = false;
        Send(c, POINTER_INFO.INPUT_EVENT.DRAG, local);
        return true;
    }

    // released where the pointer last was: TAP if it never dragged, else RELEASE (RELEASE_OFF off the control)
    public static bool Release(GameObject go)
    {
        AutoSpriteControlBase c = _held != null && _held.gameObject == go ? _held : null;
        if (c == null) return false;
        _held = null;
        bool inside = c.width <= 0f || c.height <= 0f || (Mathf.Abs(_lastLocal.x) <= c.width / 2f && Mathf.Abs(_lastLocal.y) <= c.height / 2f);
        Send(c, _isTap ? POINTER_INFO.INPUT_EVENT.TAP : inside ? POINTER_INFO.INPUT_EVENT.RELEASE : POINTER_INFO.INPUT_EVENT.RELEASE_OFF, _lastLocal);
        return true;
    }

    // text typed into a text field (the device keyboard's part)
    public static bool Type(GameObject go, string text)
    {
        UITextField f = go == null ? null : go.GetComponent<UITextField>();
        if (f == null || ControlOf(go) == null) return false;
        f.Text = text;
        return true;
    }

    static void Send(AutoSpriteControlBase c, POINTER_INFO.INPUT_EVENT evt, Vector3 local)
    {
        Transform t = c.transform;
        Vector3 p = t.TransformPoint(local);
        POINTER_INFO ptr = new POINTER_INFO();
        ptr.evt = evt;
        ptr.devicePos = p;
        ptr.ray = new Ray(p - t.forward * 100f, t.forward);
        ptr.rayDepth = float.PositiveInfinity;
        // a script's exception is reported as the frame loop reports one, and input goes on
        try { c.OnInput(ref ptr); }
        catch (System.Exception e) { EngineLoop.Report(e); }
    }
}
