/*
 * Plays a gachapon roll. Each OnEnable resets the screen and picks a prize by weighted random from
 * the current shop item's sub-items, skipping items already owned. It then grants the prize and
 * builds _rollingCount frames: the first _rollingCount-1 cycle through the sub-items in order and
 * the last is the prize. NextSubItem shows one frame and reschedules itself with Invoke, using
 * delays from _timeScaleCurve. On the last frame it stops the spinning sprites, reveals OK and
 * retry, and spawns the end effect. A shared icon is borrowed from GameManager in Awake and
 * returned in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaponGroup : MonoBehaviour {
#region properties
	public static GachaponGroup _instance;
	public UIButton _okButton;
	public UIButton _retryButton;
	public UIButton _retry10000Button;
	public SpriteText _itemNameST;
	public SpriteText _itemAttributeST;
	public SpriteText _itemDescST;
	/// <summary>
	/// This is the number of frames including the final prize frame, and it must be at least 1.
	/// With 0, the end frame is never reached and indexing runs past the list.
	/// </summary>
	public int _rollingCount = 30;
	public Transform _iconParent;
	public GameObject _rollingEndEffectPrefab;
	public GameObject _rollingItemEffectPrefab;
	public AnimationCurve _timeScaleCurve;
	public PackedSprite[] _stopImagePSs;
	
	protected ShopItemInfo.GachaponSubItem[] _showIndexes = new ShopItemInfo.GachaponSubItem[0];
	/// <summary>
	/// It starts at -1 so that the first NextSubItem increments it to 0.
	/// </summary>
	protected int _currRollingIndex = -1;
	protected ShopItemInfo.GachaponSubItem _gachaponSubItem;
	protected GameObject _iconGO;
	protected GameObject _rollingEndEffect;
#endregion
#region MonoBehaviour functions
	void Awake() {
		_instance = this;
		
		_iconGO = GameManager.instance.GrabIcon();
		_iconGO.transform.parent = _iconParent;
		_iconGO.transform.localPosition = Vector3.zero;
		
		// The 10000-retry button is shown only when the storekit simulation setting is on.
		if (Setting.instance.GetBoolValue("/setting/game/storekit_simulation"))
		{
			_retry10000Button.transform.localScale = Vector3.one;
		}
		else
		{
			_retry10000Button.transform.localScale = Vector3.zero;
		}
	}
	
	void OnDestroy() {
		if (this == _instance)
			_instance = null;
			
		// The icon is handed back only when both the manager and the icon still exist.
		if (null != GameManager.instance && null != _iconGO && null != _iconGO.transform)
		{
			_iconGO.transform.parent = GameManager.instance._iconParentTM;
			GameManager.instance.ReleaseIcon(_iconGO);
			_iconGO = null;
		}
	}
#endregion
#region general
	void NextSubItem() {
		_currRollingIndex++;
		// With _rollingCount 30, the indices run 0 to 29, and only 29, the prize frame, counts as
		// the end.
		bool bEndOfRolling = (_currRollingIndex == _rollingCount - 1);

		// The per-frame effect is optional. A new one is instantiated every frame and is not
		// destroyed here.
		if (null != _rollingItemEffectPrefab)
		{
			GameObject effectGO = (GameObject)Instantiate(_rollingItemEffectPrefab);
			effectGO.transform.parent = _iconParent;
			effectGO.transform.localPosition = Vector3.zero;
		}
		
		ShopItemInfo.GachaponSubItem subItemInfo = _showIndexes[_currRollingIndex];
		string itemName = string.Empty;
		
		switch (subItemInfo._itemType) {
		case ShopItemInfo.GachaponSubItem.SubItemType.Item:
			ShopItemInfo itemInfo = Constants.instance.GetShopItem(subItemInfo._itemValue);
			itemName = itemInfo.GetItemName();
			
			_iconGO.GetComponent<PackedSpriteGroup>().DoAnim(itemInfo.itemID.ToString());
			_itemAttributeST.Text = itemInfo.GetItemEffectString();
			if (bEndOfRolling)
			{
				// The description id is an offset from Gachapon_ItemCategory_Face by the item
				// type's value, so those string ids must follow the item type order.
				_itemDescST.Text = StringTable._instance.GetItem((StringTable.StringId)((int)StringTable.StringId.Gachapon_ItemCategory_Face + (int)itemInfo._itemType));
			}
			break;
			
		case ShopItemInfo.GachaponSubItem.SubItemType.Energy:
			itemName = string.Format(StringTable._instance.GetItem(StringTable.StringId.Gachapon_Energy), subItemInfo._itemValue);
			
			_iconGO.GetComponent<PackedSpriteGroup>().DoAnim("ENERGY");
			_itemAttributeST.Text = StringTable._instance.GetItem(StringTable.StringId.Gachapon_EnergyAttribute);
			if (bEndOfRolling)
			{
				_itemDescST.Text = StringTable._instance.GetItem(StringTable.StringId.Gachapon_EnergyDesc);
			}
			break;
		}
		
		_itemNameST.Text = itemName;
		
		if (bEndOfRolling)
		{
			foreach(var swing in _stopImagePSs)
			{
				swing.StopAnim();
			}
			
			_okButton.transform.localScale = Vector3.one;
			_retryButton.transform.localScale = Vector3.one;
			
			_rollingEndEffect = (GameObject)Instantiate(_rollingEndEffectPrefab);
			_rollingEndEffect.transform.parent = _iconParent;
			_rollingEndEffect.transform.localPosition = Vector3.zero;
		}
		else
		{
			// The delay comes from the curve at the fraction of frames done. For example, index 15
			// of 30 waits curve(0.5) seconds.
			Invoke("NextSubItem", _timeScaleCurve.Evaluate((float)_currRollingIndex/(float)_rollingCount));
		}
	}
#endregion
#region event handler
	/// <summary>
	/// Resets the screen, draws and grants the prize, then starts the roll; the draw must happen
	/// before the frame list, which ends with the result. Runs each time the panel is brought in,
	/// so a retry draws again.
	/// </summary>
	void OnEnable() {
		_currRollingIndex = -1;
		_okButton.transform.localScale = Vector3.zero;
		_retryButton.transform.localScale = Vector3.zero;
		_itemNameST.Text = string.Empty;
		_itemAttributeST.Text = string.Empty;
		_itemDescST.Text = string.Empty;

		if (null != _rollingEndEffect)
		{
			_rollingEndEffect.transform.parent = null;
			Destroy(_rollingEndEffect);
			_rollingEndEffect = null;
		}
		
		// The sub-item list is read from the shop item chosen by ShopGachaponState._shopItemId.
		ShopItemInfo shopItemInfo = Constants.instance.GetShopItem(ShopGachaponState._shopItemId);
		
		ElectSubItem();
		
		List<ShopItemInfo.GachaponSubItem> showIndexes = new List<ShopItemInfo.GachaponSubItem>();
		for(int i=0; i<_rollingCount-1; ++i)
		{
			// The modulo cycles the sub-items. With 4 of them, the frames run 0,1,2,3,0,… and
			// owned items appear too, unlike in the draw.
			showIndexes.Add(shopItemInfo._gachaponSubItems[i % shopItemInfo._gachaponSubItems.Length]);
		}
		showIndexes.Add(_gachaponSubItem);
		
		_showIndexes = showIndexes.ToArray();
		
		// The prize is saved before the animation starts, so leaving early still keeps it.
		RecieveGachapon();
		
		// The first frame is scheduled through Invoke, so every frame goes through the same path.
		Invoke("NextSubItem", 0.0f);
	}
	
	public void RecieveGachapon() {
		CologBinding.OnGachaponResult(ShopGachaponState._shopItemId.ToString(), _gachaponSubItem);
		
		switch (_gachaponSubItem._itemType) {
		case ShopItemInfo.GachaponSubItem.SubItemType.Item:
			ShopItemInfo itemInfo = Constants.instance.GetShopItem(_gachaponSubItem._itemValue);
			// Marking the item purchased removes it from later draws through ElectSubItem.
			SaveData.SetItemPurchased(_gachaponSubItem._itemValue, true);
			break;
			
		case ShopItemInfo.GachaponSubItem.SubItemType.Energy:
			SaveData.IncreaseEnergyDrink(_gachaponSubItem._itemValue);
			break;
		}
	}
	
	/// <summary>
	/// Picks the prize by cumulative weights over the sub-items that are still eligible. Energy
	/// entries always stay in the pool.
	/// </summary>
	public void ElectSubItem() {
		ShopItemInfo shopItemInfo = Constants.instance.GetShopItem(ShopGachaponState._shopItemId);
		
		List<ShopItemInfo.GachaponSubItem> gachaponSubItems = new List<ShopItemInfo.GachaponSubItem>();
		
		int totalProbability = 0;
		
		foreach(var gachaponSubItem in shopItemInfo._gachaponSubItems)
		{
			if (ShopItemInfo.GachaponSubItem.SubItemType.Item == gachaponSubItem._itemType
				&& SaveData.IsItemPurchased(gachaponSubItem._itemValue)
			   )
			{
				continue;
			}
			
			gachaponSubItems.Add(gachaponSubItem);
			// The total covers only the eligible entries, so the weights of owned items drop out
			// of the odds.
			totalProbability += gachaponSubItem._probability;
		}
		
		// The seed runs from 1 to the total inclusive, one value for each unit of weight.
		int probabilitySeed = Random.Range(1, totalProbability+1);

		// Example with weights 50, 30 and 20 and a seed of 65: 65-50=15 is still positive, so i
		// becomes 1. Then 15-30=-15 stops the loop, and the second entry wins.
		int i = 0;
		foreach(var gachaponSubItem in gachaponSubItems)
		{
			probabilitySeed -= gachaponSubItem._probability;
			if (probabilitySeed <= 0)
				break;
			else
				i++;
		}
		
		// At least one eligible entry with positive weight is needed, because an empty list has no
		// index 0.
		_gachaponSubItem = gachaponSubItems[i];
	}
#endregion
}
