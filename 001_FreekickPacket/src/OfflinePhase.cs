/*
 * Shows the offline panel on entry and, unlike the base phase, reports itself as not online.
 */
using UnityEngine;
using CalviLor;

[System.Serializable]
public class OfflinePhase : Phase {
	public UIPanel _offlinePanel = null;

	public override void Begin ()
	{
		NetEventHandler net = NetEventHandler.instance;
		
		net._uiPanelManager.BringIn(_offlinePanel);
	}

	public override bool isOnlinePhase()
	{
		return false;
	}
}
