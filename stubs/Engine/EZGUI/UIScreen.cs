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
        List<string> paths = lines.ConvertAll(l => PathOf(l.go));
        StringBuilder sb = new StringBuilder();
        UIPanelManager m = UIPanelManager.instance;
        sb.Append("panel: ").Append(m != null && m.CurrentPanel != null ? m.CurrentPanel.name : "(none)").Append('\n');
        for (int i = 0; i < lines.Count; i++)
            sb.Append(' ', 2 * lines[i].depth).Append(Handle(paths, i)).Append(lines[i].text).Append('\n');
        return sb.ToString();
    }

    // the shortest end of the object's path that no other shown object's path ends with
    static string Handle(List<string> paths, int index)
    {
        string[] parts = paths[index].Split('/');
        for (int n = 1; ; n++)
        {
            string end = string.Join("/", parts, parts.Length - n, n);
            if (n == parts.Length || paths.FindAll(p => p == end || p.EndsWith("/" + end)).Count == 1) return end;
        }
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

    // names from the root, "/"-separated; a name shared with siblings gets its place among them, "[1]"
    public static string PathOf(GameObject go)
    {
        string path = null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            string seg = t.name;
            if (t.parent != null)
            {
                int same = 0, place = 0;
                foreach (Transform sib in t.parent) { if (sib == t) place = same; if (sib.name == t.name) same++; }
                if (same > 1) seg += "[" + place + "]";
            }
            path = path == null ? seg : seg + "/" + path;
        }
        return path;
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
        int at = lines.Count;
        // a root without a line of its own still heads what is shown under it (e.g. a popup)
        bool head = text.Length > 0 || go.transform.parent == null;
        for (int i = 0; i < go.transform.childCount; i++) Walk(go.transform.GetChild(i).gameObject, head ? depth + 1 : depth, lines);
        if (head && (text.Length > 0 || lines.Count > at)) { Line l; l.go = go; l.depth = depth; l.text = text; lines.Insert(at, l); }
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
            else if (c is GUIText) d = "\"" + ((GUIText)c).text + "\"";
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
