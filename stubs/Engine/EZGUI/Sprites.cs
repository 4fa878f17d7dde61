// Stand-in for EZ GUI's sprites (SpriteRoot, AutoSpriteBase, PackedSprite, SpriteText, SpriteManager,
// UVAnimation; EZ GUI control package, not available here): they keep size, shown/hidden state,
// named animations and text; nothing is drawn.
using UnityEngine;

public class UVAnimation
{
    public string name;
    public UVAnimation() { }
    public UVAnimation(string name) { this.name = name; }
}

public class SpriteRoot : MonoBehaviour
{
    public float width;
    public float height;
    protected bool m_hidden;

    public virtual void Start() { }
    protected virtual void OnEnable() { }

    public virtual void Hide(bool tf) { m_hidden = tf; }
    public bool IsHidden() { return m_hidden; }

    // the sprite is drawn centred on its transform
    public Vector3 GetCenterPoint() { return Vector3.zero; }
}

public class AutoSpriteBase : SpriteRoot
{
    public UVAnimation[] animations = new UVAnimation[0];
    protected UVAnimation m_curAnim;
    protected bool m_animating;

    public UVAnimation GetAnim(string name)
    {
        foreach (UVAnimation a in animations)
            if (a != null && a.name == name) return a;
        return null;
    }
    public UVAnimation GetCurAnim() { return m_curAnim; }

    public void DoAnim(string name)
    {
        UVAnimation a = GetAnim(name);
        if (a == null) { Debug.LogWarning("No animation \"" + name + "\" on " + this.name); return; }
        m_curAnim = a;
        m_animating = true;
    }
    public void DoAnim(int index)
    {
        if (index < 0 || index >= animations.Length) { Debug.LogWarning("No animation #" + index + " on " + name); return; }
        m_curAnim = animations[index];
        m_animating = true;
    }
    public void StopAnim() { m_animating = false; }
}

public class PackedSprite : AutoSpriteBase { }

public class SpriteText : MonoBehaviour
{
    protected string m_text = "";
    public string Text { get { return m_text; } set { m_text = value ?? ""; } }
}

public class SpriteManager : MonoBehaviour { }
