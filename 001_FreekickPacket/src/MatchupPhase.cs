/*
 * Runs the matchup lobby. Begin shows the panel, starts the main match sequence, asks for the
 * rival list and requests game data. The *_Received handlers store the server's replies and
 * refresh the ranking view when one exists, and the rival list kept here is also read by the
 * result screen for its add-rival button. Update re-requests the rival list at most once per
 * RIVAL_REFRESH_TIME_MIN seconds. While the quick-match timer runs, Update also re-sends the
 * quick-match request each time the timer runs out; End stops that timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CalviLor;

[System.Serializable]
public class MatchupPhase : Phase
{
	public UIPanel _matchupPanel = null;

	[System.Serializable]
	public class RivalInfo
	{
		public FreekickPacket.ScoreInfo	_scoreInfo = null;
		public FreekickPacket.PlayerStatus	_status = 0;
	};

	/// <summary>
	/// Seconds of Time.time between rival list requests.
	/// </summary>
	public const float RIVAL_REFRESH_TIME_MIN = 10;
	
	protected FreekickPacket.ReplyScoreChart _replyScoreChart = null;
	protected FreekickPacket.ReplyRivalList _replyRivalList = null;
	protected List<RivalInfo> _rivalList = new List<RivalInfo>();
	/// <summary>
	/// Starting at -100 makes the first RefreshRivalList send at once, since Time.time is never
	/// negative.
	/// </summary>
	protected float _lastRivalRefreshTime = -100;
	
	/// <summary>
	/// Drives the quick-match retries from Update; it is stopped in End and when a failure popup is
	/// cancelled.
	/// </summary>
	protected TimeUtil.RealTimeTimer _requestQuickMatchTimer = new TimeUtil.RealTimeTimer(3);
	
	public List<RivalInfo> rivalList
	{
		get	{ return _rivalList; }
	}
	
	public FreekickPacket.ReplyRivalList replyRivalList
	{
		get	{ return _replyRivalList; }
	}
	
	public FreekickPacket.ReplyScoreChart replyScoreChart
	{
		get { return _replyScoreChart; }
	}
	
	public override void Begin ()
	{
		NetEventHandler net = NetEventHandler.instance;
		
		net._uiPanelManager.BringIn(_matchupPanel);

		GameManager.instance.BeginSequence(Constants.instance._matchMainSequence);

		RefreshRivalList();
		
		FreekickPacket.RequestGameData req = new FreekickPacket.RequestGameData();
		net.socket.Send(req);
	}
	
	public override void End ()
	{
		base.End ();

		if(!_requestQuickMatchTimer.isStop)
		{
			_requestQuickMatchTimer.Stop();
		}
	}
	
	public void OnQuickMatch()
	{
		NetEventHandler net = NetEventHandler.instance;
		
		// The popup's second callback sends the cancel; the request itself goes out after the
		// popup is up.
		net.BeginPopup(null, new PopupWindow.Func1(OnQuickMatchRequestCancel),
		               StringTable._instance.GetItem(StringTable.StringId.POP_RequestQuickMatch_Title),
		               StringTable._instance.GetItem(StringTable.StringId.POP_RequestQuickMatch_Message));
		
		FreekickPacket.RequestQuickMatch req = new FreekickPacket.RequestQuickMatch();
		net.socket.Send(req);
	}
	
	public void OnQuickMatchRequestCancel()
	{
		NetEventHandler net = NetEventHandler.instance;
		
		FreekickPacket.RequestCancelQuickMatch req = new FreekickPacket.RequestCancelQuickMatch();
		net.socket.Send(req);
		
		net.BeginMatchupPhase();
	}
	
	public void OnCheatButton()
	{
		FreekickPacket.BroadcastKick req = new FreekickPacket.BroadcastKick();
		
		req._ball_pos = new CalviLor.vector3();
		req._gk_ani_index = 0;
		req._gk_ani_time = 0;
		req._gk_euler_angle = new CalviLor.vector3();
		req._gk_pos = new CalviLor.vector3();
		req._score_detail = new FreekickPacket.ScoreDetail( (byte)FreekickPacket.KickResult.KICKRESULT_SUCCESS, 3000, 0, 0, 0, 0, 0 );
		
		NetEventHandler net = NetEventHandler.instance;
		net.socket.Send(req);
	}
	
	public override void OnBackButton()
	{
		base.OnBackButton ();
		
		PopupWindow._instance.Begin(GUIEventHandler1.instance._OnBackToTitle, PopupWindow._instance.End, StringTable._instance.GetItem( StringTable.StringId.POP_GoTitle_Title ), StringTable._instance.GetItem(StringTable.StringId.POP_GoTitle_Message));
	}
	
	public void RefreshRivalList()
	{
		// Called from Begin and every frame from Update; the gap check keeps requests to one per
		// 10 s of game time.
		if((Time.time - _lastRivalRefreshTime) >= RIVAL_REFRESH_TIME_MIN)
		{
			Debug.Log("RefreshRivalList");
			
			NetEventHandler net = NetEventHandler.instance;
			
			FreekickPacket.RequestRivalList req = new FreekickPacket.RequestRivalList();
			net.socket.Send(req);
			
			_lastRivalRefreshTime = Time.time;
		}
	}
	
	public void RemoveRivalFromList(string rivalID)
	{
		int index = GetRivalIndexOfID(rivalID);
		
		if(0 <= index)
		{
			_rivalList.RemoveAt(index);
		}
		
		// The ranking view refreshes even when the ID wasn't found.
		if(null != MatchupRankingGroup._instance)
		{
			MatchupRankingGroup._instance.RefreshRival();
		}
	}
	
	/// <summary>
	/// Linear search returning the index of the first entry with a matching ID, or -1.
	/// </summary>
	int GetRivalIndexOfID(string id)
	{
		int i = 0;
		
		foreach(var info in _rivalList)
		{
			if(info._scoreInfo._id == id)
			{
				return i;
			}
			
			i++;
		}
		
		return -1;
	}

	public void ReplyGameData_Received(FreekickPacket.ReplyGameData data)
	{
		Debug.Log("Reply GameData Received!");

		foreach (FreekickPacket.GameData element in data._gameDataList) 
		{
			FreekickPacket.GameDataType gameDataType = (FreekickPacket.GameDataType)element._dataType;
			Debug.Log("DataType : " + element._dataType + " / DataValue : " + element._dataValue);
			switch(gameDataType) 
			{
				case FreekickPacket.GameDataType.GAME_DATA_TYPE_REWARD_MONEY:
					// Values arrive as percentages, so 150 becomes a factor of 1.5. Other data
					// types are ignored.
					Constants.instance.gameMoneyMatchupFactor = element._dataValue / 100.0f;
				break;
				case FreekickPacket.GameDataType.GAME_DATA_TYPE_EXP:
					Constants.instance.expMatchupFactor = element._dataValue / 100.0f;
				break;
			}
		}
	}
	
	public void ReplyScoreChart_Received(FreekickPacket.ReplyScoreChart data)
	{
		_replyScoreChart = data;
		
		if(null != MatchupRankingGroup._instance)
		{
			MatchupRankingGroup._instance.RefreshRanking();
		}
	}
	
	public void ReplyRivalList_Received(FreekickPacket.ReplyRivalList data)
	{
		_replyRivalList = data;
		// The list is rebuilt from scratch from two parallel arrays, which must each hold at least
		// _rival_num entries.
		_rivalList.Clear();
		
		for(int i = 0; i < data._rival_num; i++)
		{
			RivalInfo info = new RivalInfo();
			
			info._scoreInfo = data._rival_winpoint[i];
			info._status = (FreekickPacket.PlayerStatus)data._rival_status[i];
			
			_rivalList.Add(info);
		}
		
		if(null != MatchupRankingGroup._instance)
		{
			MatchupRankingGroup._instance.RefreshRival();
		}
	}
	
	public void ReplyQuickMatchFailed_Cancel()
	{
		NetEventHandler net = NetEventHandler.instance;
		net._uiPanelManager.BringIn(_matchupPanel);

		if(!_requestQuickMatchTimer.isStop)
		{
			_requestQuickMatchTimer.Stop();
		}		
	}
	
	public void ReplyQuickMatchFailed_Received(FreekickPacket.ReplyQuickMatchFailed data)
	{
		Debug.Log("ReplyQuickMatchFailed_Received");
		
		NetEventHandler net = NetEventHandler.instance;
		
		switch ((FreekickPacket.QuickMatchFailedReason)data._reason)
		{
			case FreekickPacket.QuickMatchFailedReason.QUICKMATCHFAILEDREASON_NOT_IN_RANGE:
				net.BeginPopup(null, new PopupWindow.Func1(ReplyQuickMatchFailed_Cancel),
				               StringTable._instance.GetItem(StringTable.StringId.POP_ReplyQuickMatchFailed_NotInRange_Title),
				               StringTable._instance.GetItem(StringTable.StringId.POP_ReplyQuickMatchFailed_NotInRange_Message)
				               );
				break;
				
			case FreekickPacket.QuickMatchFailedReason.QUICKMATCHFAILEDREASON_NO_PLAYER:
				net.BeginPopup(new PopupWindow.Func1(ReplyQuickMatchFailed_Cancel), null,
				               StringTable._instance.GetItem(StringTable.StringId.POP_ReplyQuickMatchFailed_NoPlayer_Title),
				               StringTable._instance.GetItem(StringTable.StringId.POP_ReplyQuickMatchFailed_NoPlayer_Message)
				               );
				
				_requestQuickMatchTimer.Stop();
				break;
		}
		
		// Started after any failure reason, including ones without a popup, so Update sends the
		// request again when the timer runs out.
		_requestQuickMatchTimer.Start();
	}
	
	
	public void AddRivalToList(FreekickPacket.ScoreInfo scoreInfo, byte status)
	{
		// Appends without looking for the ID. A second entry for the same rival is kept, and
		// GetRivalIndexOfID and RemoveRivalFromList then reach only the first.
		RivalInfo info = new RivalInfo();
		
		info._scoreInfo = scoreInfo;
		info._status = (FreekickPacket.PlayerStatus)status;
		
		_rivalList.Add(info);
		
		if(null != MatchupRankingGroup._instance)
		{
			MatchupRankingGroup._instance.RefreshRival();
		}
	}

	public override void Update ()
	{
		base.Update ();

		RefreshRivalList();
		
		if(_requestQuickMatchTimer.isOver)
		{
			// Restarting right away spaces the repeated requests one timer period apart.
			_requestQuickMatchTimer.Stop();
			_requestQuickMatchTimer.Start();
			
			NetEventHandler net = NetEventHandler.instance;
			
			FreekickPacket.RequestQuickMatch req = new FreekickPacket.RequestQuickMatch();
			net.socket.Send(req);
		}
	}
}
