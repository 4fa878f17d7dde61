/*
 * Turns game events into analytics calls. Each static method packs string key/value pairs into a
 * new dictionary and hands it to CologEventHandler.instance, reading level, money and stars from
 * SaveData where needed. OnGameplayBegin and OnGameplayEnd bracket one timed GAMEPLAY event, so a
 * begin should come before its end.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public static class CologBinding
{
	public static void OnBuyItem(string itemId)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("ITEM_ID", itemId);
		param.Add("USER_LEVEL", SaveData.GetLevel().ToString());
		param.Add("USER_GOLD", SaveData.GetGameMoney().ToString());
		param.Add("USER_STAR", SaveData.GetCoco().ToString());
		CologEventHandler.instance.Event("BUY_ITEM", param);
	}

	public static void OnGachaponResult(string itemID, ShopItemInfo.GachaponSubItem gachaponSubItem)
	{
		// The result ID is the value, with an E prefix for energy rewards. For example, energy 5
		// gives E5, and any other type with value 5 gives 5.
		string resultItemID = string.Empty;
		
		if (gachaponSubItem._itemType == ShopItemInfo.GachaponSubItem.SubItemType.Energy)
		{
			resultItemID += "E";
		}
		
		resultItemID += gachaponSubItem._itemValue.ToString();
		
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("ITEM_ID", itemID);
		param.Add("RESULT_ITEM_ID", resultItemID);
		CologEventHandler.instance.Event("GACHAPON_RESULT", param);
	}

	public static void OnLevelup()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("USER_LEVEL", SaveData.GetLevel().ToString());
		CologEventHandler.instance.Event("LEVELUP", param);
	}

	public static void OnLaunch()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("DEVICE_MODEL", SystemInfo.deviceModel);
		param.Add("OPERATING_SYSTEM", SystemInfo.operatingSystem);
		param.Add("BUILD_VERSION", Setting.instance.GetStringValue("/setting/build/version/build"));
		// JAIL_BREAK is 0 only when CheckDevice returns 0; any other return value reports 1.
		param.Add("JAIL_BREAK", RalratiaBindingHelper.CheckDevice() == 0 ? "0" : "1");
		CologEventHandler.instance.Event("LAUNCH", param);
	}

	public static void OnGameplayBegin(string mode)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("MODE", mode);
		CologEventHandler.instance.BeginTimedEvent("GAMEPLAY", param);
	}

	public static void OnGameplayEnd()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		// Ends the timed event by name with no extra parameters; the MODE key was sent when it
		// began.
		CologEventHandler.instance.EndTimedEvent("GAMEPLAY", param);
	}

	public static void OnStageResult(int stageId, bool success)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("STAGE_ID", stageId.ToString());
		// Success is sent as 1 or 0.
		param.Add("SUCCESS", success ? "1" : "0");
		CologEventHandler.instance.Event("STAGE_RESULT", param);
	}
}
