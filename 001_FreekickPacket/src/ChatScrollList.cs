using UnityEngine;

[RequireComponent( typeof( UIScrollList ) )]
public class ChatScrollList : MonoBehaviour
{
    public GameObject _itemPrefab;

    void Start()
    {
        UIScrollList scrollList = GetComponent<UIScrollList>();
        scrollList.ClearList( true );

        // Makes one row for each id from Chat_Message_0 to Chat_Message_9 inclusive, which relies on those enum
        // values being consecutive.
        for( int i = (int)StringTable.StringId.Chat_Message_0; i < (int)StringTable.StringId.Chat_Message_9+1; ++i )
        {
            IUIListObject item = scrollList.CreateItem( _itemPrefab );
        
            ChatScrollListItem chatItem = item.gameObject.GetComponent<ChatScrollListItem>();
            chatItem._parentSL = this;
            chatItem._textSTH.stringId = (StringTable.StringId)i;
       }
    }
}
