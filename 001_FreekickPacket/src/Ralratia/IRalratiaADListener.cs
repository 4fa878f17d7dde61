/*
 * Listener whose implementer receives callbacks for item queries, purchases, purchase
 * cancellations and errors, gift retrieval, showing and hiding a loading dialog, events and
 * background music. Every callback takes a single string argument.
 */
namespace Ralratia
{
	public interface IRalratiaADListener
	{
		void onItemQueryComplete(string args);
		
		void onItemPurchaseComplete(string args);
		
		void onError(string args);
		
		void onDlgError(string args);
		
		void onDlgPurchaseCancel(string args);
		
		void onLGUQueryComplete(string args);
		
		void onLGUPurchaseComplete(string args);
		
		void onLGUPurchaseError(string args);
		
		void onLGUPurchaseCancel(string args);
		
		void onPurchaseChange(string args);
		
		void onRequestPurchaseCallback(string args);
		
		void OnKTResultPurchase(string args);
		
		void OnKTError(string args);
		
		void onGetGiftFailed(string arg);
		
		void onGetGift(string arg);
		
		void RalratiaLiveShowLoadingDialog(string args);
		
		void RalratiaLiveHideLoadingDialog(string args);
		
		void RalratiaLiveOnEvent(string args);
		
		void BGMContinue(string arg);
	}
}
