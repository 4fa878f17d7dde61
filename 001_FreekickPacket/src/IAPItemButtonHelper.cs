/*
 * Starts an in-app purchase when its button is tapped. Awake routes the button to OnButtonTab. A
 * device check result of 2 shows a notice and stops. Otherwise the tap records the id in the
 * static _curIapID, reads the product id from settings, closes the coin or coco cash panel, shows
 * a waiting popup and dispatches the purchase. Simulation and platforms other than iPhone and
 * Android report success straight to OnPurchasedProduct. iPhone buys at once. On Android, the
 * three listed vendor codes first ask for confirmation showing the name and price, while GOOGLE
 * buys at once.
 */
using UnityEngine;

public class IAPItemButtonHelper : MonoBehaviour {
#region properties
	public string _iapID;
	public bool _coinItem;
	/// <summary>
	/// The static value is shared by all buttons and holds the most recently tapped id.
	/// GetIAPItemName reads it.
	/// </summary>
	public static string _curIapID = string.Empty;
#endregion
#region MonoBehaviour functions
	void Awake() {
		UIButton uiButton = GetComponent<UIButton>();
		uiButton.scriptWithMethodToInvoke = this;
		uiButton.methodToInvoke = "OnButtonTab";
	}
#endregion
#region events
	void OnButtonTab() {
		int codeMarketType = RalratiaBindingHelper.CheckDevice();//@check device
		if (codeMarketType == 2)
		{
			NetEventHandler.instance.BeginPopup(
				delegate() {
					;
				}, 
				null,
				StringTable._instance.GetItem(StringTable.StringId.POP_IAPCracker_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_IAPCracker_Message)
			);
			return;
		}
		
		_curIapID = _iapID;
		// The product id comes from a settings path built from _iapID.
		string productID = Setting.instance.GetStringValue("/setting/game/iap/" + _iapID + "/id");
		
		if (_coinItem)
			GUIEventHandler1.instance.OnCashToCoinCancel();
		else
			GUIEventHandler1.instance.OnCashToCocoCancel();
		
		NetEventHandler.instance.BeginPopup(null, null, string.Empty, StringTable._instance.GetItem(StringTable.StringId.Shop_InAppPurchase_Waiting));
		Debug.Log(string.Format("Purchase : {0}", productID));
		
		// In simulation, success is reported immediately on every platform, ahead of the platform
		// branches.
		if (Setting.instance.GetBoolValue("/setting/game/storekit_simulation"))
		{
			GUIEventHandler1.instance.OnPurchasedProduct(productID);
			return;
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			RalratiaBindingHelper.Purchase(productID);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			string vendor = Setting.instance.GetStringValue("/setting/ralratia/vendor");
			
			// An Android vendor not listed here buys nothing, while the waiting popup is already
			// open.
			switch(vendor) {
			case "SKT":
			case "KT":
			case "LGT":
				{
					string price = Setting.instance.GetStringValue("/setting/game/iap/" + _curIapID + "/price");
					NetEventHandler.instance.BeginPopup(
						delegate() {
							// On confirm, the waiting popup is reopened before the purchase call.
							NetEventHandler.instance.BeginPopup(null, null, string.Empty, StringTable._instance.GetItem(StringTable.StringId.Shop_InAppPurchase_Waiting));
							RalratiaBindingHelper.Purchase(productID);
						}, 
						delegate() {
							;
						}, 
						StringTable._instance.GetItem(StringTable.StringId.POP_IAPNotify_Title),
						string.Format(StringTable._instance.GetItem(StringTable.StringId.POP_IAPNotify_Message), GetIAPItemName(), price)
					);
				}
				break;
				
			case "GOOGLE":
				NetEventHandler.instance.BeginPopup(null, null, string.Empty, StringTable._instance.GetItem(StringTable.StringId.Shop_InAppPurchase_Waiting));
				RalratiaBindingHelper.Purchase(productID);
				break;
			}
		}
		else
		{
			GUIEventHandler1.instance.OnPurchasedProduct(productID);
		}
	}
	
	// Returns the name of IAP item. 
	// The name is defined at StringTable by id defined "IAPItemName_" + _curIapID
	// if there's no id defined, return empty string
	string GetIAPItemName() {
		// Enum.IsDefined matches the name case-sensitively.
		string iapItemIdStr = "IAPItemName_" + _curIapID;
		if (!System.Enum.IsDefined(typeof(StringTable.StringId), iapItemIdStr))
		{
			Debug.LogError("스트링테이블에 다음 항목이 없습니다. element=[" + iapItemIdStr + "]");
			return string.Empty;
		}
		
		StringTable.StringId stringId = (StringTable.StringId)System.Enum.Parse(typeof(StringTable.StringId), iapItemIdStr);
		return StringTable._instance.GetItem(stringId);
	}
#endregion
}
