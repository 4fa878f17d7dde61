/*
 * A list row that shows one gachapon sub-item's icon. Awake instantiates the icon prefab under
 * _iconParent, so Init must run after it. Init takes the animation name from the item value for
 * items, or "ENERGY" plus the amount for energy. It plays that animation, or logs an error and
 * leaves the icon unchanged when the animation doesn't exist.
 */
using UnityEngine;

public class GachaponListItemGroup : MonoBehaviour {
#region properties
	public Transform _iconParent;
	public GameObject _iconPrefab;
	
	protected GameObject _gameObj;
	protected GameObject _iconGO;
#endregion
#region methods
	public void Init(ShopItemInfo.GachaponSubItem gachaponSubItem)
	{
		string iconAnimName = string.Empty;
		switch (gachaponSubItem._itemType) {
		case ShopItemInfo.GachaponSubItem.SubItemType.Item:
			iconAnimName = gachaponSubItem._itemValue.ToString();
			break;
			
		case ShopItemInfo.GachaponSubItem.SubItemType.Energy:
			iconAnimName = "ENERGY" + gachaponSubItem._itemValue.ToString();
			break;
		}
		
		PackedSprite packedSprite = _iconGO.GetComponent<PackedSprite>();
		if (null == packedSprite.GetAnim(iconAnimName))
		{
			Debug.LogError("Icon에 애니메이션 정보가 없습니다 anim name=[" + iconAnimName + "]");
			return;
		}

		GameObject iconGO = packedSprite.gameObject;
		bool bActive = iconGO.active;
		// The animation is started with the whole icon hierarchy active, and then the previous
		// active state is restored.
		iconGO.SetActiveRecursively(true);
		packedSprite.DoAnim(iconAnimName);
		iconGO.SetActiveRecursively(bActive);
	}
#endregion
#region event handler
	void Awake() {
		_gameObj = this.gameObject;
		
		_iconGO = (GameObject)Instantiate(_iconPrefab);
		
		_iconGO.transform.parent = _iconParent;
		_iconGO.transform.localPosition = Vector3.zero;
	}
#endregion
}
