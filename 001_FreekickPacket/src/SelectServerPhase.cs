/*
 * Offline phase that fetches the server list, retries on failure and lets the player pick a live
 * server to log into. Begin opens a waiting popup, sends the first request and starts a timer.
 * Update then polls every frame while _requestServerList is set. An empty list, or no result after
 * WAIT_TIME seconds, causes another request. Once the retries run out, a failure popup leads back
 * to the title. OnOKButton copies the chosen server's address, port and id onto NetEventHandler
 * and then starts the login phase.
 */
using System;
using UnityEngine;
using FreekickPacket;

[System.Serializable]
public class SelectServerPhase : Phase
{
	public	const	float						WAIT_TIME		= 30.0f;
	/// <summary>
	/// Counts retries after the first request: the count goes 0 to 1 to 2 to 3, so at most four
	/// requests are sent before giving up.
	/// </summary>
	public	const	short						TRY_REQ_COUNT	= 3;

	public UIPanel								_selectServerPanel;
	
	protected bool								_requestServerList = false;

	protected float								_requestTiming = 0;
	protected short								_tryRequestCount = 0;

	
	public override void Begin()
	{
		NetEventHandler		evtHandler		= NetEventHandler.instance;

		evtHandler.BeginPopup(null, null,
			StringTable._instance.GetItem(StringTable.StringId.POP_RequestServerList_Title),
			StringTable._instance.GetItem(StringTable.StringId.POP_RequestServerList_Message));
		
		evtHandler.RequestServerList();
		
		_requestServerList = true;
		// realtimeSinceStartup ignores Time.timeScale, so the timeout keeps running while the game
		// is paused.
		_requestTiming = Time.realtimeSinceStartup;
		_tryRequestCount = 0;
	}

	public override void End()
	{
		base.End();
	}
	
	public override void Update()
	{
		base.Update();
		
		NetEventHandler		handler		= NetEventHandler.instance;

		// This flag is cleared on success or on final failure, which stops all further polling.
		if(true == _requestServerList)
		{
			if(handler.IsDoneServerList())
			{
				handler.ParseServerList();
				
				// Any non-empty list counts as success; the servers in it are not checked here.
				if(0 < handler.serverListRoot._serverList.Count)
				{
					_requestServerList = false;
					
					PopupWindow._instance.End();

					handler._uiPanelManager.BringIn(_selectServerPanel);
				}
				else
				{
					Debug.LogWarning("ServerList - Request failed! (Empty list) ReqCount : " + _tryRequestCount);

					if(TRY_REQ_COUNT > _tryRequestCount)
					{
						_tryRequestCount++;
						
						handler.RequestServerList();
						
						_requestTiming = Time.realtimeSinceStartup;
					}
					else
					{
						_requestServerList = false;
						
						PopupWindow._instance.End();

						handler.BeginPopup(
							GUIEventHandler1.instance.OnBackToTitle, null,
							StringTable._instance.GetItem(StringTable.StringId.POP_Request_ServerList_Failed_EmptyList_Title),
							StringTable._instance.GetItem(StringTable.StringId.POP_Request_ServerList_Failed_EmptyList_Message));
					}
				}
			}
			else
			{
				// The timeout is measured from the latest request, so each retry gets a full
				// WAIT_TIME.
				if(_requestTiming + WAIT_TIME < Time.realtimeSinceStartup)
				{
					if(TRY_REQ_COUNT > _tryRequestCount)
					{
						_tryRequestCount++;
						
						handler.RequestServerList();

						_requestTiming = Time.realtimeSinceStartup;
					}
					else
					{
						_requestServerList = false;
						
						PopupWindow._instance.End();

						Debug.LogWarning("ServerList - Request failed! (Time out)");

						handler.BeginPopup(
							GUIEventHandler1.instance.OnBackToTitle, null,
							StringTable._instance.GetItem(StringTable.StringId.POP_Request_ServerList_Failed_TimeOut_Title),
							StringTable._instance.GetItem(StringTable.StringId.POP_Request_ServerList_Failed_TimeOut_Message));
					}
				}
			}
		}
	}
	
	public void OnOKButton()
	{
		UIScrollList		uiList				= SelectServerGroup._instance._serverList;
		NetEventHandler		handler				= NetEventHandler.instance;

		if (uiList.SelectedItem == null)
		{
			handler.BeginPopup(
				OnPopOKButton, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_SelectServer_NonSelect_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_SelectServer_NonSelect_Message));
			
			return;
		}
		
		ServerListItem		item				= (ServerListItem)uiList.SelectedItem;

		// A server not marked alive is rejected, and the popup's OK brings the server panel back.
		if(false == item.serverData._isAlive)
		{
			handler.BeginPopup(
				OnPopOKButton, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_SelectServer_InvalidServer_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_SelectServer_InvalidServer_Message));

			return;
		}
		
		handler._matchingServerIP = item.serverData._ip;
		handler._matchingServerPort = item.serverData._port;
		handler._matchingServerID = item.serverData._id;

		handler.BeginLoginPhase();
	}
	
	public void OnCancelButton()
	{
		GUIEventHandler1.instance._OnBackToTitle();
	}
	
	public void OnPopOKButton()
	{
		NetEventHandler		handler			= NetEventHandler.instance;

		handler._uiPanelManager.BringIn(_selectServerPanel);
	}
	
	/// <summary>
	/// Back behaves like Cancel and returns to the title.
	/// </summary>
	public override void OnBackButton()
	{
		base.OnBackButton();
		
		OnCancelButton();
	}
	
	public override bool isOnlinePhase()
	{
		return false;
	}
}
