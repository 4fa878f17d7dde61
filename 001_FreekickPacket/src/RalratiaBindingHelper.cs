using UnityEngine;


public static class RalratiaBindingHelper {
	
	public static void Init() {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return; }
		
		string ralratiaHost = Setting.instance.GetStringValue("/setting/ralratia/ralratia_host");
		ushort ralratiaPort = (ushort)Setting.instance.GetIntValue("/setting/ralratia/ralratia_port");
		
		int gmaevilGameID = Setting.instance.GetIntValue("/setting/ralratia/ralratia_game_id");
		int salesCode = Setting.instance.GetIntValue("/setting/ralratia/sales_code");
		
		int newsID = Setting.instance.GetIntValue("/setting/ralratia/news_id");
		int liveID = Setting.instance.GetIntValue("/setting/ralratia/live_id");
		
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			Debug.Log("RalratiaBinding.sendProfileData ralratiaHost=" + ralratiaHost + ", ralratiaPort=" + ralratiaPort + ", gmaevilGameID=" + gmaevilGameID + ", salesCode=" + salesCode);
			RalratiaBinding.sendProfileData(ralratiaHost, ralratiaPort, gmaevilGameID, salesCode);
			
			Debug.Log("RalratiaBinding.createNewsBanner newsID=" + newsID);
			RalratiaBinding.createNewsBanner(newsID, RalratiaBinding.GVDirection.Up);
			
			if(Is_iPad() == true) {
				Debug.Log("RalratiaBinding.createLive liveID=" + liveID);
				RalratiaBinding.createLive(liveID, 512 * 1.6f, 96 * 1.6f);
			}
			else {
				Debug.Log("RalratiaBinding.createLive liveID=" + liveID);
				RalratiaBinding.createLive(liveID, 240 * 1.6f, 20 * 1.6f);
			}
			
			RalratiaBinding.initPurchases();
			
			int productIndex = 0;
			string[] iapNames = Setting.instance.GetNodeNames("/setting/game/iap");
			foreach(string iapName in iapNames) {
				int itemSeq = Setting.instance.GetIntValue("/setting/game/iap/" + iapName + "/seq");
				string itemPayCode = Setting.instance.GetStringValue("/setting/game/iap/" + iapName + "/id");
				RalratiaBinding.addPurchasesItem(itemSeq, itemPayCode);
				_iapProductTable.Add(itemPayCode, productIndex);
				Debug.Log(_iapProductTable + " : " + itemPayCode + " / " + productIndex.ToString());
				productIndex++;
			}
			
