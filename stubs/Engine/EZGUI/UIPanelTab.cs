// Stand-in for EZ GUI's UIPanelTab (EZ GUI control package, not available here): a radio button
// that, when tapped, brings in its panel through its panel manager (or the current one) and then
// invokes its method as the other controls do.
using UnityEngine;

public class UIPanelTab : UIRadioBtn
{
    public UIPanelManager panelManager;
    public UIPanelBase panel;

    protected override void OnTap()
    {
        UIPanelManager m = panelManager != null ? panelManager : UIPanelManager.instance;
        if (m != null && panel != null) m.BringIn(panel);
        base.OnTap();
    }
}
