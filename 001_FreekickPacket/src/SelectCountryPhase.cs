/*
 * Offline phase that shows the country panel. On OK it saves the chosen country code and starts
 * the join phase. With nothing selected, it shows a popup that reopens this phase.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SelectCountryPhase : Phase
{
	public UIPanel _selectCountryPanel;
	
	public override void Begin()
	{
		NetEventHandler		evtHandler = NetEventHandler.instance;
		
		evtHandler._uiPanelManager.BringIn(_selectCountryPanel);
	}
	
	public void Event_OK()
	{
		NetEventHandler		evtHandler = NetEventHandler.instance;
		
		UIScrollList		countryList = SelectFlagGroup._instance._countryList;
		if (countryList.SelectedItem == null)
		{
			evtHandler.BeginPopup(
				evtHandler.BeginSelectCountryPhase,
				null,
				StringTable._instance.GetItem(StringTable.StringId.POP_SelectCountryFailed_NotSelectCountry_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_SelectCountryFailed_NotSelectCountry_Message));
			
			return;
		}
		
		CountryUIListItem		uiListItem		= countryList.SelectedItem.gameObject.GetComponentInChildren<CountryUIListItem>();
		
		// If the selected row has no CountryUIListItem, the saved country is left as it was, but
		// the join phase still starts.
		if(null != uiListItem)
		{
			SaveData.SetCountry(uiListItem._countryCode);
		}
		
		evtHandler.BeginJoinPhase();
	}
	
	public override bool isOnlinePhase()
	{
		return false;
	}
}
