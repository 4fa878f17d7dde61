/*
 * Shows one rival's details and sends delete or quick-match requests for that rival. _rivalID is
 * set from outside this class, and Begin looks it up in the matchup phase's rival list to fill the
 * panel. OnDeleteRival sends RequestDeleteRival and saves the id, so that
 * ReplyDeleteRival_Received can take that rival off the list on success. OnRivalQuickMatch sends
 * RequestRivalMatch and opens a popup whose second callback sends RequestCancelRivalMatch. Every
 * reply except a match success ends in a popup that passes BeginMatchupPhase.
 */
using System;
using UnityEngine;
using FreekickPacket;

[System.Serializable]
public class RivalMenuPhase : Phase
{
	public UIPanel									_rivalPanel;
	public SpriteTextHelper							_rivalPanelID;
	public PackedSprite								_rivalFlag;
	public PackedSprite								_rivalGrade;
	public SpriteTextHelper							_rivalRanking;
	public SpriteTextHelper							_rivalPts;

	/// <summary>
	/// Saved when the delete request is sent, so the reply removes the rival that was asked for
	/// even if _rivalID changes in between.
	/// </summary>
	protected	string								_rivalID_To_Delete					= string.Empty;

	[NonSerialized]
	public	string									_rivalID							= string.Empty;
	
	public override void Begin()
	{
		NetEventHandler evtHandler = NetEventHandler.instance;
		evtHandler._uiPanelManager.BringIn(_rivalPanel);
		
		// If no rival has a matching id, the panel keeps whatever it showed before.
		foreach(MatchupPhase.RivalInfo item in evtHandler._matchupPhase.rivalList)
		{
			ScoreInfo					scoreInfo		= item._scoreInfo;
			
			// The id is compared exactly, case included; only the displayed copy is upper-cased.
			if(scoreInfo._id == _rivalID)
			{
				_rivalPanelID.Refresh(_rivalID.ToUpper());
				// The flag animation is named by the lower-cased country code, and the grade
				// animation by the grade's string form.
				_rivalFlag.DoAnim(scoreInfo._country.ToLower());
				_rivalGrade.DoAnim(scoreInfo._grade.ToString());
				_rivalRanking.Refresh(scoreInfo._ranking);
				_rivalPts.Refresh(scoreInfo._score);
				
				break;
			}
		}
	}

	public void OnDeleteRival()
	{
		NetEventHandler evtHandler = NetEventHandler.instance;
		
		// Both callbacks are null here, unlike the reply popups, which pass BeginMatchupPhase.
		evtHandler.BeginPopup(null, null,
			StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_DeleteRival_Title),
			StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_DeleteRival_Message));
		
		// When the id is empty, the popup above stays open but no request is sent.
		if(_rivalID != string.Empty)
		{
			RequestDeleteRival		data	= new RequestDeleteRival();
			
			data._id						= _rivalID;
			
			evtHandler.socket.Send(data);
			
			_rivalID_To_Delete				= _rivalID;
		}
		else
		{
			Debug.Log("OnDeleteRival Error!!  Cannon find TextMesh of Name");
		}
	}
	
	public void ReplyDeleteRival_Received(ReplyDeleteRival data)
	{
		NetEventHandler evtHandler = NetEventHandler.instance;
		
		// Only a success result changes the local rival list; every branch ends with a popup.
		if(data._result == (byte)DeleteRivalResult.DELETERIVALRESULT_SUCCESS)
		{
			// Uses the id saved at send time rather than the current _rivalID.
			evtHandler._matchupPhase.RemoveRivalFromList(_rivalID_To_Delete);
			
			evtHandler.BeginPopup(evtHandler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_ReplyDeleteRivalSuccess_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_ReplyDeleteRivalSuccess_Message));
		}
		else if(data._result == (byte)DeleteRivalResult.DELETERIVALRESULT_UNKNOWN_ID)
		{
			evtHandler.BeginPopup(evtHandler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_ReplyDeleteRivalFailed_UnknownID_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_ReplyDeleteRivalFailed_UnknownID_Message));
		}
		else if(data._result == (byte)DeleteRivalResult.DELETERIVALRESULT_INTERNAL_ERROR)
		{
			evtHandler.BeginPopup(evtHandler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_ReplyDeleteRivalFailed_InternalError_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_ReplyDeleteRivalFailed_InternalError_Message));
		}
		else
		{
			evtHandler.BeginPopup(evtHandler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_ReplyDeleteRivalFailed_UnknownError_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_ReplyDeleteRivalFailed_UnknownError_Message));
		}
	}
	
	public void OnRivalQuickMatch()
	{
		NetEventHandler handler = NetEventHandler.instance;
		
		// The first callback is null. The second sends a cancel request for the pending match.
		handler.BeginPopup(
			null,
			delegate
			{
				handler.socket.Send(new RequestCancelRivalMatch());
			},
			StringTable._instance.GetItem(StringTable.StringId.POP_RIvalMenu_RivalQuickMatch_Title),
			StringTable._instance.GetItem(StringTable.StringId.POP_RIvalMenu_RivalQuickMatch_Message));
		
		// When the id is empty, the popup is still shown but no match request is sent.
		if(_rivalID != string.Empty)
		{
			RequestRivalMatch		data	= new RequestRivalMatch();
			
			data._id						= _rivalID;
			
			handler.socket.Send(data);
		}
		else
		{
			Debug.Log("OnRivalQuickMatch Error!!  Cannon find TextMesh of Name");
		}
	}
	
	public void ReplyRivalMatch_Received(ReplyRivalMatch data)
	{
		Debug.Log("ReplyRivalMatch_Received" + data._result);
		
		NetEventHandler handler = NetEventHandler.instance;
		
		// Success opens no popup here.
		if(data._result == (byte)RivalMatchResult.RIVALMATCHRESULT_SUCCESS)
		{
			// OK, This will results a sudden matching
		}
		else if(data._result == (byte)RivalMatchResult.RIVALMATCHRESULT_REFUSED)
		{
			handler.BeginPopup(handler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_Refused_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_Refused_Message));
		}
		else if(data._result == (byte)RivalMatchResult.RIVALMATCHRESULT_PLAYING)
		{
			handler.BeginPopup(handler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_Playing_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_Playing_Message));
		}
		else if(data._result == (byte)RivalMatchResult.RIVALMATCHRESULT_DISCONNECTED)
		{
			handler.BeginPopup(handler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_Disconnected_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_Disconnected_Message));
		}
		else if(data._result == (byte)RivalMatchResult.RIVALMATCHRESULT_CANCELED)
		{
			handler.BeginPopup(handler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_Canceled_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_Canceled_Message));
		}
		else if(data._result == (byte)RivalMatchResult.RIVALMATCHRESULT_NO_REPLY)
		{
			handler.BeginPopup(handler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_NoReply_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_NoReply_Message));
		}
		else if(data._result == (byte)RivalMatchResult.RIVALMATCHRESULT_INTERNAL_ERROR)
		{
			handler.BeginPopup(handler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_InternalError_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_InternalError_Message));
		}
		else
		{
			// Any result value not listed above gets the generic unknown-error popup.
			handler.BeginPopup(handler.BeginMatchupPhase, null,
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_UnknownError_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_RivalMenu_RivalQuickMatchFailed_UnknownError_Message));
		}
	}
}
