// Stand-in for EZ GUI's panels (UIPanelBase, UIPanel, UIPanelManager; EZ GUI control package, not
// available here): a panel brought in is activated with its children and becomes the manager's
// current panel; the panel it replaces is dismissed (deactivated with its children).
using UnityEngine;

public class UIPanelBase : MonoBehaviour
{
    public virtual void BringIn() { gameObject.SetActiveRecursively(true); }
    public virtual void Dismiss() { gameObject.SetActiveRecursively(false); }
}

public class UIPanel : UIPanelBase { }

public class UIPanelManager : MonoBehaviour
{
    public static UIPanelManager instance;
    // scene data: the panel shown when the manager starts (none: all wait dismissed)
    public UIPanelBase initialPanel;
    protected UIPanelBase m_curPanel;

    public UIPanelBase CurrentPanel { get { return m_curPanel; } }

    protected virtual void Awake() { instance = this; }

    // the panels other than the current (or initial) one wait dismissed until brought in
    protected virtual void Start()
    {
        if (m_curPanel == null && initialPanel != null) BringIn(initialPanel);
        foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true))
            if (p != m_curPanel) p.Dismiss();
    }

    public void BringIn(UIPanelBase panel)
    {
        if (panel == null) { Debug.LogWarning("UIPanelManager.BringIn: no panel"); return; }
        if (m_curPanel != null && m_curPanel != panel) m_curPanel.Dismiss();
        m_curPanel = panel;
        panel.BringIn();
    }

    public void BringIn(string panelName)
    {
        foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true))
            if (p.name == panelName) { BringIn(p); return; }
        Debug.LogWarning("UIPanelManager.BringIn: no panel named " + panelName);
    }
}
