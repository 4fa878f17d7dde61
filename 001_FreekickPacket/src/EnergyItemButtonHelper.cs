/*
 * Buys an energy item when its button is tapped. Awake routes the button to OnButtonTab, which
 * reads the item at _energyItemIndex from Constants and checks the balance of that item's
 * currency. If the balance is short, a popup offers the matching cash shop and nothing is charged.
 * Otherwise the price is deducted, drinks and/or boost are granted and a confirmation popup is
 * shown.
 */
using UnityEngine;

public class EnergyItemButtonHelper : MonoBehaviour {
#region properties
	public int _energyItemIndex;
#endregion
#region MonoBehaviour functions
	void Awake() {
		UIButton uiButton = GetComponent<UIButton>();
		uiButton.scriptWithMethodToInvoke = this;
		// UIButton invokes the handler by this name string, so renaming OnButtonTab silently
		// breaks the button.
		uiButton.methodToInvoke = "OnButtonTab";
	}
#endregion
#region events
	void OnButtonTab() {
		Constants.EnergyItemData energyItemData = Constants.instance._energyItemDatas[_energyItemIndex];
		// A money type that isn't listed here falls through without any charge and still grants
		// the item.
		switch (energyItemData.moneyType) {
		case Constants.EnergyItemData.MoneyType.Coin:
			if (SaveData.GetGameMoney() < energyItemData.price) {
				PopupWindow._instance.Begin(
					delegate() {
						GUIEventHandler1.instance.OnCashToCoinButton();
					}, 
					delegate() {
						;
					}, 
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoin_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoin_Message));
				return;
			}
			SaveData.SetGameMoney(SaveData.GetGameMoney() - energyItemData.price);
			break;
		case Constants.EnergyItemData.MoneyType.Coco:
			if (SaveData.GetCoco() < energyItemData.price) {
				PopupWindow._instance.Begin(
					delegate() {
						GUIEventHandler1.instance.OnCashToCocoButton();
					}, 
					delegate() {
						;
					}, 
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoco_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoco_Message));
				return;
			}
			SaveData.SetCoco(SaveData.GetCoco() - energyItemData.price);
			break;
		}

		// The drink amount and the boost are granted independently, so one item can give both.
		if (energyItemData.energyDrink != 0) {
			SaveData.IncreaseEnergyDrink(energyItemData.energyDrink);
			FlurryLogger.OnBuyEnergyDrink(energyItemData.energyDrink);
			// The purchase is tagged "E" followed by the drink count, for example "E3".
			CologBinding.OnBuyItem("E" + energyItemData.energyDrink.ToString());
		}

		if (energyItemData.energyBoost) {
			SaveData.SetEnergyBoost(true);
		}
		
		PopupWindow._instance.Begin(
			GUIEventHandler1.instance.OnCashToEnergyCancel,
			null,
			StringTable._instance.GetItem(StringTable.StringId.POP_BoughtEnergyItem_Title),
			StringTable._instance.GetItem(StringTable.StringId.POP_BoughtEnergyItem_Message)
		);
	}
#endregion
}
