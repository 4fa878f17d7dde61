/*
 * Maps each StringId to one display string for the language held in _currLangId, filled from the
 * XML text asset _stringTableText. Each Item element in that XML names a StringId and carries
 * untagged text plus optional SubItem text per LangId; ParserItem keeps the current language's
 * text, else the untagged text, else an empty string. GetItem loads the table on first use with
 * _defaultLangId, treating LangId.Count in _currLangId as the mark for nothing loaded, and Refresh
 * switches language by clearing the dictionary and reparsing. Awake stores the component in the
 * static _instance and may set _defaultLangId from the device language, while OnDrawGizmos
 * publishes and reloads in the editor outside play mode. LoadFromBinary fills the same dictionary
 * from a numbered binary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Unity run Awake in the editor as well, so with _mobileAutoDetectLangId
/// on, a _defaultLangId picked in the Inspector is replaced by the detected language whenever the
/// component wakes, in edit mode or in play mode.
/// </summary>
[System.Serializable]
[ExecuteInEditMode]
public class StringTable : MonoBehaviour
{
    /// <summary>
    /// ParserItem compares a SubItem's LangId attribute with ToString() of a member, so the
    /// attribute must spell the member name exactly, for example "zh_TW" with an underscore;
    /// LoadFromBinary uses the same text as its file suffix.
    /// </summary>
    public enum LangId
    {
		en_US,
		ko_KR,
		es_ES,
		zh_CN,
		zh_TW,
		ja_JP,
		de_DE,
		fr_FR,

        /// <summary>
        /// Count is not a language: at value 8 it sits one past the last code and serves as the
        /// nothing-loaded mark in _currLangId, which GetItem checks before each lookup.
        /// </summary>
        Count,
    }

    /// <summary>
    /// The XML path finds a member by its name through Enum.Parse, while LoadFromBinary casts a raw
    /// int to the enum, so renaming a member breaks XML entries that use the old name and
    /// renumbering one breaks binary files. Members without an initializer take the previous value
    /// plus one.
    /// </summary>
    public enum StringId
    {
        /// <summary>
        /// Zero is also default(StringId), so a StringId field that was never assigned reads as
        /// Null.
        /// </summary>
        Null = 0,

        /// <summary>
        /// The implicit run here ends with Main_Option_Vibration at 14, directly before the
        /// explicit InGame_Skip = 15. Inserting a member in such a run pushes later ones onto an
        /// explicit value; C# accepts duplicate enum values silently, and two names with one value
        /// become a single dictionary key, so the second Item parsed for it is dropped.
        /// </summary>
        Main_Play_Matchup = 1,
        Main_Play_Training,
        Main_Play_Arcade,
        Main_Play_TimeAttack,
        Main_Play,
        Main_Item,
        Main_Stats,
        Main_Option,
        Main_Play_Matchup_QuickMatch,
        Main_Play_Matchup_AddRival,
        Main_Stats_Ranking,
        Main_Option_BGM,
        Main_Option_Sound,
        Main_Option_Vibration,

        InGame_Skip = 15,
        Result_Retry,
        Result_Menu,
        Result_NextStage,

        POP_AddRival_Add = 19,

        Menu_Button_Cancel = 20,

        POP_Join_Join = 21,
        POP_Login_Login = 22,

        Main_Play_MatchupRival_Done = 23,
        Main_Play_MatchupRival_DeleteRival = 24,

        InGame_Hint = 25,

        Test2 = 26,

        Menu_PopUp_SelectFlagDes = 27,
        Menu_Button_OK,

        Menu_PopUp_GetCoinsDes,
        Menu_PopUp_SelectServerDes,
        Menu_PopUp_ServerName,

        Common_Text = 32,

        POP_SelectServer_NonSelect_Title = 33,
        /// <summary>
        /// This message jumps to 10000 while its title is 33; the next explicit value, 34, returns
        /// to the small numbers, so title and message are not numerically adjacent in this pair.
        /// </summary>
        POP_SelectServer_NonSelect_Message = 10000,

        POP_SelectServer_InvalidServer_Title = 34,
        POP_SelectServer_InvalidServer_Message,

        POP_CashToCoin_1 = 36,
        POP_CashToCoin_2,
        POP_CashToCoin_3,
        POP_CashToCoin_4,

        Shop_InAppPurchase_Waiting = 40,
        Shop_InAppPurchase_Success,

        Tuto_Tip_GoldCoin = 42,
        Tuto_Tip_ConerBonus,
        Tuto_Tip_Control,
        Tuto_Tip_PowerShoot,
        Tuto_Loading,

        Ingame_Matchup_Player1_Name = 47,
        Ingame_Matchup_Player2_Name,

        POP_NetworkWarning_Title = 49,
        POP_NetworkWarning_Message,

        POP_RivalMatch_Title = 51,
        POP_AddRival_Title = 52,
        POP_Join_Title = 53,

        Ingame_Best = 54,
        Ingame_Score = 55,

        POP_RequestServerList_Title = 56,
        POP_RequestServerList_Message = 57,

        _ReviewPopupAppName = 58,   // App Name (Review 팝업에서만 사용합니다.)
        ReviewPopupTitle = 59,      // 리뷰 타이틀
        ReviewPopupMessage = 60,    // 리뷰 본문
        _ReviewPopupOkButton = 61,  // 리뷰 OK 버튼 문구
        _ReviewPopupCancelButton = 62, // 리뷰 CANCEL 버튼 문구

        InGame_RankingMatch = 63,
        InGame_PromotionChance = 64,

        POP_RequestQuickMatch_Title = 65,
        POP_RequestQuickMatch_Message,

        POP_ReplyQuickMatchFailed_NotInRange_Title = 67,
        POP_ReplyQuickMatchFailed_NotInRange_Message = 68,

        POP_ReplyQuickMatchFailed_NoPlayer_Title = 69,
        POP_ReplyQuickMatchFailed_NoPlayer_Message = 70,

        SOCKET_ConnectFailed_Title = 71,
        SOCKET_ConnectFailed_Message = 72,

        POP_RequestAddRival_Title = 73,
        POP_RequestAddRival_Message = 74,
        POP_RequestCreateUser_Title = 75,
        POP_RequestCreateUser_Message = 76,
        POP_RelpyAddRivalSuccess_Title = 77,
        POP_RelpyAddRivalSuccess_Message = 78,
        POP_RelpyAddRivalFailed_ExceedMaxRivalNum_Title = 79,
        POP_RelpyAddRivalFailed_ExceedMaxRivalNum_Message = 80,
        POP_RelpyAddRivalFailed_InternalError_Title = 81,
        POP_RelpyAddRivalFailed_InternalError_Message = 82,
        POP_ReplyCreateUserFailed_InvalidVersion_Title = 83,
        POP_ReplyCreateUserFailed_InvalidVersion_Message = 84,
        POP_RequestLogin_Title = 85,
        POP_RequestLogin_Message = 86,
        POP_ReplyLoginFailed_Title = 87,
        POP_ReplyLoginFailed_Message = 88,
        POP_ReplyLoginFailed_NoId_Title = 89,
        POP_ReplyLoginFailed_NoId_Message = 90,
        POP_ReplyLoginFailed_InvalidIdPassword_Title = 91,
        POP_ReplyLoginFailed_InvalidIdPassword_Message = 92,
        POP_ReplyLoginFailed_InvalidVersion_Title = 93,
        POP_ReplyLoginFailed_InvalidVersion_Message = 94,
        POP_ReplyLoginFailed_AlreadyLogined_Title = 95,
        POP_ReplyLoginFailed_AlreadyLogined_Message = 96,
        POP_ReplyLoginFailed_InternalError_Title = 97,
        POP_ReplyLoginFailed_InternalError_Message = 98,
        POP_ReplyLoginFailed_UnknownError_Title = 99,
        POP_ReplyLoginFailed_UnknownError_Message = 100,
        POP_QuickMatchRequest_Title = 101,
        POP_QuickMatchRequest_Message = 102,
        POP_MatchExitReason_UserExit_Title = 103,
        POP_MatchExitReason_UserExit_Message = 104,
        POP_MatchExitReason_Disconnected_Title = 105,
        POP_MatchExitReason_Disconnected_Message = 106,
        POP_MatchExitReason_UnknownError_Title = 107,
        POP_MatchExitReason_UnknownError_Message = 108,
        POP_BeginMatchRequest_Title = 109,
        POP_BeginMatchRequest_Message = 110,
        POP_SelectCountryFailed_NotSelectCountry_Title = 111,
        POP_SelectCountryFailed_NotSelectCountry_Message = 112,
        POP_RivalMenu_DeleteRival_Title = 113,
        POP_RivalMenu_DeleteRival_Message = 114,
        POP_RivalMenu_ReplyDeleteRivalSuccess_Title = 115,
        POP_RivalMenu_ReplyDeleteRivalSuccess_Message = 116,
        POP_RivalMenu_ReplyDeleteRivalFailed_UnknownID_Title = 117,
        POP_RivalMenu_ReplyDeleteRivalFailed_UnknownID_Message = 118,
        POP_RivalMenu_ReplyDeleteRivalFailed_InternalError_Title = 119,
        POP_RivalMenu_ReplyDeleteRivalFailed_InternalError_Message = 120,
        POP_RivalMenu_ReplyDeleteRivalFailed_UnknownError_Title = 121,
        POP_RivalMenu_ReplyDeleteRivalFailed_UnknownError_Message = 122,
        POP_RIvalMenu_RivalQuickMatch_Title = 123,
        POP_RIvalMenu_RivalQuickMatch_Message = 124,
        POP_RivalMenu_RivalQuickMatchFailed_Refused_Title = 125,
        POP_RivalMenu_RivalQuickMatchFailed_Refused_Message = 126,
        POP_RivalMenu_RivalQuickMatchFailed_Playing_Title = 127,
        POP_RivalMenu_RivalQuickMatchFailed_Playing_Message = 128,
        POP_RivalMenu_RivalQuickMatchFailed_Disconnected_Title = 129,
        POP_RivalMenu_RivalQuickMatchFailed_Disconnected_Message = 130,
        POP_RivalMenu_RivalQuickMatchFailed_Canceled_Title = 131,
        POP_RivalMenu_RivalQuickMatchFailed_Canceled_Message = 132,
        POP_RivalMenu_RivalQuickMatchFailed_NoReply_Title = 133,
        POP_RivalMenu_RivalQuickMatchFailed_NoReply_Message = 134,
        POP_RivalMenu_RivalQuickMatchFailed_InternalError_Title = 135,
        POP_RivalMenu_RivalQuickMatchFailed_InternalError_Message = 136,
        POP_RivalMenu_RivalQuickMatchFailed_UnknownError_Title = 137,
        POP_RivalMenu_RivalQuickMatchFailed_UnknownError_Message = 138,
        AddRival_ErrorMessage_YourID = 139,
        AddRival_ErrorMessage_TooShort = 140,
        AddRival_ErrorMessage_TooLong = 141,
        AddRival_ErrorMessage_UnknownID = 142,
        AddRival_ErrorMessage_AlreadyAdded = 143,
        Join_ErrorMessage_InvalidIdPasswordFormat = 144,
        Join_ErrorMessage_AlreadyLogined = 145,
        Join_ErrorMessage_InternalError = 146,
        Join_ErrorMessage_UnknownError = 147,
        Tuto_Text01 = 148,
        Tuto_Text02 = 149,
        Tuto_Text03 = 150,
        Tuto_CrossPlay = 151,
        Tuto_CrossReady = 152,

        POP_IAB_Cancel_Title = 153,     // 결제를 중지하시겠습니까?
        POP_IAB_Cancel_Message,         // 결제를 중지 하면 금액차감 없이 게임창으로 돌아갑니다.
        POP_IAB_Failed_Title,           // 결제실패
        POP_IAB_Failed_Message,         // 결제에 실패하였습니다.

        BRIDEDEX,					// 다른 언어에서도 변경하지 마세요.

        /// <summary>
        /// From here blocks start at explicit round numbers, with room left between them for
        /// implicit runs.
        /// </summary>
        LowStats_Text_EnergyTime = 50000,
        LowStats_Text_GameMoney,
        LowStats_Text_Coco,
        LowStats_Text_Level,
        LowStats_Text_Exp,
        LowStats_Text_EnergyDrink,
        /// <summary>
        /// The implicit run from 51000 holds 78 members and ends at
        /// Menu_Button_CashItem_FullCharge_Star_3 = 51077, so 422 more values, 51078 to 51499, fit
        /// before the run would reach POP_CashToStar_TStore_01 = 51500.
        /// </summary>
        Menu_Button_GetFreeCoin = 51000,
        Menu_Button_CashItem_FullCharge5,
        Menu_Button_CashItem_FullCharge15,
        Menu_Button_CashItem_FullCharge30,
        Menu_Button_CashItem_Slot,
        Menu_Button_CashItem_Boost,
        Menu_Button_CashItem_Infinity,
        POP_Energy_NotEnough,
        POP_Energy_Number,
        POP_Energy_Wait,
        POP_Energy_Use,
        Menu_Button_Buy,
        Menu_GUIText_Curve,
        Menu_GUIText_Power,
        Menu_GUIText_Speed,
        Menu_GUIText_Trapping,
        Menu_GUIText_Level,
        Menu_GUIText_EXP,
        Menu_Button_World,
        Menu_Button_Native,
        Menu_Button_Rival,
        Menu_Button_Grade,
        Menu_Button_Record,
        POP_CashToCoco_1,
        POP_CashToCoco_2,
        POP_CashToCoco_3,
        POP_CashToCoco_4,
        POP_EnergyPrice_1,
        POP_EnergyPrice_2,
        POP_EnergyPrice_3,
        POP_EnergyExhausted_Des,
        POP_BuyLevel_Title,
        POP_BuyLevel_Des,
        POP_BuyLevel_CocoPrice,
        POP_Title_CashToCoco,
        POP_Title_CocoToEnergy,
        Main_Option_Notifications,
        POP_RivalInfo_Des,
        POP_BuyLevel_Result_Title,
        POP_BuyLevel_Result_Des,
        Menu_Matchup_Result_Levelup,
        POP_CashToCoin_5,
        POP_CashToCoin_6,
        POP_CashToCoin_7,
        POP_CashToCoin_8,
        POP_CashToCoco_5,
        POP_CashToCoco_6,
        POP_CashToCoco_7,
        POP_CashToCoco_8,
        POP_Title_CashToCoin,
        POP_CashPrice_01,
        POP_CashPrice_02,
        POP_CashPrice_03,
        POP_CashPrice_04,
        POP_CashPrice_05,
        POP_CashPrice_06,
        POP_CashPrice_07,
        POP_CashPrice_08,
        POP_MatchUPHelp,
        Notification_NewUnlockItems,
        Main_GetGift,

        // SixStar
        POP_BuyEXP_Boost_Tilte,
        POP_BuyEXP_Boost_Number,
        POP_BuyEXP_Boost_Desc,
        POP_BuyEXP_BoostPrice_01,
        POP_BuyEXP_BoostPrice_02,
        POP_BuyEXP_BoostPrice_03,
        POP_BuyEXP_BoostPrice_04,
        POP_BuyEXP_NOB_01,
        POP_BuyEXP_NOB_02,
        POP_BuyEXP_NOB_03,
        POP_BuyEXP_NOB_04,
        POP_EnergyPrice_Star_1,
        POP_EnergyPrice_Star_2,
        POP_EnergyPrice_Star_3,
        Menu_Button_CashItem_FullCharge_Star_1,
        Menu_Button_CashItem_FullCharge_Star_2,
        Menu_Button_CashItem_FullCharge_Star_3,

        // T-Store
        POP_CashToStar_TStore_01 = 51500,
        POP_CashToGold_TStore_01 = 51501,
        /// <summary>
        /// Implicit from POP_CashToGold_TStore_01 = 51501, so POP_Price_TStore_01 is 51502 and
        /// POP_Price_TStore_08 is 51509.
        /// </summary>
        POP_Price_TStore_01,
        POP_Price_TStore_02,
        POP_Price_TStore_03,
        POP_Price_TStore_04,
        POP_Price_TStore_05,
        POP_Price_TStore_06,
        POP_Price_TStore_07,
        POP_Price_TStore_08,

        POP_Exit_Title = 52000,
        POP_Exit_Message,
        POP_GoTitle_Title,
        POP_GoTitle_Message,

        /// <summary>
        /// Continues from POP_Exit_Title = 52000, so these three take 52004, 52005 and 52006.
        /// </summary>
        StringData_Common,
        StringData_Rate,
        StringData_StageNum_Training,

        POP_ReplyLoginFailed_BlockedDevice_Title = 53000,
        POP_ReplyLoginFailed_BlockedDevice_Message,

        ItemInfo_Price = 55000,
        ItemInfo_Required = 55001,

        // 게임 내 (변조..)
        POP_JailBroken_Title = 56000,
        POP_JailBroken_Message = 56001,
        POP_AppIsCracked_Title = 56100,
        POP_AppIsCracked_Message = 56101,

        // NOTIFICATION
        Notifucation_EnergyFilled_Text = 57000,
        Notifucation_EnergyFilled_Action = 57001,

        // CHAT
        Chat_Message_Begin = 58000,
        Chat_Message_0 = 58001,
        Chat_Message_1 = 58002,
        Chat_Message_2 = 58003,
        Chat_Message_3 = 58004,
        Chat_Message_4 = 58005,
        Chat_Message_5 = 58006,
        Chat_Message_6 = 58007,
        Chat_Message_7 = 58008,
        Chat_Message_8 = 58009,
        Chat_Message_9 = 58010,
        Chat_Message_End = 58011,


        POP_NotEnoughEnergyDrink_Title  = 59000,
        POP_NotEnoughEnergyDrink_Message = 59001,
        POP_CashToEdrink_Des = 59002,

        Ingame_Score_Des = 60000,
        Ingame_Score_Data = 60001,
        Ingame_Distance_Data = 60002,

        POP_NotEnoughCoin_Title  = 61000,
        POP_NotEnoughCoin_Message = 61001,
        POP_NotEnoughCoco_Title  = 62000,
        POP_NotEnoughCoco_Message = 62001,
        POP_BoughtEnergyItem_Title  = 63000,
        POP_BoughtEnergyItem_Message = 63001,

        GoalSuccessEffectScoreItem_Life = 64000,
        GoalSuccessEffectScoreItem_Time = 64001,

        POP_FillEnergy_Title  = 65000,
        POP_FillEnergy_Message = 65001,

        POP_NoOnline_Title = 66000,
        POP_NoOnline_Message,

        Ingame_TrainingResult_Failed = 67000,

        POP_DisconnectWarning_Title  = 68000,
        POP_DisconnectWarning_Message = 68001,

        POP_NotificationInit_Title = 69000,
        POP_NotificationInit_Message,

        Ranking_Position = 70000,

        POP_Disconnected_Title = 71000,
        POP_Disconnected_Message,

        POP_LevelIsLow_Title = 72000,
        POP_LevelIsLow_Message,

        SOCKET_DisconnectException_Title = 73000,
        SOCKET_DisconnectException_Message,

        Menu_Button_Pause = 78000,

        POP_Waiting_For_Oppenent_Title = 79000,
        POP_Waiting_For_Oppenent_Message,

        POP_Request_ServerList_Failed_TimeOut_Title = 80000,
        POP_Request_ServerList_Failed_TimeOut_Message,

        POP_Request_ServerList_Failed_EmptyList_Title = 81000,
        POP_Request_ServerList_Failed_EmptyList_Message,

        // Shop
        POP_Shop_BuySuccess_Title = 82000,
        POP_Shop_BuySuccess_Message,

        // Notice
        POP_Request_NoticeList_Title = 83000,
        POP_Request_NoticeList_Message,
        POP_Request_NoticeList_Failed_TimeOut_Title = 84000,
        POP_Request_NoticeList_Failed_TimeOut_Message,
        POP_Request_NoticeList_Failed_EmptyList_Title = 84100,
        POP_Request_NoticeList_Failed_EmptyList_Message,
        POP_Notice_Title = 85000,

        // Credit
        Main_Credit_DESC = 86000,
        Main_TitleVersion = 86001,
        Main_CSCODE = 86002,
        Main_Credit_Title = 86003,
        Main_GameContact = 86004,

        // ItemEffect
        ItemEffect_CURVE = 87000,
        ItemEffect_ACCURACY = 87001,
        ItemEffect_POWER = 87002,
        ItemEffect_SPEED = 87003,
        ItemEffect_TRAPPING = 87004,
        ItemEffect_ATTACKER_SIDEVOLLEY = 87005,
        ItemEffect_ATTACKER_VOLLEY = 87006,
        ItemEffect_ENERGY_SLOT = 87007,
        ItemEffect_GAME_MONEY_CHANCE = 87008,
        ItemEffect_EXTRA_CHANCE2 = 87009,
        ItemEffect_EXTRA_CHANCE3 = 87010,
        ItemEffect_POWER_SHOOT_CHANCE = 87011,
        ItemEffect_MATCHUP_WIN_GAME_MONEY_BONUS = 87012,
        ItemEffect_REVIVAL_CHANCE = 87013,

        // ItemEffectComment
        ItemEffectComment_CURVE = 87100,
        ItemEffectComment_ACCURACY = 87101,
        ItemEffectComment_POWER = 87102,
        ItemEffectComment_SPEED = 87103,
        ItemEffectComment_TRAPPING = 87104,
        ItemEffectComment_ATTACKER_SIDEVOLLEY = 87105,
        ItemEffectComment_ATTACKER_VOLLEY = 87106,
        ItemEffectComment_ENERGY_SLOT = 87107,
        ItemEffectComment_GAME_MONEY_CHANCE = 87108,
        ItemEffectComment_EXTRA_CHANCE2 = 87109,
        ItemEffectComment_EXTRA_CHANCE3 = 87110,
        ItemEffectComment_POWER_SHOOT_CHANCE = 87111,
        ItemEffectComment_MATCHUP_WIN_GAME_MONEY_BONUS = 87112,
        ItemEffectComment_REVIVAL_CHANCE = 87113,

        // ScoreItemKind
        ScoreItemKind_Combo = 95000,
        ScoreItemKind_Cross = 95001,
        ScoreItemKind_Extra = 95002,
        ScoreItemKind_Coins = 95003,
        ScoreItemKind_Nobounce = 95004,
        ScoreItemKind_Technic = 95005,
        ScoreItemKind_Time = 95006,
        ScoreItemKind_Life = 95007,

		//Join
		Join_ErrorMessage_AlreadyAdded = 96000,

        // Category
        Category_Male = 97000,
		Category_Female = 97001,
		Category_Face = 97002,
		Category_Skin = 97003,
		Category_Hair = 97004,
		Category_Shirt = 97005,
		Category_Pants = 97006,
		Category_Shoes = 97007,
		Category_Gloves = 97008,
		Category_Acc = 97009,
		Category_Combo = 97010,
		Category_Gachapon = 97011,

		// 기록실
		Menu_Arcade_Result_Title = 97100,

		// 매치업
		Menu_Matchup_Pop_RivalID = 97101,

		Menu_Stats3_Text_Stats = 97102,
		Menu_Stats3_Text_Goal = 97103,
		Menu_Stats3_Text_Cross = 97104,
		Menu_Stats3_Text_MaxCombo = 97105,
		Menu_Stats3_Text_LocalBest,
		Menu_Stats3_Text_Arcade,

		Menu_Button_Back = 97108,
		Menu_Item_RandomBox_Desc = 97109,
		Menu_Button_ReBuy=97110,
		Menu_Item_PackageItem_Desc = 97111,

        // Join
        Menu_Join_NameTip = 97112,

        // Daiyl Event
        Menu_Button_DailyEvent = 97113,
		Menu_Button_EntryDailyEvent = 97114,
		Menu_TXT_NextEventTime = 97115,

        // Add Rival
        AddRival_ID_TapHere = 97116,


		POP_GiftGold_Title = 98000,
        POP_GiftGold_Message  = 98001,
        POP_GiftCoco_Title = 98100,
        POP_GiftCoco_Message = 98101,

		POP_GiftError_Title = 99000,
		POP_GiftError_Message = 99001,

		//IAP 
		POP_IAPCracker_Title = 100000,
        POP_IAPCracker_Message,
		POP_IAPJailbreakWarning_Title = 100010,
		POP_IAPJailbreakWarning_Message,

		Shop_InAppPurchase_Failed = 101000,
		Shop_InAppPurchase_InvalidPassword,

		//shop
		Shop_DiscountPercent = 102000,

		//pop
		POP_ComboWarning_Title = 104000,
		POP_ComboWarning_Message,

		//gachapon
		Gachapon_Gold = 105000,
		Gachapon_Coco,
		Gachapon_Energy,

		Gachapon_EnergyAttribute = 106000,
		Gachapon_EnergyDesc,

		Gachapon_ItemCategory_Face = 107000,
		Gachapon_ItemCategory_Hair,
		Gachapon_ItemCategory_Skin,
		Gachapon_ItemCategory_Shirt,
		Gachapon_ItemCategory_Pants,
		Gachapon_ItemCategory_Shoes,
		Gachapon_ItemCategory_Gloves,
		Gachapon_ItemCategory_Acc,
		Gachapon_ItemCategory_Expression,

		POP_CannotBuy_Combo_Title = 108000,
		POP_CannotBuy_Combo_Message,

		POP_CannotBuy_Gachapon_Title = 109000,
		POP_CannotBuy_Gachapon_Message,

		POP_CanBuy_Combo_Title = 109100,
		POP_CanBuy_Combo_Message,
		POP_CanBuy_Combo_Button,

        InGame_NetworkWarningMessage = 110000,

        POP_IAPNotify_Title = 120000,
        POP_IAPNotify_Message=120001,

        EventService_Common_Wait_Title = 121000,
        EventService_Common_Wait_Message,
        EventService_Common_Failed_Title = 121100,
        EventService_Common_Failed_Connect_Message,
        EventService_Common_Failed_Version_Message,
        EventService_Common_Failed_EmptyEvent_Message,
        EventService_RequestEvent_Success_Title = 121200,
        EventService_RequestEvent_Success_Message,
        EventService_EventAttend_GetItem_Title = 121300,
        EventService_EventAttend_GetItem_Message,
        EventService_EventAttend_NoItem_Title = 121400,
        EventService_EventAttend_NoItem_Message,
        EventService_EventAttend_Failed_Title = 121500,
        EventService_EventAttend_Failed_Message,
        EventService_EventAttend_NotYet_Title = 121600,
        EventService_EventAttend_NotYet_Message,
        EventService_RequestEvent_Retry_Title = 121700,
        EventService_RequestEvent_Retry_Message,
        EventService_InvalidEventCode_Title = 121800,
        EventService_InvalidEventCode_Message,
        EventService_OldVersion_Title = 121900,
        EventService_OldVersion_Message,

        //ItemName
        ItemName_Begin = 10000000,
        ItemName_0,
        ItemName_1,
        ItemName_10,
        ItemName_100,
        ItemName_101,
        ItemName_1000,
        ItemName_1001,
        ItemName_1002,
        ItemName_1003,
        ItemName_1004,
        ItemName_1005,
        ItemName_1006,
        ItemName_1007,
        ItemName_1008,
        ItemName_1009,
        ItemName_1010,
        ItemName_11,
        ItemName_1101,
        ItemName_1102,
        ItemName_1103,
        ItemName_1104,
        ItemName_1105,
        ItemName_12,
        ItemName_1201,
        ItemName_1202,
        ItemName_1203,
        ItemName_1204,
        ItemName_1205,
        ItemName_1206,
        ItemName_1207,
        ItemName_1208,
        ItemName_1209,
        ItemName_1210,
        ItemName_1211,
        ItemName_1212,
        ItemName_1213,
        ItemName_1214,
        ItemName_1215,
        ItemName_1216,
        ItemName_1217,
        ItemName_1218,
        ItemName_1219,
        ItemName_1220,
        ItemName_1221,
        ItemName_1222,
        ItemName_1223,
        ItemName_1224,
        ItemName_1225,
        ItemName_1226,
        ItemName_1227,
        ItemName_1228,
        ItemName_1229,
        ItemName_1230,
        ItemName_1301,
        ItemName_1302,
        ItemName_1303,
        ItemName_1304,
        ItemName_1305,
        ItemName_1306,
        ItemName_1307,
        ItemName_1308,
        ItemName_1309,
        ItemName_1310,
        ItemName_1311,
        ItemName_1312,
        ItemName_1313,
        ItemName_1314,
        ItemName_1315,
        ItemName_1316,
        ItemName_1317,
        ItemName_1318,
        ItemName_1319,
        ItemName_1320,
        ItemName_1321,
        ItemName_1322,
        ItemName_1323,
        ItemName_1324,
        ItemName_1325,
        ItemName_1326,
        ItemName_1327,
        ItemName_1401,
        ItemName_1402,
        ItemName_1403,
        ItemName_1404,
        ItemName_1405,
        ItemName_1406,
        ItemName_1407,
        ItemName_1408,
        ItemName_1409,
        ItemName_1410,
        ItemName_1411,
        ItemName_1412,
        ItemName_1413,
        ItemName_1414,
        ItemName_1415,
        ItemName_1416,
        ItemName_1417,
        ItemName_1418,
        ItemName_1419,
        ItemName_1420,
        ItemName_1421,
        ItemName_1422,
        ItemName_1423,
        ItemName_1424,
        ItemName_1425,
        ItemName_1426,
        ItemName_1427,
        ItemName_15,
        ItemName_1501,
        ItemName_1502,
        ItemName_1503,
        ItemName_1504,
        ItemName_1505,
        ItemName_1506,
        ItemName_1507,
        ItemName_1508,
        ItemName_1509,
        ItemName_1510,
        ItemName_1511,
        ItemName_1512,
        ItemName_1513,
        ItemName_1514,
        ItemName_1515,
        ItemName_1516,
        ItemName_1517,
        ItemName_1518,
        ItemName_16,
        ItemName_1601,
        ItemName_1602,
        ItemName_1603,
        ItemName_1604,
        ItemName_1605,
        ItemName_1606,
        ItemName_1607,
        ItemName_1608,
        ItemName_1609,
        ItemName_1610,
        ItemName_1611,
        ItemName_17,
        ItemName_1701,
        ItemName_1702,
        ItemName_1703,
        ItemName_1704,
        ItemName_1705,
        ItemName_1706,
        ItemName_1707,
        ItemName_1708,
        ItemName_1709,
        ItemName_1710,
        ItemName_1711,
        ItemName_1712,
        ItemName_1713,
        ItemName_1714,
        ItemName_1715,
        ItemName_1716,
        ItemName_1717,
        ItemName_1718,
        ItemName_1719,
        ItemName_1720,
        ItemName_1721,
        ItemName_1722,
        ItemName_18,
        ItemName_19,
        ItemName_2,
        ItemName_20,
        ItemName_2001,
        ItemName_2002,
        ItemName_2003,
        ItemName_2004,
        ItemName_201,
        ItemName_202,
        ItemName_203,
        ItemName_204,
        ItemName_205,
        ItemName_206,
        ItemName_207,
        ItemName_208,
        ItemName_209,
        ItemName_21,
        ItemName_210,
        ItemName_211,
        ItemName_212,
        ItemName_213,
        ItemName_214,
        ItemName_215,
        ItemName_216,
        ItemName_217,
        ItemName_218,
        ItemName_219,
        ItemName_22,
        ItemName_220,
        ItemName_2201,
        ItemName_2202,
        ItemName_2203,
        ItemName_2204,
        ItemName_2205,
        ItemName_2206,
        ItemName_2207,
        ItemName_2208,
        ItemName_2209,
        ItemName_221,
        ItemName_2210,
        ItemName_2211,
        ItemName_2212,
        ItemName_2213,
        ItemName_2214,
        ItemName_2215,
        ItemName_2216,
        ItemName_222,
        ItemName_223,
        ItemName_224,
        ItemName_225,
        ItemName_23,
        ItemName_2301,
        ItemName_2302,
        ItemName_2303,
        ItemName_2304,
        ItemName_2305,
        ItemName_2306,
        ItemName_2307,
        ItemName_2308,
        ItemName_2309,
        ItemName_2310,
        ItemName_2311,
        ItemName_2312,
        ItemName_2313,
        ItemName_2314,
        ItemName_2315,
        ItemName_24,
        ItemName_2401,
        ItemName_2402,
        ItemName_2403,
        ItemName_2404,
        ItemName_2405,
        ItemName_2406,
        ItemName_2407,
        ItemName_2408,
        ItemName_2409,
        ItemName_2410,
        ItemName_2411,
        ItemName_2412,
        ItemName_2413,
        ItemName_2414,
        ItemName_2415,
        ItemName_25,
        ItemName_2501,
        ItemName_2502,
        ItemName_2503,
        ItemName_2504,
        ItemName_2505,
        ItemName_2506,
        ItemName_2507,
        ItemName_2508,
        ItemName_2509,
        ItemName_2510,
        ItemName_2511,
        ItemName_2512,
        ItemName_2513,
        ItemName_2514,
        ItemName_2515,
        ItemName_26,
        ItemName_2601,
        ItemName_2602,
        ItemName_2603,
        ItemName_2604,
        ItemName_2605,
        ItemName_2606,
        ItemName_2607,
        ItemName_27,
        ItemName_2701,
        ItemName_2702,
        ItemName_2703,
        ItemName_2704,
        ItemName_2705,
        ItemName_2706,
        ItemName_2707,
        ItemName_2708,
        ItemName_2709,
        ItemName_2710,
        ItemName_2711,
        ItemName_2712,
        ItemName_2713,
        ItemName_2714,
        ItemName_2715,
        ItemName_28,
        ItemName_29,
        ItemName_3,
        ItemName_30,
        ItemName_31,
        ItemName_33,
        ItemName_34,
        ItemName_35,
        ItemName_36,
        ItemName_37,
        ItemName_38,
        ItemName_39,
        ItemName_4,
        ItemName_40,
        ItemName_41,
        ItemName_42,
        ItemName_43,
        ItemName_44,
        ItemName_45,
        ItemName_46,
        ItemName_47,
        ItemName_48,
        ItemName_49,
        ItemName_5,
        ItemName_50,
        ItemName_51,
        ItemName_52,
        ItemName_53,
        ItemName_54,
        ItemName_55,
        ItemName_6,
        ItemName_7,
        ItemName_8,
        ItemName_9,
        ItemName_98,
        ItemName_99,
        /// <summary>
        /// From here members are appended after ItemName_99 instead of following text order; they
        /// still fall between ItemName_Begin and ItemName_End, which sits one past the last of
        /// them.
        /// </summary>
        ItemName_11000,
        ItemName_11001,
        ItemName_11002,
        ItemName_11003,
        ItemName_11004,
        ItemName_11005,
        ItemName_11006,
        ItemName_11007,
        ItemName_11008,
        ItemName_11009,
        ItemName_11010,
        ItemName_11011,
        ItemName_11012,
        ItemName_11013,
        ItemName_11014,
        ItemName_11015,
        ItemName_11016,
        ItemName_11017,
        ItemName_11018,
        ItemName_11019,
        ItemName_12000,
        ItemName_12001,
        ItemName_12002,
        ItemName_12003,
        ItemName_12004,
        ItemName_12005,
        ItemName_12006,
        ItemName_12007,
        ItemName_1231,
        ItemName_1232,
        ItemName_1233,
        ItemName_1234,
        ItemName_1235,
        ItemName_1236,
        ItemName_1328,
        ItemName_1329,
        ItemName_1330,
        ItemName_1331,
        ItemName_1332,
        ItemName_1333,
        ItemName_1334,
        ItemName_1335,
        ItemName_1336,
        ItemName_1428,
        ItemName_1429,
        ItemName_1430,
        ItemName_1431,
        ItemName_1432,
        ItemName_1433,
        ItemName_1434,
        ItemName_1435,
        ItemName_1436,
        ItemName_1519,
        ItemName_1520,
        ItemName_1521,
        ItemName_1522,
        ItemName_1523,
        ItemName_1524,
        ItemName_1525,
        ItemName_1526,
        ItemName_1612,
        ItemName_1613,
        ItemName_1614,
        ItemName_1615,
        ItemName_1616,
        ItemName_1725,
        ItemName_1726,
        ItemName_1727,
        ItemName_1728,
        ItemName_1729,
        ItemName_1730,
        ItemName_2217,
        ItemName_2218,
        ItemName_2219,
        ItemName_2220,
        ItemName_2221,
        ItemName_2222,
        ItemName_2316,
        ItemName_2317,
        ItemName_2318,
        ItemName_2319,
        ItemName_2320,
        ItemName_2321,
        ItemName_2322,
        ItemName_2323,
        ItemName_2324,
        ItemName_2416,
        ItemName_2417,
        ItemName_2418,
        ItemName_2419,
        ItemName_2420,
        ItemName_2421,
        ItemName_2422,
        ItemName_2423,
        ItemName_2424,
        ItemName_2516,
        ItemName_2517,
        ItemName_2518,
        ItemName_2519,
        ItemName_2520,
        ItemName_2521,
        ItemName_2608,
        ItemName_2609,
        ItemName_2610,
        ItemName_2611,
        ItemName_2612,
        ItemName_2716,
        ItemName_2717,
        ItemName_2718,
        ItemName_2719,
        ItemName_2720,
        ItemName_2721,
        ItemName_End,

        // ItemDesc
        ItemDesc_Begin = 20000000,
        ItemDesc_12000,
        ItemDesc_12001,
        ItemDesc_12002,
        ItemDesc_12003,
        ItemDesc_12004,
        ItemDesc_12005,
        ItemDesc_12006,
        ItemDesc_12007,
        ItemDesc_End,

        // IAPItemName
        IAPItemName_Begin = 30000000,
        IAPItemName_g1,
        IAPItemName_g2,
        IAPItemName_g3,
        IAPItemName_g4,
        IAPItemName_g5,
        IAPItemName_g6,
        IAPItemName_g7,
        IAPItemName_g8,

        IAPItemName_c1,
        IAPItemName_c2,
        IAPItemName_c3,
        IAPItemName_c4,
        IAPItemName_c5,
        IAPItemName_c6,
        IAPItemName_c7,
        IAPItemName_c8,

        IAPItemName_End,

        /// <summary>
        /// Count comes right after IAPItemName_End, so its value is 30000018; with the gaps above
        /// it is far larger than the number of members and does not count them.
        /// </summary>
        Count,
    }


    /// <summary>
    /// Awake and OnDrawGizmos each overwrite this with their own component, so with several
    /// components the last one to run wins; it stays null until one of them has run.
    /// </summary>
    public static StringTable _instance;

    /// <summary>
    /// Folder for the per-language binary files read by LoadFromBinary; in the editor
    /// Application.dataPath is the project's Assets folder, so this resolves to
    /// Assets/Resources/Strings there.
    /// </summary>
    public string dataPath
    {
        get { return Path.Combine(Application.dataPath, "Resources/Strings"); }
    }

    /// <summary>
    /// XML source for LoadFromXml, which drops its first character before parsing; its asset name
    /// also forms the binary file name in LoadFromBinary.
    /// </summary>
    public TextAsset _stringTableText;

    /// <summary>
    /// Language that GetItem loads on first use and that OnDrawGizmos keeps loaded in the editor;
    /// Awake overwrites it when _mobileAutoDetectLangId is true.
    /// </summary>
    public LangId _defaultLangId;

    /// <summary>
    /// On by default, so the Inspector value of _defaultLangId only survives if this is switched
    /// off.
    /// </summary>
    public bool _mobileAutoDetectLangId = true;

    /// <summary>
    /// Holds strings for _currLangId only and is emptied by Refresh before each load. The XML
    /// loader keeps the first text seen for a repeated key, while a repeated key in a binary file
    /// throws and ends that load.
    /// </summary>
    protected Dictionary<StringId, string> _items = new Dictionary<StringId, string>();

    /// <summary>
    /// Refresh sets a real language before loading, so GetItem's lazy load happens on its first
    /// call only.
    /// </summary>
    protected LangId _currLangId = LangId.Count;

    /// <summary>
    /// Holds the exception that ended the last LoadFromBinary call, or null after a successful one;
    /// LoadFromXml never sets it.
    /// </summary>
    protected Exception lastError;

    /// <summary>
    /// The language is stored before parsing, so if LoadFromXml throws, _currLangId already matches
    /// and GetItem will not retry, and the dictionary keeps whatever Items were added before the
    /// failure. Passing LangId.Count leaves the nothing-loaded mark in place, so each later GetItem
    /// reloads, and lookups then use the key "Count".
    /// </summary>
    public void Refresh(LangId langId)
    {
        _currLangId = langId;
        _items.Clear();

        LoadFromXml();
    }

    /// <summary>
    /// Fills _items for _currLangId from a binary file instead of the XML asset, reporting failure
    /// through lastError.
    /// </summary>
    private void LoadFromBinary()
    {
        // An asset named T with ko_KR gives the file name "T.ko_KR", looked up inside dataPath.
        string fileName = string.Format("{0}.{1}", _stringTableText.name, _currLangId.ToString());

        string path = Path.Combine(dataPath, fileName);
        // Cleared first so lastError reflects only this attempt.
        lastError = null;
        
        try
        {
            FileStream stream = new FileStream(path, FileMode.Open);

            BinaryReader reader = new BinaryReader(stream);

            // Layout: a 32-bit count, then that many pairs of a 32-bit StringId number and a
            // length-prefixed UTF-8 string as written by BinaryWriter.Write(string).
            int nums = reader.ReadInt32();

            for (int i = 0; i < nums; ++i)
            {
                // The cast does not check the number against defined members, so any int becomes a
                // key.
                StringId key = (StringId)reader.ReadInt32();

                string value = reader.ReadString();

                // Empty strings are not stored, so GetItem returns "[ERROR]" for them, unlike the
                // XML path, which stores an empty string.
                if (string.IsNullOrEmpty(value))
                    continue;

                // Dictionary.Add throws on a repeated key; the catch below then ends the load,
                // keeping the entries added before it.
                _items.Add(key, value);
            }

            stream.Close();

            Debug.Log("Loaded : " + fileName);
        }
        catch (Exception e)
        {
            // A missing file or a file shorter than its count says ends up here; the error is
            // logged and kept instead of thrown, so the caller only sees it through lastError.
            lastError = e;

            Debug.Log(e.ToString());
        }
    }

    /// <summary>
    /// Walks the XML and hands each Item element to ParserItem, which reads through that Item's end
    /// tag before returning, so this loop resumes at the node after it.
    /// </summary>
    private void LoadFromXml()
    {
        // Parsing starts at the second character of the asset text and the first is discarded
        // unread. An empty asset text makes Substring throw, and a null _stringTableText throws
        // before that.
        using (var sr = new System.IO.StringReader(_stringTableText.text.Substring(1)))
        {
            using (var reader = XmlReader.Create(sr))
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            // The name test is case-sensitive; other elements such as the root are
                            // passed over, and Items nested in them are still reached because Read
                            // walks into child nodes.
                            if ("Item" == reader.Name)
                                ParserItem(reader);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts with the reader on an Item start tag and stores one text for _currLangId in _items
    /// when it reaches that Item's end tag.
    /// </summary>
    private void ParserItem(XmlReader reader)
    {
        string stringIdStr = reader.GetAttribute("StringId");

        // Enum.Parse is case-sensitive here and throws on a missing attribute or an unknown name,
        // which aborts the whole load; it also accepts a number string, so StringId="5" gives
        // Main_Play.
        StringId stringId = (StringId) Enum.Parse(typeof (StringId), stringIdStr);

        // Texts of this Item keyed by LangId attribute, with text outside any SubItem kept under
        // the empty string.
        Dictionary<string, string> rawItems = new Dictionary<string, string>();

        // Starts empty, so text before the first SubItem counts as the untagged fallback.
        string currentLang = string.Empty;

        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    if ("SubItem" == reader.Name)
                    {
                        // GetAttribute returns null when the SubItem has no LangId, and the next
                        // Add then throws on the null key.
                        currentLang = reader.GetAttribute("LangId");
                    }
                    break;
                // Only Text nodes are stored: indentation between elements arrives as Whitespace
                // nodes and CDATA sections as CDATA nodes. Two texts for the same language in one
                // Item make Add throw, ending the load.
                case XmlNodeType.Text:
                    rawItems.Add(currentLang, reader.Value);
                    break;
                case XmlNodeType.EndElement:
                    // Text after a SubItem is the untagged fallback again.
                    if ("SubItem" == reader.Name)
                        currentLang = string.Empty;
                    // At the Item's end tag one text is chosen. With rawItems holding "" as "Play"
                    // and "ko_KR" as "K", ko_KR gets "K" and de_DE gets "Play"; without the
                    // untagged text, de_DE would get an empty string.
                    if ("Item" == reader.Name)
                    {
                        // 적합한것을 찾아 넣어준다.
                        string value = string.Empty;
                        
                        // LangId.ToString() gives the member name, for example "ko_KR", which is
                        // the key the SubItem attribute must match.
                        if(rawItems.TryGetValue(_currLangId.ToString(), out value))
                        {
                            string temp;

                                if(_items.TryGetValue(stringId, out temp))
                                {
                                    // A StringId already present keeps its first text; only this
                                    // branch logs the collision.
                                    Debug.Log("Key 충돌 key=" + stringId);
                                }
                                else
                                {
                                    _items.Add(stringId, value);
                                }
                            }            
                            else if (rawItems.TryGetValue(string.Empty, out value))
                            {
                                // As above, a repeated StringId keeps the first text.
                                if(!_items.ContainsKey(stringId))
                                    _items.Add(stringId, value);
                            }
                            else
                            {
                            // 비어있다.
                            // 다른건 다 찼는데, 이놈만 공백인 경우가 있을 수 있으니 못찾으면 공백으로 넣어준다.
                            if(!_items.ContainsKey(stringId))
                                _items.Add(stringId, string.Empty);
                            }
                        // Returning leaves the reader on the Item's end tag for LoadFromXml to
                        // move past. If the XML ends before that tag, the loop exits and nothing
                        // is stored for this Item.
                        return;
                    }
                    break;
            }
        }
    }

	/// <summary>
	/// Returns the text for stringId in the loaded language, loading _defaultLangId first when
	/// nothing has been loaded.
	/// </summary>
	public string GetItem(StringId stringId)
	{
        // Later calls use the loaded table even if _defaultLangId changes afterwards, until
        // Refresh is called.
        if(_currLangId == LangId.Count)
            Refresh(_defaultLangId);

        string ret;

        if (_items.TryGetValue(stringId, out ret))
        {
            return ret;
        }
        else
        {
            // Returned for a key with no entry at all; an Item without usable text was stored as
            // an empty string and returns that instead.
            return "[ERROR]";
        }
	}

	/// <summary>
	/// Publishes this component and, with auto-detect on, picks _defaultLangId. Nothing is loaded
	/// here, so the choice takes effect at the first GetItem, provided no language was loaded
	/// before.
	/// </summary>
	void Awake()
	{
        _instance = this;

        if (_mobileAutoDetectLangId)
        {
			// Korean, Simplified Chinese, French, German and Japanese map directly; every other
			// system language goes to the default branch.
			switch(Application.systemLanguage)
			{
				case SystemLanguage.Korean:
				_defaultLangId = LangId.ko_KR;
				break;
				case SystemLanguage.ChineseSimplified:
				_defaultLangId = LangId.zh_CN;
				break;
				case SystemLanguage.French:
				_defaultLangId = LangId.fr_FR;
				break;
				case SystemLanguage.German:
				_defaultLangId = LangId.de_DE;
				break;
				case SystemLanguage.Japanese:
				_defaultLangId = LangId.ja_JP;
				break;
				// Any system language not listed above, Spanish and Traditional Chinese included,
				// falls through to the string returned by RalratiaBinding.
				default:
					string lang = RalratiaBinding.getCurrentLanguage();
					// Both zh-Hans and zh-Hant map to zh_CN and any other string maps to en_US, so
					// this switch never picks es_ES or zh_TW.
					if(lang == "zh-Hans" || lang == "zh-Hant") //중국어
					{
						_defaultLangId = LangId.zh_CN;
					}
					else	//영어
					{
						_defaultLangId = LangId.en_US;
					}
				break;
			}
        }
    }

    /// <summary>
    /// ContextMenu lists this method as Export in the component's Inspector menu, and the editor
    /// also calls it when drawing gizmos; either way it republishes the component and reloads when
    /// needed.
    /// </summary>
    [ContextMenu("Export")]
    void OnDrawGizmos()
    { 
        // Play mode is left to Awake and GetItem.
        if (Application.isPlaying)
            return;

        // Sets the static handle in edit mode as well, on each gizmo pass.
        _instance = this;

        // Reloads only when the loaded language differs from _defaultLangId, which includes the
        // first pass while _currLangId is still Count, so repeated gizmo draws do not reparse; an
        // edit to the XML asset alone does not trigger a reload here.
        if(_currLangId != _defaultLangId)
        {
            Refresh(_defaultLangId);
        }
    }
}
