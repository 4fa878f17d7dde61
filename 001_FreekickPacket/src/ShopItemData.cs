/// <summary>
/// Gender values as plain ints, for fields that keep a gender as an int (GameManager._gkGender);
/// they match ShopItemInfo.Gender.
/// </summary>
public static class ShopItemData
{
	public const int GENDER_BOY		= (int)ShopItemInfo.Gender.Man;
	public const int GENDER_GIRL	= (int)ShopItemInfo.Gender.Woman;
}
