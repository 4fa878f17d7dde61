/*
 * Builds a character's default outfit from ShopItemInfo prefabs and logs its setup and clip
 * lengths. Each ID in the list, except -1, loads the prefab "ShopItemInfo/<id>" from Resources. A
 * first pass gathers every type that any item hides, and a second pass turns the remaining items
 * into parts for the Multiparts component on this object. The clips are then logged and queued to
 * play, and the whole log is written once at the end.
 */
using UnityEngine;
using System.Collections.Generic;

// 기본장비를 입히고 모션 로그를 뽑아줌 
[RequireComponent(typeof(Multiparts))]
public class AnimatorHelper : MonoBehaviour
{
	public int[] defaultShopitemIDs;
	public string[] animationTable;
	
	void Start ()
	{
        string logstr = string.Empty;
        logstr += "[Setting] GameObject=" + gameObject.name + "\n";
        
		List<MultipartsElement> elements = new List<MultipartsElement>();

        // ShopItemInfo.ItemType.Hair를 숨기려면 ShopItemInfo.ItemType.CustomHair 타입이 포함된 hideItemType가 있는 아이템을 리스트에 추가한다.
        List<ShopItemInfo.ItemType> hideItemTypes = new List<ShopItemInfo.ItemType>();
        // This pass must finish before the next one, so an item is dropped even if the item hiding
        // it comes later in the list. For example, if ID 5 hides type Hair and ID 3 is of type
        // Hair, ID 3 is dropped in either order.
        foreach (int defaultShopitemID in defaultShopitemIDs)
		{
            if (defaultShopitemID == -1)
            {
                continue;
            }

			GameObject go = (GameObject)Resources.Load("ShopItemInfo/" + defaultShopitemID, typeof(GameObject));
			ShopItemInfo shopInfo = go.GetComponent<ShopItemInfo>();

            foreach (ShopItemInfo.ItemType itemType in shopInfo._hideItemTypes)
            {
                hideItemTypes.Add(itemType);
            }
        }

        // 리스트에 없는 아이템을 추가
        foreach (int defaultShopitemID in defaultShopitemIDs)
        {
            if (defaultShopitemID == -1)
            {
                continue;
            }

            GameObject go = (GameObject)Resources.Load("ShopItemInfo/" + defaultShopitemID, typeof(GameObject));
            ShopItemInfo itemInfo = go.GetComponent<ShopItemInfo>();

            // Only presence is checked, so duplicate hidden types have no effect. An item whose
            // own hide list contains its own type also drops itself.
            if (!hideItemTypes.Exists(delegate(ShopItemInfo.ItemType value){return (value == itemInfo._itemType);}))
            {
                elements.Add(itemInfo.ToMultipartsElement());
            }
            
            // Hidden items are logged as well as added ones.
            logstr += "ShopItemInfo ID="+defaultShopitemID+", ItemType="+itemInfo._itemType.ToString() + "\n";           
        }


		// 파츠를 생성
		GetComponent<Multiparts>().Refresh(null,elements.ToArray());

		// 애니매이션 로그
		foreach(string animName in animationTable )
		{
			// Each name must match a clip on this object's Animation, because the clip's length is
			// read directly.
			AnimationClip clip = animation.GetClip(animName);
			logstr += "Aniamtion Name=" + animName + ", Length=" + clip.length + "\n";
		}
		
		// 애니매이션 타입 유추를 위한 코드
		for(int i = 0; i < 1000; ++i )
		{
			foreach(string animName in animationTable )
			{
				// CompleteOthers starts each clip only after the queued ones finish, so the table
				// plays in order, repeated 1000 times.
				animation.PlayQueued(animName,QueueMode.CompleteOthers);
			}
		}
				
		Debug.Log(logstr);
	}	
}
