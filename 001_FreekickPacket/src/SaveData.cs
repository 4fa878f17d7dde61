/*
 * Persists the player's progress, currency, wardrobe, counters and energy through PlayerPrefsX.
 * Most keys are the version prefix plus a name, often with an ID or position appended. Energy is
 * the only system with a clock: Start sets up or wipes the store, Update turns elapsed whole
 * intervals into energy points, and each change to current energy calls RefreshNotification to
 * reschedule one local notification for when the bar is full. Gift items form a queue held in two
 * parallel int arrays, and the password is created on its first read.
 */
using UnityEngine;

public class SaveData
{
	/// <summary>
	/// Prepended to most keys below, so changing it sends those reads back to their defaults.
	/// </summary>
	public static readonly string version = "V3_";
	/// <summary>
	/// Capacity that GetEnergySlot returns when no slot size has been saved.
	/// </summary>
	public static readonly int	energySlotDefault = 10;

	/// <summary>
	/// Seconds per energy point, halved while the boost flag is stored. Integer division means a
	/// default of 601 gives 300 when boosted.
	/// </summary>
	public static int	energyTimeInterval								{ get{ if( GetEnergyBoost() ){ return energyTimeIntervalBoost; }return energyTimeIntervalDefault; } }
	/// <summary>
	/// Read from Setting on every access rather than cached, so a changed setting applies on the
	/// next call.
	/// </summary>
	public static int	energyTimeIntervalDefault						{ get{ return Setting.instance.GetIntValue( "/setting/game/energy_time_interval_default" ); } }
	public static int	energyTimeIntervalBoost							{ get{ return energyTimeIntervalDefault / 2; } }

	public static string	GetID()				{ return PlayerPrefsX.GetString("version + ID_1", string.Empty);	}
	public static void		SetID( string id )	{ PlayerPrefsX.SetString("version + ID_1", id);						}
	/// <summary>
	/// The ranking ID is the same stored value as the player ID; both pairs read and write one key.
	/// </summary>
	public static string	GetRankingID()				{ return GetID(); }
	public static void		SetRankingID( string id )	{ SetID( id ); }

	//	Tutorial
	public static int GetTutorialWatched()				{ return PlayerPrefsX.GetInt( version + "TutorialWatched", 0 ); }
	public static void SetTutorialWatched( int count )	{ PlayerPrefsX.SetInt( version + "TutorialWatched", count ); }
	public static int GetSetPlayTutorialWatched()				{ return PlayerPrefsX.GetInt( version + "SPTutorialWatched", 0 ); }
	public static void SetSetPlayTutorialWatched( int count )	{ PlayerPrefsX.SetInt( version + "SPTutorialWatched", count ); }
	public static int GetTrappingTutorialWatched()				{ return PlayerPrefsX.GetInt( version + "TRTutorialWatched", 0 ); }
	public static void SetTrappingTutorialWatched( int count )	{ PlayerPrefsX.SetInt( version + "TRTutorialWatched", count ); }

	//	BestScore
	public static int GetBestScore( int modeID )					{ return(PlayerPrefsX.GetInt( version + "BestScore" + modeID, 0)); }
	public static void SetBestScore( int modeID, int bestScore )	{ PlayerPrefsX.SetInt( version + "BestScore" + modeID, bestScore ); }
	/// <summary>
	/// Stored as one int per byte because the store holds int arrays. Reading back casts each int
	/// to byte, so values 0 to 255 round-trip unchanged.
	/// </summary>
	public static byte[] GetBestScoreBlackboxData( int modeID )
	{
		int[] arrInt = PlayerPrefsX.GetIntArray(version + "BestScoreBlackboxData" + modeID, 0, 0);
		byte[] bytes = new byte[arrInt.Length];
		for( int i = 0; i < arrInt.Length; ++i )
		{
			bytes[i] = (byte)arrInt[i];
		}
		return(bytes);
	}
	public static void SetBestScoreBlackboxData( int modeID, byte[] bytes )
	{
		int[] arrInt = new int[bytes.Length];
		for( int i = 0; i < arrInt.Length; ++i )
		{
			arrInt[i] = bytes[i];
		}
		PlayerPrefsX.SetIntArray(version + "BestScoreBlackboxData" + modeID, arrInt);
	}

