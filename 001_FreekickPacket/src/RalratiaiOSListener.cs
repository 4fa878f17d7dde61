/*
 * Unity component that survives scene loads and turns purchase results, which arrive as strings,
 * into a popup opened through NetEventHandler, whose button handler ends the popup.
 */
using UnityEngine;

public class RalratiaiOSListener : MonoBehaviour
{
	// Use this for initialization
    void Start () {
        DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnPurchasesComplete(string strItemID)
	{
        Debug.Log("[Unity3D] Dev - Call OnPurchasesComplete() strItemID=" + strItemID);

		// The product passed on is IAPItemButtonHelper._curIapID; strItemID is only logged.
		GUIEventHandler1.instance.OnPurchasedProduct(IAPItemButtonHelper._curIapID);

		NetEventHandler.instance.BeginPopup(OnPopupButton, null, string.Empty, StringTable._instance.GetItem(StringTable.StringId.Shop_InAppPurchase_Success));
	}

	public void OnPurchasesError(string strError)
	{
		// int.Parse throws on a non-numeric string; a code of 2 ends the popup without showing the
		// failure message.
		if(int.Parse(strError) == 2)
		{
            OnPopupButton();
            return;
		}

        NetEventHandler.instance.BeginPopup(OnPopupButton, null, string.Empty, StringTable._instance.GetItem(StringTable.StringId.Shop_InAppPurchase_Failed));
	}

    //
    // 인앱 결제 결과 팝업 종료 핸들러
    //
    private void OnPopupButton()
    {
        NetEventHandler n = NetEventHandler.instance;
        n.EndPopup();
    }
}
