/*
 * Offline phase that shows a network warning popup. OK starts the ranking-address phase when
 * rankingMode is set, and the notice phase otherwise. Cancel or Back returns to base.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WarningParse : Phase
{
	protected bool _alreadyOK = false;

	public override void Begin()
	{
		NetEventHandler handler = NetEventHandler.instance;
		
		handler.BeginPopup(OnPopOKButton, OnPopCancelButton,
			StringTable._instance.GetItem(StringTable.StringId.POP_NetworkWarning_Title),
			StringTable._instance.GetItem(StringTable.StringId.POP_NetworkWarning_Message));
	}
	
	public override void End()
	{
		base.End();
	}
	
	public override void Update()
	{
		base.Update();
		
		// Once OK has been pressed, each Update that still runs on this phase calls OnPopOKButton
		// again.
		if(_alreadyOK)
		{
			OnPopOKButton();
		}
	}
	
	public void OnPopOKButton()
	{
		NetEventHandler evtHandler = NetEventHandler.instance;

		if(true == evtHandler.rankingMode)
		{
			evtHandler.BeginRankingAddrPhase();
		}
		else
		{
			evtHandler.BeginNoticePhase();
		}

		// Set after the next phase has been started, so it takes effect from the following Update.
		_alreadyOK = true;
	}
	
	public void OnPopCancelButton()
	{
		NetEventHandler evtHandler = NetEventHandler.instance;
		evtHandler.ReturnToBase();
	}
	
	public override void OnBackButton()
	{
		base.OnBackButton();
		
		OnPopCancelButton();
	}
									
	public override bool isOnlinePhase()
	{
		return false;
	}
}