			RalratiaBinding.registerNotification();
			RalratiaBinding.resetNotification();
		}
	}
	
	public static void ShowNewsBanner(bool b) {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return; }
		
		switch(Application.platform) {
		case RuntimePlatform.Android:
			RalratiaADBinding.showNewsBanner(b);
			break;
		case RuntimePlatform.IPhonePlayer:
			RalratiaBinding.showNewsBanner(b);
			break;
		default:
			break;
		}
		
	}
	
	public static bool _isShowLive = false;
	public static void ShowLive(bool b) {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return; }
		
		if(_isShowLive == b) {
			
		}
		else {
			_isShowLive = b;
			
			switch(Application.platform) {
			case RuntimePlatform.Android:
				RalratiaADBinding.showRalratiaLive(b);
				break;
			case RuntimePlatform.IPhonePlayer:
				RalratiaBinding.showLive(b);
				break;
			default:
				break;
			}
		}
	}
	
	public static bool Is_iPad() {
#if UNITY_IPHONE && !UNITY_EDITOR
		return RalratiaBinding.is_iPad();
#endif
		return false;
	}

	public static string GetUUID() {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return SystemInfo.deviceUniqueIdentifier; }
		
		switch(Application.platform) {
		case RuntimePlatform.Android:
			return RalratiaADBinding.getDeviceID();
		case RuntimePlatform.IPhonePlayer:
			return RalratiaBinding.getDeviceUUID();
		default:
			break;
		}
		
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static string GetAndroidID() {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return "0"; }
		
		switch(Application.platform) {
		case RuntimePlatform.Android:
			return RalratiaADBinding.getAndroidID();
		case RuntimePlatform.IPhonePlayer:
			break;
		default:
			break;
		}
		
		return "0";
	}

	public static string GetPhoneNumber() {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { 
			return "01012345678";
		}
		
		switch(Application.platform) {
		case RuntimePlatform.Android:
			string vendor = Setting.instance.GetStringValue("/setting/ralratia/vendor");
			if(vendor == "GOOGLE") {
				return RalratiaADBinding.getAndroidID();
			}
			
			return RalratiaADBinding.getPhoneNumber();
		case RuntimePlatform.IPhonePlayer:
			break;
		default:
			break;
		}
		
		return "01012345678";
	}

	public static int CheckDevice() {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return 0; }
		
		return RalratiaBinding.checkDevice();
	}

	public static string GetCurrentLanguage() {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return "Unknown"; }
		
		string returnStr = null;
		
		switch(Application.platform) {
		case RuntimePlatform.Android:
			returnStr = RalratiaADBinding.getLanguage();
			break;
		case RuntimePlatform.IPhonePlayer:
			returnStr = RalratiaBinding.getCurrentLanguage();
			break;
		default:
			break;
		}
		
		if(returnStr == null) { return "Unknown"; }
		
		return returnStr;
	}
	
	public static System.Collections.Generic.Dictionary<string, int> _iapProductTable = new System.Collections.Generic.Dictionary<string, int>();
	
	public static void Purchase(string productID) {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return; }
		
		Debug.Log("Purchase productID=" + productID);
		
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			RalratiaBinding.requestProductData(_iapProductTable[productID]);
		}
		else if(Application.platform == RuntimePlatform.Android) {
			int itemSeq = Setting.instance.GetIntValue("/setting/game/iap/" + IAPItemButtonHelper._curIapID + "/seq");
			string itemPayCode = Setting.instance.GetStringValue("/setting/game/iap/" + IAPItemButtonHelper._curIapID + "/id");
			double d = Setting.instance.GetDoubleValue("/setting/game/iap/" + IAPItemButtonHelper._curIapID + "/price");
			int itemPrice = (int)(d + 0.5);
			
			int itemNameSeq = Setting.instance.GetIntValue("/setting/game/iap/" + IAPItemButtonHelper._curIapID + "/item_name_seq");
			Debug.Log("BuyItemRequest itemSeq=" + itemSeq + ", itemNameSeq=" + itemNameSeq + ", itemName=" + IAPItemButtonHelper._curIapID + ", itemPayCode=" + itemPayCode);
			
			string vendor = Setting.instance.GetStringValue("/setting/ralratia/vendor");
			if(vendor == "GOOGLE") {
				RalratiaADBinding.PopPurchaseGoogleStore(RalratiaADListener._instance.gameObject, itemPayCode);
			}
			else {
				if(vendor == "LGT") {
					NetworkGO.instance.BuyItemRequest(0, 0, IAPItemButtonHelper._curIapID, IAPItemButtonHelper._curIapID, itemPrice, "0", 0, PurchaseCloseEvent);
				}
				else {
					NetworkGO.instance.BuyItemRequest(itemSeq, itemNameSeq, IAPItemButtonHelper._curIapID, itemPayCode, itemPrice, string.Empty, 0, PurchaseCloseEvent);
				}
			}
		}
	}
	
	public static void PurchaseCloseEvent() {
		if(NetworkGO.instance.retMessage != null) {
			Debug.Log("PurchaseCloseEvent failed");
			
			NetEventHandler.instance.BeginPopup(delegate() {
				}, null, string.Empty, NetworkGO.instance.retMessage);
			return;
		}
		
		Debug.Log("PurchaseCloseEvent success");
		
		string itemPayCode = Setting.instance.GetStringValue("/setting/game/iap/" + IAPItemButtonHelper._curIapID + "/id");
		
		string appID = Setting.instance.GetStringValue("/setting/ralratia/aid");
		
		string vendor = Setting.instance.GetStringValue("/setting/ralratia/vendor");
		
		switch(vendor) {
		case "SKT":
			RalratiaADBinding.PopPurchaseTStore(RalratiaADListener._instance.gameObject, itemPayCode);
			break;
		case "KT":
			RalratiaADBinding.PopPurchaseKTStore(RalratiaADListener._instance.gameObject, itemPayCode);
			break;
		case "GOOGLE":
			RalratiaADBinding.PopPurchaseGoogleStore(RalratiaADListener._instance.gameObject, itemPayCode);
			break;
		case "LGT":
			RalratiaADBinding.PopPurchaseLGUStore(RalratiaADListener._instance.gameObject, itemPayCode);
			break;
		default:
			break;
		}
	}
	
	public static void CancelAllLocalNotifications() {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return; }
		
		switch(Application.platform) {
		case RuntimePlatform.Android:
			RalratiaADBinding.cancelLocalPushNotification(1);
			break;
		case RuntimePlatform.IPhonePlayer:
			EtceteraTwoBinding.cancelAllLocalNotifications();
			break;
		default:
			break;
		}
	}
	
	public static void ScheduleLocalNotification(int secondsFromNow, string text, string action) {
		if(Setting.instance.GetBoolValue("/setting/ralratia/enabled") == false) { return; }
		
		string productName = Setting.instance.GetStringValue("/setting/build/product_name");
		
		switch(Application.platform) {
		case RuntimePlatform.Android:
			RalratiaADBinding.setLocalPushNotification(1, string.Empty, productName, text, string.Empty, secondsFromNow);
			break;
		case RuntimePlatform.IPhonePlayer:
			EtceteraTwoBinding.scheduleLocalNotification(secondsFromNow, text, action);
			break;
		default:
			break;
		}
	}
	
	public static void SetServerNotification(bool enable) {
		switch(Application.platform) {
		case RuntimePlatform.Android:
			RalratiaADBinding.setUserAcceptC2dm(enable);
			break;
		default:
			break;
		}
	}
}
