/*
 * Sets up the ranking screen and handles the score-chart replies behind it. Begin shows the arcade
 * ranking panel and sends two score updates, one for arcade and one for time attack, built from
 * the saved best scores. ReplyScoreChart_Received takes each chart reply and, for the rivals chart
 * types, rebuilds the list with the player's own entry merged in and re-ranked. It then stores
 * arcade and time-attack charts in their own fields and refreshes that mode's ranking group if one
 * exists. Multiplay charts go to the matchup phase instead. The two chart properties stay null
 * until a reply of their mode arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FreekickPacket;

[System.Serializable]
public class RankingPhase : Phase
{
	public	UIPanel							_arcadeRankPanel;
	public	UIPanel							_timeAtkRankPanel;
			
	protected	ReplyScoreChart					_replyScoreChart	= null;
	protected	ReplyScoreChart					_replyTimeAttackScoreChart	= null;
	
	public	ReplyScoreChart replyScoreChart
	{
		get { return _replyScoreChart; }
	}
	
	public	ReplyScoreChart replyTimeAttackScoreChart
	{
		get { return _replyTimeAttackScoreChart; }
	}
	
	public override void Begin()
	{
		NetEventHandler		evtHandler = NetEventHandler.instance;
		evtHandler._uiPanelManager.BringIn(_arcadeRankPanel);
		
		RequestUpdateScoreChart();
	}
	
	public delegate	void Func1();
	
	/// <summary>
	/// Only switches the visible panel; no request is sent.
	/// </summary>
	public void Event_ArcadeRankButton()
	{
		NetEventHandler		evtHandler = NetEventHandler.instance;
		evtHandler._uiPanelManager.BringIn(_arcadeRankPanel);		
	}
	
	public void Event_TimeAtkRankButton()
	{
		NetEventHandler		evtHandler = NetEventHandler.instance;
		evtHandler._uiPanelManager.BringIn(_timeAtkRankPanel);
	}
	
	
	///////////////////////////////////////////////////////////////////////////////////////
	// Request & Reply
	
	protected void RequestUpdateScoreChart()
	{
		NetEventHandler evtHandler = NetEventHandler.instance;
		
		// ARCADE
		RequestUpdateScoreChart		data0 = new RequestUpdateScoreChart();
		data0._score_update_type	= (byte)ScoreUpdateType.SCOREUPDATETYPE_SINGLEARCADE;
		// The saved best score is cast to uint for the packet field.
		data0._score				= (uint)SaveData.GetBestScore((int)ScoreUpdateType.SCOREUPDATETYPE_SINGLEARCADE);
		data0._score_param			= new List<byte>(SaveData.GetBestScoreBlackboxData((int)ScoreUpdateType.SCOREUPDATETYPE_SINGLEARCADE));
		// The length field is a byte, so it matches Count only for data of at most 255 bytes.
		data0._score_param_len		= (byte)data0._score_param.Count;
		
		evtHandler.socket.Send(data0);
		
		// TIMEATTACK
		RequestUpdateScoreChart		data1 = new RequestUpdateScoreChart();
		data1._score_update_type	= (byte)ScoreUpdateType.SCOREUPDATETYPE_SINGLETIMEATTACK;
		data1._score				= (uint)SaveData.GetBestScore((int)ScoreUpdateType.SCOREUPDATETYPE_SINGLETIMEATTACK);
		data1._score_param			= new List<byte>(SaveData.GetBestScoreBlackboxData((int)ScoreUpdateType.SCOREUPDATETYPE_SINGLETIMEATTACK));
		data1._score_param_len		= (byte)data1._score_param.Count;
		
		evtHandler.socket.Send(data1);
		
		Debug.Log("RequestUpdateScoreChart");
	}
	
	/// <summary>
	/// Only logs the reply; its contents are not read here.
	/// </summary>
	public void ReplyUpdateScoreChart_Received(ReplyUpdateScoreChart data)
	{
		Debug.Log("ReplyUpdateScoreChart_Received");
	}
	
	public void ReplyScoreChart_Received(ReplyScoreChart data)
	{
		Debug.Log("ReplyScoreChart_Received _score_chart_type=" + data._score_chart_type + ", count=" + data._top_scores.Count);

		// The rivals types are handled here first and then again by the store-and-refresh chain
		// below.
		if(data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_SINGLEARCADERIVALS || 
			data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_SINGLETIMEATTACKRIVALS ||
			data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_MULTIPLAYRIVALS)
		{
			// Entries that share a server rank keep their order, and the player's own entry is
			// taken once even when the top list holds it too.
			List<ScoreInfo>		entries = new List<ScoreInfo>();
			
			// Because the player's entry is added first, it sorts ahead of any rival that has the
			// same server rank.
			entries.Add(data._myself);
			
			for(int i = 0; i < data._top_scores.Count; i++)
			{
				// Entries are matched by _id, so a top-list copy of the player is dropped.
				if(data._top_scores[i]._id != data._myself._id)
					entries.Add(data._top_scores[i]);
			}
			
			// Ranks are renumbered from 1 in sorted order. For example, with A at server rank 3,
			// the player at 5 and B at 5, the order is A, player, B, and the new ranks are 1, 2,
			// 3.
			uint ranking = 1;
			
			// Clearing is done after entries already holds the references, so no entry is lost.
			data._top_scores.Clear();
			
			foreach(ScoreInfo item in entries.OrderBy(s => s._ranking))
			{
				item._ranking = ranking;
				data._top_scores.Add(item);

				if(item._id == data._myself._id)
				{
					data._myself._ranking = ranking;
				}
				else if(item._id == data._above_myself._id)
				{
					data._above_myself._ranking = ranking;
				}
				
				ranking++;
			}
			
			// Stored as a byte, like the count field the packet carries.
			data._top_score_num = (byte)data._top_scores.Count;
		}
		
		if(data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_SINGLEARCADE ||
			data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_SINGLEARCADEPERCOUNTRY ||
			data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_SINGLEARCADERIVALS)
		{
			Debug.Log("ReplyScoreChart_Received - SINGLEARCADE");
			
			// Each mode keeps its own chart: replyScoreChart is the arcade one.
			_replyScoreChart = data;
			
			// The chart is stored even when no ranking group exists, so it can still be read
			// through the properties.
			if(null != ArcadeRankingGroup._instance)
			{
				ArcadeRankingGroup._instance.RefreshRanking();
			}
		}
		else if(data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_SINGLETIMEATTACK ||
				data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_SINGLETIMEATTACKPERCOUNTRY ||
				data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_SINGLETIMEATTACKRIVALS)
		{
			Debug.Log("ReplyScoreChart_Received - SINGLETIMEATTACK");

			_replyTimeAttackScoreChart = data;
			
			if(null != TimeAttackRankingGroup._instance)
			{
				TimeAttackRankingGroup._instance.RefreshRanking();
			}
		}
		else if(data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_MULTIPLAY ||
			data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_MULTIPLAYMYGRADE ||
			data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_MULTIPLAYPERCOUNTRY ||
			data._score_chart_type == (int)ScoreChartType.SCORECHARTTYPE_MULTIPLAYRIVALS)
		{
			// Multiplay charts are not kept in this phase; they are passed to the matchup phase as
			// they are.
			NetEventHandler		evtHandler = NetEventHandler.instance;
			
			evtHandler._matchupPhase.ReplyScoreChart_Received(data);
		}
		else
		{
			// Any other chart type is dropped, with only a log line.
			Debug.Log("Unsupported chart type! in ReplyScoreChart_Received");
		}
	}
}
