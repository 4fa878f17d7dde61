/*
 * Fills the item property panel for the shop item selected in GUIEventHandler1, and has
 * GUIEventHandler1 work out that item's stat effect on the main athlete. Refresh first blanks and
 * hides the text fields, then looks the item up. For most items it empties the item's slot,
 * records the athlete's original property, puts the item on and asks for the property comparison.
 * The static _instance is set in Awake and cleared in OnDestroy, so other code can call Refresh
 * when the selection changes.
 */
using UnityEngine;

public class ItemPropertyPanel : MonoBehaviour 
{
	public static ItemPropertyPanel _instance = null;
	
	public SpriteTextHelper	_itemName = null;
	public SpriteTextHelper	_itemEffect = null;
	
	public SpriteTextHelper	_itemPrice = null;
	
	public SpriteTextHelper	_itemRequired = null;
	
	public SpriteTextHelper	_itemDesc = null;
	
	public PackedSprite			_itemPriceTypePS = null;
	
	public Transform	_includedInComboTrans = null;
	public Transform	_includedInGachaponTrans = null;
	
	public GameObject	_itemEffectCommentRootGO = null;
	public SpriteTextHelper	_itemEffectCommentSTH = null;
	
	void	Awake()
	{
		_instance = this;
	}
	
	
	void	OnDestroy()
	{
		_instance = null;
	}
	
	void	Start()
	{
		Refresh();
	}
	
	public	void	Refresh()
	{
		_itemName.Refresh(string.Empty);
		_itemEffect.Refresh(string.Empty);
		
		_itemPrice.Refresh(string.Empty);
		_itemPrice.transform.localScale = Vector3.zero;
		
		_itemRequired.Refresh(string.Empty);
		_itemRequired.transform.localScale = Vector3.zero;
		
		_itemDesc.Refresh(string.Empty);
		_itemDesc.transform.localScale = Vector3.zero;
		
		_itemPriceTypePS.transform.localScale = Vector3.zero;
		
		_includedInComboTrans.localScale = Vector3.zero;
		_includedInGachaponTrans.localScale = Vector3.zero;
		
		// When no item matches the selected ID the panel stays blank, and the effect comment root
		// keeps whatever scale it had before.
		ShopItemInfo	shopItem = Constants.instance.GetShopItem(GUIEventHandler1.instance.selectedShopItemID);
		
		if(null == shopItem)
			return;
		
		string	commentString = shopItem.GetItemEffectCommentString();
		
		// An empty comment hides the whole comment root instead of showing an empty text.
		if(0 < commentString.Length)
		{
			_itemEffectCommentRootGO.transform.localScale = Vector3.one;
			_itemEffectCommentSTH.Refresh(commentString);
		}
		else
		{
			_itemEffectCommentRootGO.transform.localScale = Vector3.zero;
		}
		
		Athlete	athlete = AthleteManager.instance.mainAthlete;
		
		// A gachapon item goes straight to UpdateProperty, with no wearing or baseline step.
		if(ShopItemInfo.ItemType.GACHAPON == shopItem._itemType)
		{
			GUIEventHandler1.instance.UpdateProperty(athlete, shopItem);
		}
		else if(ShopItemInfo.ItemType.COMBO == shopItem._itemType)
		{
			// The first pass empties the slot of each sub-item's type, so the baseline taken by
			// UpdateOriginalProperty is the athlete without any part of the combo.
			foreach(int subItemID in shopItem._comboSubItemIDs)
			{
				ShopItemInfo	subShopItem = Constants.instance.GetShopItem(subItemID);
				
				GUIEventHandler1.instance.WearItem((int)subShopItem._itemType, -1);
			}
			GUIEventHandler1.instance.UpdateMainAthleteProperty();
			
			GUIEventHandler1.instance.UpdateOriginalProperty(athlete);
			
			
			// The second pass wears every sub-item, and the athlete is updated again before
			// UpdateProperty compares against the baseline, so that update must come first.
			foreach(int subItemID in shopItem._comboSubItemIDs)
			{
				ShopItemInfo	subShopItem = Constants.instance.GetShopItem(subItemID);
				
				GUIEventHandler1.instance.WearItem((int)subShopItem._itemType, subShopItem.itemID);
			}
			GUIEventHandler1.instance.UpdateMainAthleteProperty();
			
			GUIEventHandler1.instance.UpdateProperty(athlete, shopItem);
		}
		else
		{
			GUIEventHandler1.instance.WearItem((int)shopItem._itemType, -1);
			GUIEventHandler1.instance.UpdateMainAthleteProperty();
			
			GUIEventHandler1.instance.UpdateOriginalProperty(athlete);
			
			GUIEventHandler1.instance.WearItem((int)shopItem._itemType, shopItem.itemID);
			GUIEventHandler1.instance.UpdateMainAthleteProperty();
			
			GUIEventHandler1.instance.UpdateProperty(athlete, shopItem);
		}
		
	}
	
}