	//	Record
	public static int GetRecord_GoalCount()				{ return PlayerPrefsX.GetInt( version + "Record_GoalCount", 0 ); }
	public static void SetRecord_GoalCount( int count )	{ PlayerPrefsX.SetInt( version + "Record_GoalCount", count ); }
	public static int GetRecord_ShootCount()				{ return PlayerPrefsX.GetInt( version + "Record_ShootCount", 0 ); }
	public static void SetRecord_ShootCount( int shootCount )	{ PlayerPrefsX.SetInt(version +  "Record_ShootCount", shootCount ); }
	public static int GetRecord_CrossSucceeds()				{ return PlayerPrefsX.GetInt( version + "Record_CrossSucceeds", 0 ); }
	public static void SetRecord_CrossSucceeds( int count )	{ PlayerPrefsX.SetInt( version + "Record_CrossSucceeds", count ); }
	public static int GetRecord_CrossShoots()				{ return PlayerPrefsX.GetInt( version + "Record_CrossShoots", 0 ); }
	public static void SetRecord_CrossShoots( int count )	{ PlayerPrefsX.SetInt( version + "Record_CrossShoots", count ); }
	public static int GetRecord_Combo()					{ return PlayerPrefsX.GetInt( version + "Record_Combo", 0 ); }
	public static void SetRecord_Combo( int combo )		{ PlayerPrefsX.SetInt( version + "Record_Combo", combo ); }

	//	GameMoney
	public static int GetGameMoney()					{ return PlayerPrefsX.GetInt( version + "GameMoney", Setting.instance.GetIntValue( "/setting/game/initial_money" ) ); }
	public static void SetGameMoney(int money)			{ PlayerPrefsX.SetInt( version + "GameMoney", money ); }

	//	Coco
	public static int GetCoco()				{ return PlayerPrefsX.GetInt( version + "Coco", Setting.instance.GetIntValue( "/setting/game/initial_coco" ) ); }
	public static void SetCoco(int coco)	{ PlayerPrefsX.SetInt( version + "Coco", coco ); }

	//	Exp
	public static int GetExp()			{ return PlayerPrefsX.GetInt( version + "Exp", 0 ); }
	public static void SetExp(int exp)	{ PlayerPrefsX.SetInt( version + "Exp", exp ); }

	//	Level
	public static int GetLevel()				{ return PlayerPrefsX.GetInt( version + "Level", 1 ); }
	public static void SetLevel(int level)		{ PlayerPrefsX.SetInt( version + "Level", level ); }

	//	MatchupLevel
	public static int GetMatchupLevel()					{ return PlayerPrefsX.GetInt( version + "MatchupLevel", 1 ); }
	public static void SetMatchupLevel(int matchupLevel)	{ PlayerPrefsX.SetInt( version + "MatchupLevel", matchupLevel ); }

	//	TrainingLevelScore
	public static int GetTrainingLevelScore(int levelNum)			{ return PlayerPrefsX.GetInt( version + "TLevelScore" + levelNum, -1 ); }
	public static void SetTrainingLevelScore(int levelNum, int score)	{ PlayerPrefsX.SetInt( version + "TLevelScore" + levelNum, score ); }

	//	TrainingLevelStar
	public static int GetTrainingLevelStar(int levelNum)				{ return PlayerPrefsX.GetInt( version + "TLevelStar" + levelNum, -1 ); }
	public static void SetTrainingLevelStar(int levelNum, int stars)	{ PlayerPrefsX.SetInt( version + "TLevelStar" + levelNum, stars ); }

	//	WearedItem
	public static void SetWearedItemID( ShopItemInfo.Gender gender, int wearPos, int itemID )
	{
		if( gender == ShopItemInfo.Gender.Man ){
			PlayerPrefsX.SetInt( version + "WearedItem" + wearPos, itemID );
		}else{
			PlayerPrefsX.SetInt( version + "Woman_WearedItem" + wearPos, itemID );
		}
	}

	/// <summary>
	/// -1 means the slot is empty, and SetBasicCloth relies on this to fill only empty slots.
	/// </summary>
	public static int GetWearedItemID( ShopItemInfo.Gender gender, int wearPos )
	{
		if( gender == ShopItemInfo.Gender.Man ){
			return PlayerPrefsX.GetInt(version + "WearedItem" + wearPos, -1);
		}
		return PlayerPrefsX.GetInt(version + "Woman_WearedItem" + wearPos, -1);
	}

	/// <summary>
	/// Checks positions 0 to EquipPosCount-1 for the given gender only; the other gender's outfit
	/// is not consulted.
	/// </summary>
	public static bool IsWearedItem( ShopItemInfo.Gender gender, int itemID )
	{
		for(int i=0; i<ShopItemInfo.EquipPosCount; ++i)
		{
			if( SaveData.GetWearedItemID( gender, i ) == itemID )
			{
				return true;
			}
		}
		return false;
	}

