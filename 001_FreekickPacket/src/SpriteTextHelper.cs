/*
 * Fills every SpriteText under this object, inactive ones included, with the string-table entry
 * for stringId, optionally formatted with arguments. Start reapplies the same text.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/SpriteTextHelper")]
public class SpriteTextHelper : MonoBehaviour, CustomInspectorHelper
{
    public StringTable.StringId		stringId;
    protected object[]              lastObjs;    
    protected string                _lastString = string.Empty;
    public string                   lastString
    {
        get { return _lastString; }
    }

    public string stringIdTextField;

    public void Refresh()
    {
        // Clearing the saved arguments makes Start reapply the plain string instead of a formatted
        // one.
        lastObjs = null;
        _lastString = StringTable._instance.GetItem(stringId);
        foreach (SpriteText spriteText in GetComponentsInChildren<SpriteText>(true))
        {
            spriteText.Text = _lastString;
        }        
    }

    public void Refresh(params object[] objs)
    {
        lastObjs = objs;
        try
        {
            // Any formatting exception, such as a placeholder index beyond the arguments given,
            // shows "Error" instead.
            _lastString = string.Format(StringTable._instance.GetItem(stringId), objs);
        }
        catch (System.Exception)
        {
            _lastString = "Error";
        }
        foreach (SpriteText spriteText in GetComponentsInChildren<SpriteText>(true))
        {
            spriteText.Text = _lastString;
        }
    }

    void Start()
    {
        if (lastObjs == null)
        {
            Refresh();
        }
        else
        {
            Refresh(lastObjs);
        }
    }
}
