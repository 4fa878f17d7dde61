/*
 * One shop list row for one shop item ID. Awake borrows an icon object from the GameManager pool
 * and places it under the icon anchor; OnDestroy re-parents it and returns it to the pool. Init
 * stores the ID and plays the icon animation named by it. Taps forward the ID to the GUI handler.
 * Every half second, RefreshItemIcon recomputes the lock, unlock, equipped, new and discount
 * badges from save data and the item's shop info.
 */
using UnityEngine;

public class ShopListItemGroup : MonoBehaviour {
	public Transform _iconParent = null;

	public Transform _checkIcon = null;
	public Transform _lockIcon = null;
	public Transform _newIcon = null;
	public Transform _unlockIcon = null;
	public Transform _discountIcon = null;
	public SpriteTextHelper _discountSTH = null;
	
	protected GameObject _gameObj = null;
	protected UIListItem _uiListItem = null;

	protected GameObject _iconGO = null;

	protected int _shopItemID = -1;
	public int shopItemID {
		get {
			return _shopItemID;
		}
	}

	public void Init(int shopItemID) {
		_shopItemID = shopItemID;

		PackedSpriteGroup psGroup = _iconGO.GetComponent<PackedSpriteGroup>();
		// The pooled icon's hierarchy is switched off and back on before its animation is set. The
		// animation name is the ID as text, so item 12 plays "12".
		psGroup.gameObject.SetActiveRecursively(false);
		psGroup.gameObject.SetActiveRecursively(true);
		psGroup.DoAnim(_shopItemID.ToString());
		if (psGroup.DoAnim(_shopItemID.ToString()) == false) {
			Debug.LogError("Icon에 애니메이션 정보가 없습니다 anim name=[" + _shopItemID.ToString() + "]");
		}
	}
	
	void Start() {
 		// Repeats every 0.5 s starting at once, so the badges follow purchases, equipping and
 		// level changes without an explicit refresh.
 		InvokeRepeating("RefreshItemIcon", 0f, 0.5f);
	}
	
	// Use this for initialization
	void Awake() {
		_gameObj = this.gameObject;
		
		_uiListItem = this.GetComponent<UIListItem>();
		((AutoSpriteControlBase)_uiListItem).SetInputDelegate(new EZInputDelegate(this.OnInput));
		
		// icon 객체 풀에서 가지고 온 icon을 처리
		_iconGO = GameManager.instance.GrabIcon();
		// Parented first and then zeroed, so the icon sits at the anchor's origin.
		_iconGO.transform.parent = _iconParent;
		_iconGO.transform.localPosition = Vector3.zero;
	}
	
	void OnDestroy() {
		// The GameManager or the icon may already be gone when the row is destroyed. The icon goes
		// back to the pool only when both remain.
		if (null != GameManager.instance && null != _iconGO && null != _iconGO.transform)
		{
			_iconGO.transform.parent = GameManager.instance._iconParentTM;
			GameManager.instance.ReleaseIcon(_iconGO);
			_iconGO = null;
		}
	}
	
	public void OnInput( ref POINTER_INFO ptr ) {
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.TAP:
				GUIEventHandler1.instance.SelectShopItem(_shopItemID);
				break;
			default:
				break;
		}
	}
	
	public void RefreshItemIcon()
	{
		// An inactive row skips the check; the repeating invoke does nothing until the row is
		// active again.
		if (!_gameObj.active)
			return;
				
		bool lock_				= false;
		bool unlock_			= false;
		bool equip_				= false;
		bool new_				= false;

		// compute item state
		bool isBought = SaveData.IsItemPurchased(_shopItemID);
		ShopItemInfo shopItemInfo = Constants.instance.GetShopItem(_shopItemID);
		int curLevel = SaveData.GetLevel();

		// At most one of equipped, locked or unlocked holds. Equipped needs the item to be worn
		// for the current gender, so an item that is bought but not worn shows none of the three.
		if (isBought) {
			// item is in Shop and already bought
			bool isWeared = SaveData.IsWearedItem(SaveData.GetGender(), _shopItemID);
			if (isWeared) {					
				equip_ = true;
			}
		} else {
			if (curLevel < shopItemInfo._minLevel) {
				// item is in Shop and locked
				lock_ = true;
			} else {
				// item is in Shop and unlocked
				unlock_		 = true;
			}
		}

		// item is in Shop and unlocked
		if (curLevel > 1 && curLevel == shopItemInfo._minLevel && !SaveData.IsItemUnlocked(_shopItemID)) {
			// New can join the other badges. At level 5, an item with minimum level 5 that is not
			// yet marked unlocked shows both unlock and new. Level 1 never shows new.
			new_ = true;
		}

		_lockIcon.localScale = lock_ ? Vector3.one : Vector3.zero;
		_unlockIcon.localScale = unlock_ ? Vector3.one : Vector3.zero;
		_checkIcon.localScale = equip_ ? Vector3.one : Vector3.zero;
		_newIcon.localScale = new_ ? Vector3.one : Vector3.zero;
		// The discount badge shows for any positive percent, while the percent text is refreshed
		// in every case.
		_discountIcon.localScale = (shopItemInfo._discountPercent > 0) ? Vector3.one : Vector3.zero;
		_discountSTH.Refresh(new object[] { shopItemInfo._discountPercent });
	}
}