	//	ItemBuy
	public static void SetItemPurchased(int itemID, bool bBuy)	{ PlayerPrefsX.SetInt( version + "ItemBuy" + itemID, (bBuy)?(1):(0) ); }
	public static bool IsItemPurchased(int itemID)				{ return(PlayerPrefsX.GetInt( version + "ItemBuy" + itemID, 0)!=0); }

	//	Country
	public static string GetCountry()					{ return PlayerPrefsX.GetString( version + "Country", string.Empty ); }
	public static void SetCountry(string country)		{ PlayerPrefsX.SetString( version + "Country", country ); }

	//	MatchupPlayCount
	public static int GetMatchupPlayCount()				{ return PlayerPrefsX.GetInt( version + "MatchupPlayCount", 0 ); }
	public static void IncreaseMatchupPlayCount()		{ PlayerPrefsX.SetInt( version + "MatchupPlayCount", GetMatchupPlayCount() + 1 ); }

	//	TrainingPlayCount
	public static int GetTrainingPlayCount()			{ return PlayerPrefsX.GetInt( version + "TrainingPlayCount", 0 ); }
	public static void IncreaseTrainingPlayCount()		{
		// The log prints the value about to be stored, which the next line recomputes from
		// storage.
		Debug.Log( "IncreaseTrainingPlayCount - " + (GetTrainingPlayCount()+1).ToString() );
		PlayerPrefsX.SetInt( version + "TrainingPlayCount", GetTrainingPlayCount() + 1 ); }

	//	ArcadePlayCount
	public static int GetArcadePlayCount()				{ return PlayerPrefsX.GetInt( version + "ArcadePlayCount", 0 ); }
	public static void IncreaseArcadePlayCount()		{ PlayerPrefsX.SetInt( version + "ArcadePlayCount", GetArcadePlayCount() + 1 ); }

	//	TimeAttackPlayCount
	public static int GetTimeAttackPlayCount()			{ return PlayerPrefsX.GetInt( version + "TimeAttackPlayCount", 0 ); }
	public static void IncreaseTimeAttackPlayCount()		{
		Debug.Log("IncreaseTimeAttackPlayCount - " + (GetTimeAttackPlayCount()+1).ToString() );
		PlayerPrefsX.SetInt( version + "TimeAttackPlayCount", GetTimeAttackPlayCount() + 1 ); }

	//	ItemUnlocked
	public static bool IsItemUnlocked( int itemID )
	{
		// The flag only ever goes one way here, because SetItemUnlocked writes true and nothing in
		// this class clears it.
		return(PlayerPrefsX.GetBool( version + "ItemUnlocked" + itemID.ToString(), false ));
	}
	public static void SetItemUnlocked( int itemID )
	{
		PlayerPrefsX.SetBool( version + "ItemUnlocked" + itemID.ToString(), true );
	}

	//	ReviewPermitCount
	public static void IncreaseReviewPermitCount()		{
		// The review counters follow the same read, add and write pattern, each logging the new
		// value first.
		Debug.Log("IncreaseReviewPermitCount - " + (GetReviewPermitCount()+1).ToString() );
		PlayerPrefsX.SetInt( version + "ReviewPermitCount", GetReviewPermitCount() + 1 ); }
	public static int GetReviewPermitCount()			{ return PlayerPrefsX.GetInt( version + "ReviewPermitCount", 0 ); }

	//	ReviewGamePlayCount
	public static void IncreaseReviewGamePlayCount()		{
		Debug.Log("IncreaseReviewGamePlayCount - " + (GetReviewGamePlayCount()+1).ToString() );
		PlayerPrefsX.SetInt( version + "ReviewGamePlayCount", GetReviewGamePlayCount() + 1 ); }
	public static int GetReviewGamePlayCount()			{ return PlayerPrefsX.GetInt( version + "ReviewGamePlayCount", 0 ); }

	//	ReviewDenyCount
	public static void IncreaseReviewDenyCount()		{
		Debug.Log("IncreaseReviewDenyCount - " + (GetReviewDenyCount()+1).ToString() );
		PlayerPrefsX.SetInt( version + "ReviewDenyCount", GetReviewDenyCount() + 1 ); }
	public static int GetReviewDenyCount()			{ return PlayerPrefsX.GetInt( version + "ReviewDenyCount", 0 ); }

