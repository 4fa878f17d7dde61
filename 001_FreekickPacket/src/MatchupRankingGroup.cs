/*
 * Runs the matchup ranking screen: it lists rivals and fills ranking rows from data held by
 * NetEventHandler's matchup phase, then asks the server for a fresh score chart of the type chosen
 * by four radio buttons. Start draws the current data first, restores the radio choices and only
 * then sends the request, so the request uses the restored choice. The radio states are copied
 * into static fields on destroy and read back on the next Start, which keeps the chosen tab across
 * visits.
 */
using UnityEngine;
using System;

public class MatchupRankingGroup : MonoBehaviour
{
	public static MatchupRankingGroup _instance = null;
	
	public RankingItemGroup[] _itemGroups = null;
	public RankingItemGroup _meItemGroup = null;
	
	public UIScrollList _rivalList = null;
	public GameObject _rivalPrefab = null;
	
	public UIRadioBtn _worldRadidButton = null;
	public UIRadioBtn _nativeRadidButton = null;
	public UIRadioBtn _rivalRadidButton = null;
	public UIRadioBtn _gradeRadidButton = null;
	
	public Transform _mePS = null;
	
	public GameObject _helpRoot = null;
	public UIButton _helpButton = null;
	public UIButton _closeHelpButton = null;
	/// <summary>
	/// Only this backup starts true, so the rival chart is selected on the first visit.
	/// </summary>
	public static bool _rivalRadidValueBackup = true;
	
	public static bool _worldRadidValueBackup = false;
	public static bool _nativeRadidValueBackup = false;
	public static bool _gradeRadidValueBackup = false;

    public void RefreshRival()
    {
        // Old rows are removed before one row per rival is created, so repeated calls do not stack
        // rows.
        _rivalList.ClearList(true);

        foreach (MatchupPhase.RivalInfo rivalInfo in NetEventHandler.instance._matchupPhase.rivalList) {
            IUIListObject rivalIUIListObject = _rivalList.CreateItem(_rivalPrefab);
			RivalListItem listItem = rivalIUIListObject.gameObject.GetComponent<RivalListItem>();

            string status_str;
            // Offline maps to OFF, online to ON, and any other status to PLAY.
            if (FreekickPacket.PlayerStatus.PLAYERSTATUS_OFFLINE == rivalInfo._status) status_str = "OFF";
            else if (FreekickPacket.PlayerStatus.PLAYERSTATUS_ONLINE == rivalInfo._status) status_str = "ON";
            else status_str = "PLAY";

			listItem.Refresh(rivalInfo._scoreInfo._id.ToUpper(), status_str);
        }
		
		// Handlers are wired by method name, so renaming HelpButton_OnTab or CloseHelpButton_OnTab
		// breaks these buttons.
		_helpButton.scriptWithMethodToInvoke = this;
		_helpButton.methodToInvoke = "HelpButton_OnTab";
		
		_closeHelpButton.scriptWithMethodToInvoke = this;
		_closeHelpButton.methodToInvoke = "CloseHelpButton_OnTab";
    }

    public void RefreshRanking()
    {
        InitRanking();
        FreekickPacket.ReplyScoreChart replyScoreChart = NetEventHandler.instance._matchupPhase.replyScoreChart;
        if (null == replyScoreChart) return;

        // The number of rows filled is capped by both counts, e.g. a reply of 50 scores with 10
        // rows fills 10; _top_scores is read up to that count.
        int scoreCount = Mathf.Min(replyScoreChart._top_score_num, _itemGroups.Length);
        string saveDataID = SaveData.GetID();
        bool findMe = false;
        int findIndex = 0;
        for (int j = 0; j < scoreCount; j++)
        {
            RankingItemGroup itemGroup = _itemGroups[j];
            FreekickPacket.ScoreInfo scoreInfo = replyScoreChart._top_scores[j];


            itemGroup._nicknameSTH.Refresh(Constants.instance.AdjustRankingID(scoreInfo._id));
            itemGroup._scoresSTH.Refresh(scoreInfo._score);

            // A country of "--" leaves the flag and grade hidden from InitRanking. Otherwise the
            // lowercased country names the flag animation and the grade number names the grade
            // animation.
            if (scoreInfo._country != "--")
            {
                itemGroup._flagSP.DoAnim(scoreInfo._country.ToLower());
                itemGroup._flagSP.transform.localScale = Vector3.one;

                itemGroup._gradeSP.transform.localScale = Vector3.one;
                itemGroup._gradeSP.DoAnim(scoreInfo._grade.ToString());
            }

            // If the player's own ID is among the top rows, that row is marked and its grade is
            // stored as the saved matchup level; with duplicates the last match wins.
            if (saveDataID == scoreInfo._id)
            {
                findMe = true;
                findIndex = j;

                SaveData.SetMatchupLevel(scoreInfo._grade);
            }

        }

        // The player's own row is filled from _myself whether or not the player appears in the top
        // rows.
        _meItemGroup._numbersSTH.Refresh(replyScoreChart._myself._ranking);
        _meItemGroup._nicknameSTH.Refresh(replyScoreChart._myself._id.ToUpper());
        _meItemGroup._scoresSTH.Refresh(replyScoreChart._myself._score);
        if (replyScoreChart._myself._country != "--")
        {
            _meItemGroup._flagSP.DoAnim(replyScoreChart._myself._country.ToLower());
            _meItemGroup._flagSP.transform.localScale = Vector3.one;

            _meItemGroup._gradeSP.transform.localScale = Vector3.one;
            _meItemGroup._gradeSP.DoAnim(replyScoreChart._myself._grade.ToString());
        }


        if (findMe == false)
        {
            _mePS.localScale = Vector3.zero;
        }
        else
        {
            // Reparenting under the matched row while restoring the old local position keeps the
            // marker at the same offset inside whichever row holds the player.
            Vector3 backupPosition = _mePS.localPosition;
            _mePS.parent = _itemGroups[findIndex].transform;
            _mePS.localPosition = backupPosition;

            _mePS.localScale = Vector3.one;
        }

    }


