/*
 * Finds the matching server address before login, with a popup shown while waiting. Begin sends
 * the first request, and Update polls it each frame. When a non-empty server list arrives, its
 * first entry becomes the matching server IP and port and login begins. An empty list or a
 * 30-second timeout triggers a retry. Once the retries run out, a popup offers a way back to the
 * title.
 */
using UnityEngine;

using CalviLor;
using FreekickPacket;

[System.Serializable]
public class GetRankingServerAddrPhase : Phase
{
	public const float 			WAIT_TIME		= 30.0f;
	/// <summary>
	/// Counts retries after the first request: _tryRequestCount goes 0, 1, 2, 3, so up to four
	/// requests are made before giving up.
	/// </summary>
	public const short			TRY_REQ_COUNT	= 3;
	
	protected bool				_requestServerList;
	protected	float			_requestTiming;
	protected	short			_tryRequestCount;
	
	public	override void		Begin()
	{
		NetEventHandler ne = NetEventHandler.instance;
		
		ne.BeginPopup(null, null, StringTable._instance.GetItem(StringTable.StringId.POP_Request_NoticeList_Title), StringTable._instance.GetItem(StringTable.StringId.POP_Request_NoticeList_Message));
	
		ne.RequestRankingServerAddr();
		
		// While true, Update keeps polling; it is cleared on success or final failure, which stops
		// all further checks.
		_requestServerList = true;
		
		// Uses real time so the 30-second timeout is measured in wall-clock seconds from this
		// request.
		_requestTiming = Time.realtimeSinceStartup;
		
		_tryRequestCount = 0;
	}
	
	public	override void		End()
	{
		base.End();
	}
	
	public	override void		Update()
	{
		base.Update();
		
		NetEventHandler ne = NetEventHandler.instance;

		if( _requestServerList == true )
		{
			if( ne.IsDoneRankingServerAddr() == true )
			{
				ne.ParseRankingServerAddr();
			
				// A finished reply with an empty list is handled like a failure and retried,
				// without waiting for the timeout.
				if( ne.rankingServerRoot._serverList.Count > 0 )
				{
					_requestServerList = false;
					
					PopupWindow._instance.End();
					
					// 리스트에 있는 첫번째 요소를 따옴 (가장 핑이 낮은 서버 - 이는 호스트 페이지에서 조정가능)
					var serverInfo = ne.rankingServerRoot._serverList[0];
					ne._matchingServerIP 	= serverInfo._ip;
					ne._matchingServerPort	= serverInfo._port;
					
					ne.BeginLoginPhase();
				}
				else
				{
					Debug.LogWarning("ServerList - Request failed! (Empty list) ReqCount : " + _tryRequestCount.ToString());
					
					if(TRY_REQ_COUNT > _tryRequestCount) 
					{
						_tryRequestCount++;
						
						// Get again server list 
						ne.RequestRankingServerAddr();
		
						// Resets the timeout start so the new request gets its own 30 seconds.
						_requestTiming = Time.realtimeSinceStartup;
					}
					else 
					{
						_requestServerList = false;
						
						PopupWindow._instance.End();
						
						ne.BeginPopup(GUIEventHandler1.instance.OnBackToTitle, null,  StringTable._instance.GetItem(StringTable.StringId.POP_Request_ServerList_Failed_EmptyList_Title), StringTable._instance.GetItem(StringTable.StringId.POP_Request_ServerList_Failed_EmptyList_Message)); 
					}
				}
			}
			else if( _requestTiming + WAIT_TIME < Time.realtimeSinceStartup )
			{
				if(TRY_REQ_COUNT > _tryRequestCount) 
				{
					_tryRequestCount++;
					
					// Get again server list 
					ne.RequestRankingServerAddr();
	
					_requestTiming = Time.realtimeSinceStartup;
				}
				else 
				{
					_requestServerList = false;
				
					PopupWindow._instance.End();
					
					Debug.LogWarning("RankingServerAddress - Request failed! (Time out)");
					
					ne.BeginPopup(GUIEventHandler1.instance.OnBackToTitle, null, StringTable._instance.GetItem(StringTable.StringId.POP_Request_ServerList_Failed_TimeOut_Title), StringTable._instance.GetItem(StringTable.StringId.POP_Request_ServerList_Failed_TimeOut_Message));	
				}
			}
		}
	}
	
	public	void				OnOKButton()
	{
		NetEventHandler ne = NetEventHandler.instance;
		
		// 리스트에 있는 첫번째 요소를 따옴 (가장 핑이 낮은 서버 - 이는 호스트 페이지에서 조정가능)
		var serverInfo = ne.rankingServerRoot._serverList[0];
		ne._matchingServerIP 	= serverInfo._ip;
		ne._matchingServerPort	= serverInfo._port;
		
		ne.BeginLoginPhase();
	}
	
	public	void				OnCancelButton()
	{
		GUIEventHandler1.instance._OnBackToTitle(); 
	}
	
	public	void				OnPopOKButton()
	{
		NetEventHandler ne = NetEventHandler.instance;
	}
	
	public	override void		OnBackButton()
	{
		base.OnBackButton(); 
		
		OnCancelButton();
	}
	
	public	override bool	isOnlinePhase()
	{
		// Returns false, so this phase is marked as not an online phase.
		return false; 	
	}

}
