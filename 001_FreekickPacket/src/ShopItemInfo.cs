/*
 * Describes one shop item: its type, price, level requirement, sale status, gender, stat effects,
 * and the appearance data that becomes a MultipartsElement for the character model. Combo items
 * list sub-item ids. RecalcComboItem derives a combo's minimum level and summed effects from its
 * sub-items and links each one back through parentComboItemId, so Constants must already hold the
 * sub-items. Purchase checks go to SaveData. Names and descriptions come from StringTable ids
 * built from the item id.
 */
using UnityEngine;
using System.Xml.Serialization;


[XmlRoot("ShopItemInfo")]
public class ShopItemInfo : MonoBehaviour                // ShopScrollListItem에서 dup
{
    /// <summary>
    /// Equip types run from 0 to 8, matching EquipPosCount of 9, and __EQUIP_END__ is 9. Non-equip
    /// types start at 19, with COMBO fixed at 20, GACHAPON at 21 and TOTAL_COUNT at 22.
    /// </summary>
    public enum ItemType
    {
        FACE,       // 얼굴
        HAIR,		// 머리
        SKIN,		// 피부색
        SHIRT,		// 상의
        PANTS,		// 바지
        SHOES,		// 신발
        GLOVES,		// 장갑
        ACC,		// 액세서리
        EXPRESSION, // 표정

        __EQUIP_END__,

        __NONEQUIP_BEGIN__
			= 19,
        COMBO = 20, // 조합
        GACHAPON,	// 목적없음
        TOTAL_COUNT = 22,
    }

	public enum Gender
	{
		Man			= 0,
		Woman		= 1,
		Unisex		= 2,
	}

    public enum PriceType
    {
        COIN,
        COCO
    }

    public static int EquipPosCount = 9;

    protected int _itemID = -1;
    public int itemID
    {
        get { return _itemID; }
        set { _itemID = value; }
    }

	/// <summary>
	/// A value of -1 means no combo has claimed this item; RecalcComboItem writes the combo's id
	/// here.
	/// </summary>
	protected int _parentComboItemId = -1;
	public int parentComboItemId
	{
		get { return _parentComboItemId; }
		set { _parentComboItemId = value; }
	}

	/// <summary>
	/// Joins the non-empty effect strings with ", " and inserts a line break before every third
	/// shown effect; for example, effects A, B, C and D give "A, B, \nC, D".
	/// </summary>
	public string GetItemEffectString()   // for inspector _effect
    {
        string str = string.Empty;

        int count = 0;
        foreach( ItemEffect itemEffect in _effect )
        {
            string effectStr = itemEffect.GetString();
            if( effectStr.Length == 0 )
                continue;

			// 콤마
			if( str.Length > 0 )
				str += ", ";	// 바꾸지 말랬는데 붙임표에서 컴마로 바꾸라네.

			if( 2 <= count )
			{
				count = 0;
				str += "\n";
			}
			count++;

            str += effectStr;
        }

        return str;
    }

	/// <summary>
	/// Puts one non-empty comment on each line and skips empty ones; returns empty when no comments
	/// remain.
	/// </summary>
	public string GetItemEffectCommentString()
	{
		string str = string.Empty;

		foreach( ItemEffect itemEffect in _effect )
		{
			string effectStr = itemEffect.GetCommentString();
			if( effectStr.Length == 0 )
				continue;

			// 개행
			if( str.Length > 0 )
				str += "\n";

			str += effectStr;
		}

		return str;
	}

    public void ApplyItemEffect( Athlete targetAthlete )
    {
        foreach( ItemEffect itemEffect in _effect )
        {
            itemEffect.Apply( targetAthlete );
        }
    }

    /// <summary>
    /// Link and merge models are built only when _Model is non-empty, while skin color is always
    /// built; any other type, or an empty model, returns null. Every kind that is built receives
    /// the same fields.
    /// </summary>
    public MultipartsElement ToMultipartsElement()
    {
		MultipartsElement multipartsElement = null;

		switch( _MultipartsType )
		{
			case MultipartsElement.ElementType.LinkModel:
				if( _Model.Length > 0 )
					multipartsElement = new LinkModelElement();
				break;
			case MultipartsElement.ElementType.MergeModel:
				if( _Model.Length > 0 )
					multipartsElement = new MergeModelElement();
				break;
			case MultipartsElement.ElementType.SkinColor:
				multipartsElement = new SkinColorElement();
				break;
		}

		if( multipartsElement != null )
		{
			multipartsElement.SetLinkTarget(_LinkTarget);
			multipartsElement.SetModelFileName(_Model);
			multipartsElement.SetTextureFileName(_Texture);
			multipartsElement.SetColor(_Color);
			multipartsElement.SetColorMask(_ColorMask);
			multipartsElement.SetVariationColor(_VariationColor);
			multipartsElement.SetVariationMaskFilename(_VariationMask);
		}

		return multipartsElement;
	}

	/// <summary>
	/// Builds a text summary that lists only the non-empty file fields, shows the variation color
	/// only when there is a variation mask, and shows the color only for skin color.
	/// </summary>
	public string ToMultipartsString()
	{
		string str = _MultipartsType.ToString() + "\n";
		if( _LinkTarget.Length > 0 )
			str += "Link Target : " + _LinkTarget + "\n";
		if( _Model.Length > 0 )
			str += "Model : " + _Model + "\n";
		if( _Texture.Length > 0 )
			str += "Texture : " + _Texture + "\n";
		if( _ColorMask.Length > 0 )
			str += "Color Mask : " + _ColorMask + "\n";
		if( _VariationMask.Length > 0 )
		{
			str += "Variation Mask : " + _VariationMask + "\n";
			str += "Variation Color : " + _VariationColor + "\n";
		}
		if( _MultipartsType == MultipartsElement.ElementType.SkinColor )
			str += "Color : " + _Color.ToString() + "\n";

		return str;
	}