	//	Gender
	public static void SetGender(ShopItemInfo.Gender gender)	{ PlayerPrefsX.SetInt( version + "Gender", (int)gender ); }
	/// <summary>
	/// Defaults to Woman when no gender has been saved; the enum is stored as its int value.
	/// </summary>
	public static ShopItemInfo.Gender GetGender()				{ return (ShopItemInfo.Gender)PlayerPrefsX.GetInt( version + "Gender", (int)ShopItemInfo.Gender.Woman ); }

	//	NotificationEnable
	public static void SetNotificationEnable(bool bEnable)	{ PlayerPrefsX.SetInt( version + "NotificationEnable", (bEnable)?(1):(0) ); RalratiaBindingHelper.SetServerNotification(bEnable); }
	/// <summary>
	/// Off until enabled. RefreshNotification checks this before scheduling anything.
	/// </summary>
	public static bool GetNotificationEnable()				{ return(PlayerPrefsX.GetInt( version + "NotificationEnable", 0 )!=0); }

	//	NotificationInit
	public static void SetNotificationInit( bool bInit )	{ PlayerPrefsX.SetInt( version + "NotificationInit", (bInit)?(1):(0) ); }
	public static bool GetNotificationInit()				{ return(PlayerPrefsX.GetInt( version + "NotificationInit", 0 )!=0); }

	//	EnergyCurr
	public static void FillEnergyCurr()
	{
		PlayerPrefsX.SetInt( version + "EnergyCurr", GetEnergySlot() );
		RefreshNotification();
	}
	/// <summary>
	/// Clamped to the slot size: slot 10, current 8 and i = 5 store 10. Reaching full restarts the
	/// clock, so time spent at full never counts toward the next point.
	/// </summary>
	public static void IncreaseEnergyCurr( int i )
	{
		int energyCurr = Mathf.Min( GetEnergyCurr() + i, GetEnergySlot() );
		PlayerPrefsX.SetInt( version + "EnergyCurr", energyCurr );
		if( GetEnergyCurr() == GetEnergySlot() )
		{
			ResetLastEnergyTime();
		}
		RefreshNotification();
	}
	/// <summary>
	/// The result is floored at 0. The clock restarts when this drop is made from full, which is
	/// where refilling starts, however many points it takes. A drop that starts lower keeps the
	/// running clock.
	/// </summary>
	public static void DecreaseEnergyCurr( int i )
	{
		bool wasFull = GetEnergyCurr() == GetEnergySlot();
		int energyCurr = Mathf.Max( GetEnergyCurr() - i, 0 );
		PlayerPrefsX.SetInt( version + "EnergyCurr", energyCurr );
		if( wasFull )
		{
			ResetLastEnergyTime();
		}
		RefreshNotification();
	}
	/// <summary>
	/// No default is passed here. Start fills energy on a first run or after a wipe, so the key is
	/// written before normal play reads it.
	/// </summary>
	public static int GetEnergyCurr()
	{
		return(PlayerPrefsX.GetInt(version + "EnergyCurr"));
	}

	//	EnergySlot
	public static void SetEnergySlot(int i)		{ PlayerPrefsX.SetInt( version + "EnergySlot", i ); }
	/// <summary>
	/// The configured capacity, falling back to energySlotDefault.
	/// </summary>
	public static int GetEnergySlot()		{ return(PlayerPrefsX.GetInt(version + "EnergySlot", energySlotDefault)); }

	//	LastEnergyTime
	public static System.DateTime GetLastEnergyTime()
	{
		string str = PlayerPrefsX.GetString(version + "LastEnergyTime");
		if( str.Length == 0 )
		{
			ResetLastEnergyTime();
			str = PlayerPrefsX.GetString(version + "LastEnergyTime");
		}
		return(new System.DateTime( long.Parse(str) ));
	}
	/// <summary>
	/// Returns zero while energy is full; otherwise the result is the UTC time elapsed since the
	/// stored last energy time.
	/// </summary>
	public static System.TimeSpan GetOverEnergyTime()
	{
		if( GetEnergyCurr() == GetEnergySlot() ){
			return new System.TimeSpan();
		}
		System.DateTime lastTime = GetLastEnergyTime();
		lastTime.AddSeconds( energyTimeInterval );
		System.DateTime currTime = System.DateTime.UtcNow;
		return currTime - lastTime;
	}
	public static void ResetLastEnergyTime()
	{
		// UtcNow ticks keep the stored time independent of the device time zone.
		PlayerPrefsX.SetString(version + "LastEnergyTime", System.DateTime.UtcNow.Ticks.ToString());
	}

