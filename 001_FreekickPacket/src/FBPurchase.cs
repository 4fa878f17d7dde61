/*
 * Extends the base purchase handler so that a successful purchase also notifies the GUI handler
 * with the product id, and a failed one is logged.
 */
using UnityEngine;
public class FBPurchase : PurchaseBase
{
	public override void purchaseSuccessful( string productIdentifier, int quantity )
	{
		base.purchaseSuccessful(productIdentifier, quantity);

		GUIEventHandler1.instance.OnPurchasedProduct(productIdentifier);
	}

	public override void purchaseFailed(string errMsg)
	{
		base.purchaseFailed(errMsg);
		Debug.Log("purchaseFailed : " + errMsg);
	}
}