	/// <summary>
	/// One outcome a gachapon item lists, with a probability, a kind (item or energy) and a value.
	/// </summary>
	[System.Serializable]
	public class GachaponSubItem
	{
		public enum SubItemType
		{
			Item,
			Energy,
		}

		public int _probability;
		public SubItemType _itemType;
		public int _itemValue;
	}


    [HideInInspector]
    public ItemType _itemType;
    [HideInInspector]
    public int _price;
    [HideInInspector]
    public PriceType _priceType;
    /// <summary>
    /// For combo items, RecalcComboItem replaces this array.
    /// </summary>
    public ItemEffect[] _effect;
    [HideInInspector]
    public int _minLevel;
	
    public enum SaleStatus
    {
        Single,
        Nonsale,
        IncludedInCombo,
        IncludedInGachapon,
    }
    [HideInInspector]
    public SaleStatus _saleStatus;
	
    [HideInInspector]
    public int _shopPriority;

	[HideInInspector]
	public int _discountPercent;

	// 멀티패츠 샘플

	[HideInInspector] public MultipartsElement.ElementType _MultipartsType;
	[HideInInspector] public string _LinkTarget;
	[HideInInspector] public string _Model;
	[HideInInspector] public string _Texture;
	[HideInInspector] public Color _Color;
	[HideInInspector] public string _ColorMask;
	[HideInInspector] public Color _VariationColor;
	[HideInInspector] public string _VariationMask;



	// New Sample
	public ItemType[] _hideItemTypes;

	public Gender _gender;

	/// <summary>
	/// These ids are looked up through Constants.GetShopItem and are read only for COMBO items.
	/// </summary>
	public int[] _comboSubItemIDs;
	public GachaponSubItem[] _gachaponSubItems;

	/// <summary>
	/// Does nothing unless this item is a combo. Sets _minLevel to the highest sub-item minimum, so
	/// a combo of level 3 and level 7 items needs level 7.
	/// </summary>
	public void RecalcComboItem()
	{
		if( _itemType != ItemType.COMBO ) return;

		{
			_minLevel = 0;
			foreach( var itemID in _comboSubItemIDs )
			{
				var info = Constants.instance.GetShopItem(itemID);
				_minLevel = Mathf.Max(info._minLevel,_minLevel);
				info._parentComboItemId = this.itemID;
			}
		}

		// Sums each effect type over all sub-items, then keeps only the types whose sum is above
		// zero; for example, power 2 and power 3 give one power effect of 5. It reads the
		// sub-items' effects, not this item's, so running it again gives the same result.
		float[] accumEffects = new float[(int)ItemEffect.EffectType.COUNT];

		foreach( var itemID in _comboSubItemIDs )
		{
			var info = Constants.instance.GetShopItem(itemID);
			foreach( var effect in info._effect )
				accumEffects[(int)effect._effectType] += effect._value;
		}

		var itemEffectList = new System.Collections.Generic.List<ItemEffect>();
		for( int i = 0; i < (int)ItemEffect.EffectType.COUNT; ++i )
		{
			if( accumEffects[i] > 0f )
			{
				var effect = new ItemEffect();
				effect._effectType = (ItemEffect.EffectType)i;
				effect._value = accumEffects[i];
				itemEffectList.Add(effect);
			}
		}

		_effect = itemEffectList.ToArray();
	}

	public bool IsPurchased()
	{
		int subItemBuyCount;
		return IsPurchased(out subItemBuyCount);
	}

	/// <summary>
	/// Gachapon items report false with a count of zero. Combos count their bought sub-items and
	/// return true only when all are bought, so a combo with an empty list counts as bought. Any
	/// other item asks SaveData by its own id.
	/// </summary>
	public bool IsPurchased(out int subItemBuyCount)
	{
		if( _itemType == ItemType.GACHAPON )
		{
			subItemBuyCount = 0;
			return false;
		}
		else if( _itemType == ItemType.COMBO )
		{
			int count = 0;

			foreach( var itemID in _comboSubItemIDs )
				if( SaveData.IsItemPurchased(itemID) )
					count++;

			subItemBuyCount = count;
			return count == _comboSubItemIDs.Length;
		}
		else
		{
			subItemBuyCount = 0;
			return SaveData.IsItemPurchased(_itemID);
		}
	}

	/// <summary>
	/// Looks up the enum member named ItemName_ followed by the id, such as ItemName_105; if the
	/// member is missing, it logs an error and returns empty.
	/// </summary>
	public string GetItemName()
	{
		string element = "ItemName_" + itemID.ToString();
		if( System.Enum.IsDefined(typeof(StringTable.StringId), element) == false )
		{
			Debug.LogError("스트링테이블에 다음 항목이 없습니다. element=["+element+"]");
			return string.Empty;
		}
		StringTable.StringId stringId = (StringTable.StringId)System.Enum.Parse(typeof(StringTable.StringId), element);
		return StringTable._instance.GetItem(stringId);
	}

	/// <summary>
	/// Uses the same lookup with ItemDesc_, but a missing member returns empty without logging.
	/// </summary>
	public string GetItemDesc()
	{
		string element = "ItemDesc_" + itemID.ToString();
		if( System.Enum.IsDefined(typeof(StringTable.StringId), element) == false )
		{
			return string.Empty;
		}
		StringTable.StringId stringId = (StringTable.StringId)System.Enum.Parse(typeof(StringTable.StringId), element);
		return StringTable._instance.GetItem(stringId);
	}

	public GameObject _customShopSeqPrefab;
	public GameObject _womanCustomShopSeqPrefab;
}