	//	EnergyBoost
	public static bool GetEnergyBoost()
	{
		// While this is true, energyTimeInterval returns half the default.
		return(PlayerPrefsX.GetBool(version + "EnergyBoost", false));
	}
	public static void SetEnergyBoost(bool boost)
	{
		PlayerPrefsX.SetBool(version + "EnergyBoost", boost);
	}

	//	EnergyDrink
	public static void IncreaseEnergyDrink(int i)
	{
		PlayerPrefsX.SetInt(version + "EnergyDrink", GetEnergyDrink() + i);
	}
	public static void DecreaseEnergyDrink(int i)
	{
		PlayerPrefsX.SetInt(version + "EnergyDrink", GetEnergyDrink() - i);
	}
	public static int GetEnergyDrink()
	{
		return(PlayerPrefsX.GetInt(version + "EnergyDrink", 0));
	}

	//	Password
	public static string GetPassword()
	{
		string password = PlayerPrefsX.GetString(version + "Password", string.Empty);
		if( password.Length == 0 )
		{
			byte[] randomBytes = new byte[4];
			using( System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider() )
			{
				rng.GetBytes( randomBytes );
			}
			password = (System.BitConverter.ToUInt32( randomBytes, 0 ) % 100000000u).ToString( "D8" );
			PlayerPrefsX.SetString(version + "Password", password);
		}
		return( password );
	}

	//	GiftItems
	public static void PushGiftItem( int itemIndex, int itemAmount )
	{
		Debug.Log( "PushGiftItem itemIndex=" + itemIndex + ", itemAmount=" + itemAmount );
		System.Collections.Generic.List<int> itemIndexes = new System.Collections.Generic.List<int>(
		PlayerPrefsX.GetIntArray(version + "GiftItemIndexes", 0, 0) );
		System.Collections.Generic.List<int> itemAmounts = new System.Collections.Generic.List<int>(
		PlayerPrefsX.GetIntArray(version + "GiftItemAmounts", 0, 0) );
		itemIndexes.Add(itemIndex);
		itemAmounts.Add(itemAmount);
		PlayerPrefsX.SetIntArray(version + "GiftItemIndexes", itemIndexes.ToArray());
		PlayerPrefsX.SetIntArray(version + "GiftItemAmounts", itemAmounts.ToArray());
	}
	/// <summary>
	/// Takes the oldest entry at position 0, removes it from both arrays and saves them. On an
	/// empty queue both outputs become -1 and nothing is written.
	/// </summary>
	public static void PopGiftItem( ref int itemIndex, ref int itemAmount )
	{
		System.Collections.Generic.List<int> itemIndexes = new System.Collections.Generic.List<int>(
		PlayerPrefsX.GetIntArray(version + "GiftItemIndexes", 0, 0) );
		System.Collections.Generic.List<int> itemAmounts = new System.Collections.Generic.List<int>(
		PlayerPrefsX.GetIntArray(version + "GiftItemAmounts", 0, 0) );
		if( 1 > itemIndexes.Count )
		{
			itemIndex = -1;
			itemAmount = -1;
		}else{
			itemIndex = itemIndexes[0];
			itemAmount = itemAmounts[0];
			itemIndexes.RemoveAt(0);
			itemAmounts.RemoveAt(0);
			PlayerPrefsX.SetIntArray(version + "GiftItemIndexes", itemIndexes.ToArray());
			PlayerPrefsX.SetIntArray(version + "GiftItemAmounts", itemAmounts.ToArray());
			Debug.Log( "PopGiftItem itemIndex=" + itemIndex + ", itemAmount=" + itemAmount );
		}
	}
	public static int GetGiftItemCount()
	{
		System.Collections.Generic.List<int> itemIndexes = new System.Collections.Generic.List<int>(
			PlayerPrefsX.GetIntArray(version + "GiftItemIndexes", 0, 0) );
		System.Collections.Generic.List<int> itemAmounts = new System.Collections.Generic.List<int>(
			PlayerPrefsX.GetIntArray(version + "GiftItemAmounts", 0, 0) );
		// If the two arrays differ in length, both are emptied in storage.
		if( itemIndexes.Count != itemAmounts.Count )
		{
			PlayerPrefsX.SetIntArray( version + "GiftItemIndexes", new int[]{} );
			PlayerPrefsX.SetIntArray( version + "GiftItemAmounts", new int[]{} );
		}
		return(itemIndexes.Count);
	}

