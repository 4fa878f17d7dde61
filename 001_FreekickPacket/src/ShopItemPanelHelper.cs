using System;
using UnityEngine;

public class ShopItemPanelHelper : MonoBehaviour
{
    public static ShopItemPanelHelper _instance = null;
	
	// refresh시 사용할 변수
	// WARNING: 프로그램 시작 시 : -1, 아이템이 없을 경우: -1, ... 그래서, set하는 함수가 없음. 실수하지 말 것!
	public static int _selectedItemIndex = -1;
	public static float _scrollPos = 0f;
	
	// 구매 아이템
    public UIScrollList _ListItems = null;

    /// <summary>
    /// Refresh also sets _instance, so no separate assignment is needed. Runs each time the panel
    /// is brought in, so the list shows the category just chosen.
    /// </summary>
    void OnEnable() {
		Refresh();
    }
	
	void OnDestroy() {
		_instance = null;
		
		// Scroll position and selection are saved so the next panel instance can restore them.
		_scrollPos = _ListItems.ScrollPosition;
		if (_ListItems.SelectedItem == null) {
			_selectedItemIndex = -1;
		} else {
			_selectedItemIndex = _ListItems.SelectedItem.Index;
		}
	}

	public void SelectItem(int id)
	{
		_selectedItemIndex = -1;
		// If no row matches id the index stays -1; if several match, the last one wins.
		for (int i = 0; i < _ListItems.Count; ++i)
		{
			if (id == _ListItems.GetItem(i).gameObject.GetComponent<ShopListItemGroup>().shopItemID) {
				_ListItems.SetSelectedItem(i);
				_ListItems.ScrollToItem(i,0f);
				_selectedItemIndex = i;
			}
		}
		_scrollPos = _ListItems.ScrollPosition;		
	}

    public void Refresh()
    {
		_instance = this;
		_ListItems.ClearList(true);

		CreateItems();

		// Restored only after CreateItems, because clearing and refilling the list would reset
		// them.
		_ListItems.ScrollPosition = _scrollPos;
		_ListItems.SetSelectedItem(_selectedItemIndex);
    }
	
	// private methods ---------------------------------------------------
	private void CreateItems() {
		// category shop items
		if (ShopDetailState._itemType == ShopItemInfo.ItemType.TOTAL_COUNT) {
			return;
		}

		ShopItemInfo.Gender athleteGender = SaveData.GetGender();

		// sort by some criterias
		MultiSortedDictionary<long, ShopItemInfo> shopItemDictionary = new MultiSortedDictionary<long, ShopItemInfo>();
		foreach (int shopItemID in Constants.instance._itemCategories[(int)ShopDetailState._itemType]) {
			ShopItemInfo shopItemInfo = Constants.instance.GetShopItem(shopItemID);
			
			if (shopItemInfo._saleStatus == ShopItemInfo.SaleStatus.Nonsale) {
				continue;
			}

			ShopItemInfo.Gender itemGender = Constants.instance.GetShopItem(shopItemInfo.itemID)._gender;
			// Unisex items always show; others only for the athlete's gender.
			if (itemGender != ShopItemInfo.Gender.Unisex && athleteGender != itemGender) {
				continue;
			}
			
			// min level은 16 비트, price는 32 비트, shopPriority는 16비트로 정렬하도록 함.
			// 즉, min level, price, shopPriority순으로 정렬하며, 정렬키를 알아보기 쉬운 형태로 저장
			long key = shopItemInfo._minLevel * 0x1000000000000L + shopItemInfo._price * 0x10000L + shopItemInfo._shopPriority;
			shopItemDictionary.Add(key, shopItemInfo);
		}
			
		if (null != _ListItems) {
			foreach (long key in shopItemDictionary.Keys) {
				// One key may hold several items, and all of them get rows.
				foreach (ShopItemInfo itemInfo in shopItemDictionary[key]) {
					UIListItem item = _ListItems.CreateItem(GUIEventHandler1.instance._shopListItemPrefab) as UIListItem;
					item.GetComponent<ShopListItemGroup>().Init(itemInfo.itemID);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.isPlaying == false) {
			return;
		}
	
		Athlete athlete = AthleteManager.instance.mainAthlete;
		if (athlete == null)
		{
			Debug.LogError(string.Empty);
			return;
		}
		
		Vector3 euler = athlete.TM.eulerAngles;
		euler.y = RotateShopCharButton.curAngle;
		athlete.TM.eulerAngles = euler;
	}
}
