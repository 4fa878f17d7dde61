// Stand-in for EZ GUI's controls (IUIObject, IUIListObject, AutoSpriteControlBase, UIButton, UIBtnWWW,
// UIRadioBtn, UIStateToggleBtn, UIProgressBar, UITextField, UIListItem; EZ GUI control package, not
// available here): controls keep their state; pointer events go to the input delegates and then to
// the control's own logic; a tap invokes methodToInvoke by name on its target.
using System;
using System.Reflection;
using UnityEngine;

public interface IUIObject
{
    GameObject gameObject { get; }
    Transform transform { get; }
    string name { get; set; }
}

public interface IUIListObject : IUIObject
{
    int Index { get; set; }
}

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
    protected bool m_controlIsEnabled = true;
    protected EZInputDelegate inputDelegate;

    public virtual bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }

    // a clone starts without the source's delegates (Unity does not copy them)
    internal override void EngineAfterClone() { inputDelegate = null; }

    public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }

    // the input delegates first, then the control's own response
    public virtual void OnInput(ref POINTER_INFO ptr)
    {
        if (inputDelegate != null) inputDelegate(ref ptr);
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) OnTap();
    }

    protected virtual void OnTap() { }

    // what the screen shows after the control's name and type
    internal virtual string Describe() { return ""; }

    // calls method on target (or on fallback when target is null) by name at any access level,
    // passing the control when the method takes one parameter
    internal static void InvokeByName(MonoBehaviour target, MonoBehaviour fallback, string method, IUIObject control)
    {
        if (string.IsNullOrEmpty(method)) return;
        if (target == null) target = fallback;
        if (target == null) { Debug.LogWarning("No script to invoke " + method + " for " + control.name); return; }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo one = null;
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name != method) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { m.Invoke(target, null); return; }
                if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(control)) one = m;
            }
            if (one != null) { one.Invoke(target, new object[] { control }); return; }
        }
        Debug.LogWarning("No method " + method + " on " + target.GetType().Name + " for " + control.name);
    }
}

public class UIButton : AutoSpriteControlBase
{
    public static MonoBehaviour scriptWithMethodToInvokeDefault;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";

    protected override void OnTap() { InvokeByName(scriptWithMethodToInvoke, scriptWithMethodToInvokeDefault, methodToInvoke, this); }
}

public class UIBtnWWW : UIButton
{
    public string URL = "";

    protected override void OnTap()
    {
        base.OnTap();
        if (!string.IsNullOrEmpty(URL)) Application.OpenURL(URL);
    }
}

public class UIRadioBtn : AutoSpriteControlBase
{
    public static MonoBehaviour scriptWithMethodToInvokeDefault;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    protected bool m_value;

    // the radio buttons under the same parent form a group: setting one clears the others
    public bool Value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            if (!value || transform.parent == null) return;
            foreach (Transform sibling in transform.parent)
                foreach (UIRadioBtn other in sibling.GetComponents(typeof(UIRadioBtn)))
                    if (other != this) other.m_value = false;
        }
    }

    protected override void OnTap()
    {
        Value = true;
        InvokeByName(scriptWithMethodToInvoke, scriptWithMethodToInvokeDefault, methodToInvoke, this);
    }

    internal override string Describe() { return Value ? "on" : "off"; }
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
    public static MonoBehaviour scriptWithMethodToInvokeDefault;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public string[] states = new string[] { "On", "Off" };
    protected int m_stateNum;

    public int StateNum { get { return m_stateNum; } }

    public void SetToggleState(int s)
    {
        if (s >= 0 && s < states.Length) m_stateNum = s;
    }

    // a tap moves to the next state, wrapping round
    protected override void OnTap()
    {
        if (states.Length > 0) m_stateNum = (m_stateNum + 1) % states.Length;
        InvokeByName(scriptWithMethodToInvoke, scriptWithMethodToInvokeDefault, methodToInvoke, this);
    }

    internal override string Describe() { return "state=" + m_stateNum + (m_stateNum < states.Length ? " (" + states[m_stateNum] + ")" : ""); }
}

public class UIProgressBar : AutoSpriteControlBase
{
    public SpriteRoot emptySprite;
    protected float m_value;

    public float Value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }

    internal override string Describe() { return "value=" + m_value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture); }
}

public class UITextField : AutoSpriteControlBase
{
    // the SpriteText that shows the typed text (a child SpriteText when unset)
    public SpriteText spriteText;
    protected string m_text = "";

    public string Text
    {
        get { return m_text; }
        set
        {
            m_text = value ?? "";
            SpriteText st = spriteText != null ? spriteText : GetComponentInChildren<SpriteText>();
            if (st != null) st.Text = m_text;
        }
    }

    internal override string Describe() { return "\"" + m_text + "\""; }
}

public class UIListItem : AutoSpriteControlBase, IUIListObject
{
    protected int m_index;
    protected UIScrollList m_list;
    protected bool m_selected;

    public int Index { get { return m_index; } set { m_index = value; } }
    internal UIScrollList List { get { return m_list; } set { m_list = value; } }
    internal bool selected { get { return m_selected; } set { m_selected = value; } }

    // a tap selects the item in its list and invokes the list's method
    protected override void OnTap()
    {
        UIScrollList list = m_list;
        for (Transform t = transform.parent; list == null && t != null; t = t.parent) list = t.GetComponent<UIScrollList>();
        if (list != null) list.ItemTapped(this);
    }

    internal override string Describe() { return "#" + m_index + (m_selected ? " selected" : ""); }
}
