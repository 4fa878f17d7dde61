using UnityEngine;

/// <summary>
/// Receives the Android store and Ralratia callbacks; the native side calls them by this
/// GameObject's name with SendMessage(method, string). A completed purchase (args: the pay code)
/// gives the product, an error (args: the store's error code) replaces the waiting popup with the
/// failure, a cancel closes it. Callbacks the game has no use for are logged.
/// </summary>
public class RalratiaADListener : MonoBehaviour, Ralratia.IRalratiaADListener
{
	public static RalratiaADListener _instance;

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void onItemQueryComplete(string args) { Debug.Log("onItemQueryComplete " + args); }
	public void onItemPurchaseComplete(string args) { OnPurchaseComplete(args); }
	public void onError(string args) { OnPurchaseError(args); }
	public void onDlgError(string args) { OnPurchaseError(args); }
	public void onDlgPurchaseCancel(string args) { OnPopupButton(); }
	public void onLGUQueryComplete(string args) { Debug.Log("onLGUQueryComplete " + args); }
	public void onLGUPurchaseComplete(string args) { OnPurchaseComplete(args); }
	public void onLGUPurchaseError(string args) { OnPurchaseError(args); }
	public void onLGUPurchaseCancel(string args) { OnPopupButton(); }
	public void onPurchaseChange(string args) { Debug.Log("onPurchaseChange " + args); }

	/// <summary>
	/// Multistore result: IAP_ACK_OK completes the purchase, any other code fails it.
	/// </summary>
	public void onRequestPurchaseCallback(string args)
	{
		int code;
		if (int.TryParse(args, out code) && code == RalratiaADBinding.IAP_ACK_OK)
			OnPurchaseComplete(args);
		else
			OnPurchaseError(args);
	}

	public void OnKTResultPurchase(string args) { OnPurchaseComplete(args); }
	public void OnKTError(string args) { OnPurchaseError(args); }
	public void onGetGiftFailed(string arg) { Debug.Log("onGetGiftFailed " + arg); }
	public void onGetGift(string arg) { Debug.Log("onGetGift " + arg); }
	public void RalratiaLiveShowLoadingDialog(string args) { Debug.Log("RalratiaLiveShowLoadingDialog " + args); }
	public void RalratiaLiveHideLoadingDialog(string args) { Debug.Log("RalratiaLiveHideLoadingDialog " + args); }
	public void RalratiaLiveOnEvent(string args) { Debug.Log("RalratiaLiveOnEvent " + args); }
	public void BGMContinue(string arg) { SoundManager.instance.PlayNextBGM(); }

	void OnPurchaseComplete(string args)
	{
		Debug.Log("[Unity3D] OnPurchaseComplete args=" + args);

		GUIEventHandler1.instance.OnPurchasedProduct(IAPItemButtonHelper._curIapID);

		NetEventHandler.instance.BeginPopup(OnPopupButton, null, string.Empty, StringTable._instance.GetItem(StringTable.StringId.Shop_InAppPurchase_Success));
	}

	void OnPurchaseError(string args)
	{
		Debug.Log("[Unity3D] OnPurchaseError args=" + args);

		NetEventHandler.instance.BeginPopup(OnPopupButton, null, string.Empty, StringTable._instance.GetItem(StringTable.StringId.Shop_InAppPurchase_Failed));
	}

	// 인앱 결제 결과 팝업 종료 핸들러
	void OnPopupButton()
	{
		NetEventHandler.instance.EndPopup();
	}
}
