/*
 * Runs the time-attack ranking panel. Start redraws from the last stored chart reply, restores the
 * world/country radio choice kept in static fields, and then sends a new chart request; OnDestroy
 * saves that choice for next time. RefreshRanking clears every row, fills rows from the reply's
 * top list, fills the player's own row, and moves the marker onto the player's row when the
 * player's ID is listed. The request asks for as many entries as there are rows.
 */
using System;
using UnityEngine;

public class TimeAttackRankingGroup : MonoBehaviour {
    public static TimeAttackRankingGroup _instance = null;

	public RankingItemGroup[] _itemGroups = null;
	public RankingItemGroup _meItemGroup = null;
	
	// world or country radio button
	public UIRadioBtn _worldRadidButton = null;
	public UIRadioBtn _nativeRadidButton = null;
	
	public Transform _mePS = null;
	
	/// <summary>
	/// These defaults select the country tab the first time the panel opens.
	/// </summary>
	public static bool _worldRadidValueBackup = false;
	public static bool _nativeRadidValueBackup = true;

	public void RefreshRanking() {
		InitRanking();
		
		FreekickPacket.ReplyScoreChart packet = NetEventHandler.instance._rankingPhase.replyTimeAttackScoreChart;
		if (packet == null) {
			return;
		}
		
		// Rows filled are the smaller of entries sent and rows available. Three entries with ten
		// rows leave seven rows as InitRanking blanked them.
		int itemCount = Mathf.Min(packet._top_score_num, _itemGroups.Length);
		string rankingID = SaveData.GetRankingID();
		bool foundMe = false;
		int foundMeColumn = 0;
		for (int i = 0; i < itemCount; i++) {
			RankingItemGroup item = _itemGroups[i];
			FreekickPacket.ScoreInfo scoreInfo = packet._top_scores[i];
			item._nicknameSTH.Refresh(new object[] { Constants.instance.AdjustRankingID(scoreInfo._id) });
			item._scoresSTH.Refresh(new object[] { scoreInfo._score });
			// string으로 되있으므로 lower()
			// null일때는 --를 리턴한다고 함.
			if (scoreInfo._country != "--") {
				// For "--", the flag keeps the zero scale InitRanking gave it; any other code
				// shows it.
				item._flagSP.DoAnim(scoreInfo._country.ToLower());
				item._flagSP.transform.localScale = Vector3.one;
			}
			
			// my rank
			if (rankingID == scoreInfo._id) {
				// The raw packet ID is matched against the saved ranking ID, not the adjusted
				// display text. If several rows match, the last one wins.
				foundMe = true;
				foundMeColumn = i;
			}
		}
		
		// me
		_meItemGroup._numbersSTH.Refresh(new object[] { packet._myself._ranking });
		_meItemGroup._nicknameSTH.Refresh(new object[] { packet._myself._id.ToUpper() });
		_meItemGroup._scoresSTH.Refresh(new object[] { packet._myself._score });
		// string으로 되있으므로 lower()
		// null일때는 --를 리턴한다고 함.
		if (packet._myself._country != "--") {
			_meItemGroup._flagSP.DoAnim(packet._myself._country.ToLower());			
			_meItemGroup._flagSP.transform.localScale = Vector3.one;
		}
				
		if (foundMe == false) {
			_mePS.localScale = Vector3.zero;
		} else {
			// Setting parent keeps the world position, so the old local position is restored to
			// give the marker the same offset on the new row.
			Vector3 backupVector = _mePS.localPosition;
			_mePS.parent = _itemGroups[foundMeColumn].transform;
			_mePS.localPosition = backupVector;
			_mePS.localScale = Vector3.one;
		}
	}
	
	public void RequestRanking() {
		NetEventHandler netEventHandler = NetEventHandler.instance;
		
		FreekickPacket.RequestScoreChart requestScoreChart = new FreekickPacket.RequestScoreChart();
		// Cast to byte, so the row count must stay within 255.
		requestScoreChart._top_score_num = (byte)_itemGroups.Length;		
		
		// If neither radio button is on, the chart type is left as constructed.
		if (_worldRadidButton.Value == true) {
			requestScoreChart._score_chart_type = (byte)FreekickPacket.ScoreChartType.SCORECHARTTYPE_SINGLETIMEATTACK;
		} else if (_nativeRadidButton.Value == true) {
			requestScoreChart._score_chart_type = (byte)FreekickPacket.ScoreChartType.SCORECHARTTYPE_SINGLETIMEATTACKPERCOUNTRY;
		}
		
		netEventHandler.socket.Send(requestScoreChart);
		Debug.Log("RequestScoreChart _score_chart_type=" + requestScoreChart._score_chart_type);
	}
	
	protected void InitRanking() {
		int rank = 1;
		foreach (RankingItemGroup group in _itemGroups) {
			group._nicknameSTH.Refresh(new object[] { string.Empty });
			group._scoresSTH.Refresh(new object[] { string.Empty });
			if (null != group._numbersSTH) {
				// Ranks count from 1 in row order. Rows without a number text skip only that
				// field.
				group._numbersSTH.Refresh(new object[] { rank });
			}
			group._flagSP.transform.localScale = Vector3.zero;
			++rank;
		}
	}
	
	void Awake() {
		_instance = this;
	}

	void OnDestroy() {
		_instance = null;
		
		// Saved here so the next instance of the panel can restore the tab in Start.
		_worldRadidValueBackup = _worldRadidButton.Value;
		_nativeRadidValueBackup = _nativeRadidButton.Value;
	}
	
	void Start() {
		// 기존 탭을 기반으로 다시 로컬 랭킹 정보를 갱신한다.
		RefreshRanking();
		
		// Restored after the local redraw and before the request, so RequestRanking reads the
		// restored tab.
		_worldRadidButton.Value = _worldRadidValueBackup;
		_nativeRadidButton.Value = _nativeRadidValueBackup;
		
		// 랭킹을 다시 요청한다.
		RequestRanking();
	}

}
