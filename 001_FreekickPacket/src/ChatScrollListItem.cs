/*
 * A tappable chat row: Awake registers OnInput on the UIListItem, and a tap passes the row's
 * string id to GUIEventHandler1; all other pointer events are ignored.
 */
using UnityEngine;

[RequireComponent( typeof( UIListItem ) )]
public class ChatScrollListItem : MonoBehaviour
{
    public SpriteTextHelper _textSTH;

    [HideInInspector]
    public ChatScrollList _parentSL;

    void Awake()
    {
        UIListItem item = GetComponent<UIListItem>();
        item.SetInputDelegate(OnInput);
    }

    public void OnInput( ref POINTER_INFO ptr )
    {
        switch( ptr.evt )
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
                GUIEventHandler1.instance.OnChatItemClick( _textSTH.stringId );
                break;
        }
    }
}
