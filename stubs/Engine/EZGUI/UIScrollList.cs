// Stand-in for EZ GUI's UIScrollList (EZ GUI control package, not available here): a list of items
// made from prefabs under the list's GameObject, with a selected item and a scroll position; a tap
// on an item selects it and invokes the list's methodToInvoke.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
    public static MonoBehaviour scriptWithMethodToInvokeDefault;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public float itemSpacing;
    public Vector2 viewableArea;

    protected readonly List<IUIListObject> m_items = new List<IUIListObject>();
    protected IUIListObject m_selected;
    protected float m_scrollPos;

    public int Count { get { return m_items.Count; } }
    public IUIListObject GetItem(int index) { return index >= 0 && index < m_items.Count ? m_items[index] : null; }
    public IUIListObject SelectedItem { get { return m_selected; } }

    // 0 shows the first item at the top, 1 the end of the list
    public float ScrollPosition { get { return m_scrollPos; } set { m_scrollPos = Mathf.Clamp01(value); } }

    public IUIListObject CreateItem(GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.transform.parent = transform;
        go.transform.localScale = prefab.transform.localScale; // an item keeps its own size in the list (also under a hidden, zero-scaled UI)
        UIListItem item = go.GetComponent<UIListItem>();
        if (item == null) { Debug.LogWarning("Prefab " + prefab.name + " has no list item"); return null; }
        item.Index = m_items.Count;
        item.List = this;
        m_items.Add(item);
        return item;
    }

    public void ClearList(bool destroy)
    {
        foreach (IUIListObject item in m_items)
            if (destroy && item.gameObject != null) Object.Destroy(item.gameObject);
        m_items.Clear();
        m_selected = null;
    }

    public void SetSelectedItem(int index)
    {
        foreach (IUIListObject item in m_items)
            if (item is UIListItem) ((UIListItem)item).selected = item.Index == index;
        m_selected = GetItem(index);
    }

    public void ScrollToItem(int index, float scrollTime)
    {
        if (index >= 0 && index < m_items.Count) ScrollPosition = m_items.Count > 1 ? index / (float)(m_items.Count - 1) : 0f;
    }

    internal void ItemTapped(UIListItem item)
    {
        SetSelectedItem(m_items.IndexOf(item));
        AutoSpriteControlBase.InvokeByName(scriptWithMethodToInvoke, scriptWithMethodToInvokeDefault, methodToInvoke, item);
    }
}
