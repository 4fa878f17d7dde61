// Stand-in for what EZ GUI draws (EZ GUI control package, not available here): the screen as text.
// One line per shown GameObject that carries a control, panel, sprite or text (SpriteText,
// TextMesh) - active, not hidden, not scaled to nothing - indented under the shown objects above
// it; a name that is not unique on the screen is written as its path from the root. The start
// prints Render() and finds the controls its commands name with Find().
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class UIScreen
{
    struct Line { public GameObject go; public int depth; public string text; }

    public static string Render()
    {
        List<Line> lines = Collect();
        Dictionary<string, int> counts = CountNames(lines);
        StringBuilder sb = new StringBuilder();
        UIPanelManager m = UIPanelManager.instance;
        sb.Append("panel: ").Append(m != null && m.CurrentPanel != null ? m.CurrentPanel.name : "(none)").Append('\n');
        foreach (Line l in lines)
            sb.Append(' ', 2 * l.depth).Append(counts[l.go.name] > 1 ? PathOf(l.go) : l.go.name).Append(l.text).Append('\n');
        return sb.ToString();
    }

    // the shown GameObject named nameOrPath (a name, a path from the root or the end of one); null when
    // none or several match
    public static GameObject Find(string nameOrPath)
    {
        GameObject found = null;
        foreach (Line l in Collect())
        {
            string path = PathOf(l.go);
            if (l.go.name != nameOrPath && path != nameOrPath && !path.EndsWith("/" + nameOrPath)) continue;
            if (found != null) return null;
            found = l.go;
        }
        return found;
    }

    public static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    static Dictionary<string, int> CountNames(List<Line> lines)
    {
        Dictionary<string, int> counts = new Dictionary<string, int>();
        foreach (Line l in lines) { int n; counts.TryGetValue(l.go.name, out n); counts[l.go.name] = n + 1; }
        return counts;
    }

    static List<Line> Collect()
    {
        List<Line> lines = new List<Line>();
        foreach (GameObject go in GameObject._all.ToArray())
            if (!go._destroyed && go.transform.parent == null && !EngineLoop.IsHidden(go)) Walk(go, 0, lines);
        return lines;
    }

    static void Walk(GameObject go, int depth, List<Line> lines)
    {
        Vector3 s = go.transform.localScale;
        if (!go.activeSelf || s.x == 0f || s.y == 0f) return;
        string text = Describe(go);
        if (text.Length > 0) { Line l; l.go = go; l.depth = depth; l.text = text; lines.Add(l); depth++; }
        for (int i = 0; i < go.transform.childCount; i++) Walk(go.transform.GetChild(i).gameObject, depth, lines);
    }

    static string Describe(GameObject go)
    {
        StringBuilder sb = new StringBuilder();
        foreach (Component c in go.GetComponents(typeof(Component)))
        {
            string d = null;
            UIPanelManager m = UIPanelManager.instance;
            if (c is UIPanelBase) d = m != null && m.CurrentPanel == c ? "current" : "";
            else if (c is SpriteRoot && ((SpriteRoot)c).IsHidden()) continue;
            else if (c is AutoSpriteControlBase)
            {
                AutoSpriteControlBase b = (AutoSpriteControlBase)c;
                d = b.Describe() + (b.controlIsEnabled ? "" : " disabled");
            }
            else if (c is PackedSprite)
            {
                UVAnimation a = ((PackedSprite)c).GetCurAnim();
                d = a == null ? "" : "anim=" + a.name;
            }
            else if (c is SpriteText) d = "\"" + ((SpriteText)c).Text + "\"";
            else if (c is TextMesh) d = "\"" + ((TextMesh)c).text + "\"";
            else if (c is UIScrollList)
            {
                UIScrollList l = (UIScrollList)c;
                d = "items=" + l.Count + (l.SelectedItem != null ? " selected=#" + l.SelectedItem.Index : "");
            }
            if (d != null) sb.Append("  [").Append(c.GetType().Name).Append(']').Append(d.Length > 0 && d[0] != ' ' ? " " : "").Append(d);
        }
        return sb.ToString();
    }
}