	/// <summary>
	/// First-time setup runs once, guarded by the "Init" key: it starts the energy clock, fills
	/// energy and equips default clothes.
	/// </summary>
	public static void Start()
	{
		if( false == PlayerPrefsX.HasKey( version + "Init" ) ){
			PlayerPrefsX.SetBool( version + "Init", true );
			ResetLastEnergyTime();
			FillEnergyCurr();
			SetClothes();
		}
		if(false == PlayerPrefsX.HasKey(version + "UUID") ){
			PlayerPrefsX.SetString(version + "UUID", RalratiaBindingHelper.GetUUID() );
		}
		// The stored UUID is compared case-insensitively with the device's. On a mismatch all
		// preferences are deleted, the setup runs again and the current UUID is saved.
		if(false == string.Equals( PlayerPrefsX.GetString(version + "UUID"), RalratiaBindingHelper.GetUUID(), System.StringComparison.OrdinalIgnoreCase ) ){
			PlayerPrefsX.DeleteAll();
			ResetLastEnergyTime();
			FillEnergyCurr();
			SetClothes();
			PlayerPrefsX.SetString(version + "UUID", RalratiaBindingHelper.GetUUID() );
		}
	}

	/// <summary>
	/// Does nothing at or above full. Whole elapsed intervals become energy, and the stored time
	/// moves forward by exactly those intervals so the remainder is kept: a 300 s interval and 750
	/// s elapsed give increase 2 and move the time 600 s, leaving 150 s toward the next point.
	/// </summary>
	public static void Update()
	{
		if( GetEnergyCurr() >= GetEnergySlot() ){
			return;
		}
		System.TimeSpan overTime = GetOverEnergyTime();
		int increase = (int)(overTime.TotalSeconds) / energyTimeInterval;
		if( increase > 0 ){
			System.DateTime time = GetLastEnergyTime();
			time = time.AddSeconds( energyTimeInterval * increase );
			// Written before IncreaseEnergyCurr so that its notification refresh uses the advanced
			// time. If the increase reaches full, the clock is reset anyway.
			PlayerPrefsX.SetString( version + "LastEnergyTime", time.Ticks.ToString() );
			IncreaseEnergyCurr( increase );
		}
	}

	/// <summary>
	/// Cancels all local notifications first. If energy is below full and notifications are
	/// enabled, it schedules one for the moment energy will be full: slot 10, current 7, a 300 s
	/// interval and 100 s since the last time give 3 * 300 - 100 = 800 s.
	/// </summary>
	private static void RefreshNotification()
	{
		RalratiaBindingHelper.CancelAllLocalNotifications();
		int lackingEnergy = GetEnergySlot() - GetEnergyCurr();
		if( lackingEnergy > 0 )
		{
			System.DateTime currTime = System.DateTime.UtcNow;
			System.DateTime lastTime = GetLastEnergyTime();
			int lackingSecend = lackingEnergy * energyTimeInterval - (int)((currTime - lastTime).TotalSeconds);
			Debug.Log( "lackingSecend=" + lackingSecend );
			if(GetNotificationEnable() )
			{
				RalratiaBindingHelper.ScheduleLocalNotification(
					lackingSecend,
					StringTable._instance.GetItem(StringTable.StringId.Notifucation_EnergyFilled_Text),
					StringTable._instance.GetItem(StringTable.StringId.Notifucation_EnergyFilled_Action) );
			}
		}
	}

	/// <summary>
	/// Equips each default item for men and women at the position given by its item type, through
	/// SetBasicCloth.
	/// </summary>
	private static void SetClothes()
	{
		foreach( int id in Constants.instance._defaultItems )
		{
			ShopItemInfo item = Constants.instance.GetShopItem(id);
			SetBasicCloth( ShopItemInfo.Gender.Man, (int)item._itemType, id );
		}
		foreach( int id in Constants.instance._womanDefaultItems )
		{
			ShopItemInfo item = Constants.instance.GetShopItem(id);
			SetBasicCloth( ShopItemInfo.Gender.Woman, (int)item._itemType, id );
		}
	}

	/// <summary>
	/// Only an empty slot (stored id below 0) is filled, and that item is marked purchased at the
	/// same time, so existing choices survive.
	/// </summary>
	private static void SetBasicCloth(ShopItemInfo.Gender gender, int wearPos, int itemID)
	{
		if( GetWearedItemID( gender, wearPos ) < 0 ){
			SetWearedItemID( gender, wearPos, itemID );
			SetItemPurchased( itemID, true );
		}
	}
}
