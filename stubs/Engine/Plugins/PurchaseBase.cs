// Stand-in for PurchaseBase (an outside store-purchase script, not available here): the base whose
// result callbacks FBPurchase overrides; the base only logs the result.
using UnityEngine;

public class PurchaseBase : MonoBehaviour
{
    public virtual void purchaseSuccessful(string productIdentifier, int quantity) { Debug.Log("purchaseSuccessful " + productIdentifier + " x" + quantity); }

    public virtual void purchaseFailed(string errMsg) { Debug.Log("purchaseFailed " + errMsg); }
}