    public void RequestRanking()
    {
        NetEventHandler netEventHandler = NetEventHandler.instance;

        FreekickPacket.RequestScoreChart packetData = new FreekickPacket.RequestScoreChart();
        // The request asks for as many scores as there are rows; the byte cast wraps counts above
        // 255.
        packetData._top_score_num = (byte)_itemGroups.Length;

		
        // The first selected radio button wins. If none is selected, the chart type keeps the new
        // packet's initial value.
        if (_worldRadidButton.Value)
        {
            packetData._score_chart_type = (byte)FreekickPacket.ScoreChartType.SCORECHARTTYPE_MULTIPLAY;
        }
        else if (_nativeRadidButton.Value)
        {
            packetData._score_chart_type = (byte)FreekickPacket.ScoreChartType.SCORECHARTTYPE_MULTIPLAYPERCOUNTRY;
        }
        else if (_rivalRadidButton.Value)
        {
            packetData._score_chart_type = (byte)FreekickPacket.ScoreChartType.SCORECHARTTYPE_MULTIPLAYRIVALS;
        }
        else if (_gradeRadidButton.Value)
        {
            packetData._score_chart_type = (byte)FreekickPacket.ScoreChartType.SCORECHARTTYPE_MULTIPLAYMYGRADE;
        }
		
        netEventHandler.socket.Send(packetData);

        UnityEngine.Debug.Log("RequestScoreChart _score_chart_type=" + packetData._score_chart_type + "  _top_score_num=" + packetData._top_score_num);

    }

    protected void InitRanking()
    {
        // Row numbers start at 1 and are written only to rows that have a number text helper.
        int index = 1;
        foreach (RankingItemGroup itemGroup in _itemGroups)
        {
            itemGroup._nicknameSTH.Refresh(string.Empty);
            itemGroup._scoresSTH.Refresh(string.Empty);
            if (null != itemGroup._numbersSTH)
            {
                itemGroup._numbersSTH.Refresh(index);
            }

            itemGroup._flagSP.transform.localScale = Vector3.zero;
            itemGroup._gradeSP.transform.localScale = Vector3.zero;

            index++;
        }
    }
	
	void	Awake()
	{
		_instance = this;
		
		_helpRoot.transform.localScale = Vector3.zero;
	}
	
	void	OnDestroy()
	{
		_instance = null;
		
		_worldRadidValueBackup = _worldRadidButton.Value;
		_nativeRadidValueBackup = _nativeRadidButton.Value;
		_rivalRadidValueBackup = _rivalRadidButton.Value;
		_gradeRadidValueBackup = _gradeRadidButton.Value;
	}
	
	void	Start()
	{
		RefreshRival();
		RefreshRanking();

		_worldRadidButton.Value = _worldRadidValueBackup;
		_nativeRadidButton.Value = _nativeRadidValueBackup;
		_rivalRadidButton.Value = _rivalRadidValueBackup;
		_gradeRadidButton.Value = _gradeRadidValueBackup;
		
        RequestRanking();
    }
	
	private void	HelpButton_OnTab()
	{
		_helpRoot.transform.localScale = Vector3.one;
	}
	
	private void	CloseHelpButton_OnTab()
	{
		_helpRoot.transform.localScale = Vector3.zero;
	}
}
