/*
 * Fills a ranking board from the score chart last stored on NetEventHandler, and asks the server
 * for a fresh chart. Start first draws whatever reply is already held. It then restores the world
 * and native radio buttons from the static backups that OnDestroy wrote, and sends a
 * RequestScoreChart sized to the number of item groups. RefreshRanking always reads its data from
 * NetEventHandler.instance._rankingPhase. The static _instance is set in Awake and cleared in
 * OnDestroy.
 */
using UnityEngine;

public class ArcadeRankingGroup : MonoBehaviour
{
    public static ArcadeRankingGroup _instance;
    public RankingItemGroup[] _itemGroups;
    public RankingItemGroup _meItemGroup;
    public UIRadioBtn _worldRadidButton;
    public UIRadioBtn _nativeRadidButton;
    public Transform _mePS;

    /// <summary>
    /// These are static so the chart choice outlives this object; native starts selected and world
    /// starts unselected.
    /// </summary>
    public static bool _nativeRadidValueBackup = true;
    public static bool _worldRadidValueBackup;

    public void RefreshRanking()
    {
        InitRanking();

        // Rows are cleared before this null check, so with no reply yet the board shows numbered
        // rows with blank names, blank scores and hidden flags.
        FreekickPacket.ReplyScoreChart result = NetEventHandler.instance._rankingPhase.replyScoreChart;
        if( result == null )
            return;

		// The rows shown are capped by both the server's count and the number of rows; for
		// example, 50 scores and 30 rows show 30.
		int showCount = Mathf.Min(result._top_score_num, _itemGroups.Length);	// show TOP30

        string playerId = SaveData.GetRankingID();
        bool meRanking = false;
        int meIndex = 0;
        for( int i = 0; i < showCount; i++ )
        {
            RankingItemGroup itemGroup = _itemGroups[ i ];
            FreekickPacket.ScoreInfo scoreInfo = result._top_scores[ i ];

            itemGroup._nicknameSTH.Refresh( Constants.instance.AdjustRankingID(scoreInfo._id) );

            itemGroup._scoresSTH.Refresh( scoreInfo._score );
            // An entry whose country is "--" leaves its flag at the zero scale set by InitRanking.
            if( scoreInfo._country != "--" )
            {
                itemGroup._flagSP.DoAnim( scoreInfo._country.ToLower() );
                itemGroup._flagSP.transform.localScale = Vector3.one;
            }

            // me rank check
            if( playerId == scoreInfo._id )
            {
                meRanking = true;
                meIndex = i;
            }
        }

        // The player's own row is filled from _myself whether or not the player made the shown
        // list.
        _meItemGroup._numbersSTH.Refresh( result._myself._ranking );
        _meItemGroup._nicknameSTH.Refresh( result._myself._id.ToUpper() );
        _meItemGroup._scoresSTH.Refresh( result._myself._score );
        if( result._myself._country != "--" )
        {
            _meItemGroup._flagSP.DoAnim( result._myself._country.ToLower() );
            _meItemGroup._flagSP.transform.localScale = Vector3.one;
        }

        if( !meRanking )
        {
            _mePS.localScale = Vector3.zero;
        }
        else 
        {
            // Saves the local position before reparenting and writes it back, so _mePS keeps the
            // same offset inside the matched row.
            Vector3 pos = _mePS.localPosition;
            _mePS.parent = _itemGroups[ meIndex ].transform;
            _mePS.localPosition = pos;
            _mePS.localScale = Vector3.one;
        }
    }

    public void RequestRanking()
    {
        NetEventHandler netEventHandler = NetEventHandler.instance;

        FreekickPacket.RequestScoreChart sendPacket = new FreekickPacket.RequestScoreChart();
        // Asks for one entry per row; the byte cast wraps if there are more than 255 rows.
        sendPacket._top_score_num = ( byte )this._itemGroups.Length;
        if( _worldRadidButton.Value )   // world chart
            sendPacket._score_chart_type = (byte)FreekickPacket.ScoreChartType.SCORECHARTTYPE_SINGLEARCADE;
        else if( _nativeRadidButton.Value ) // native chart
            sendPacket._score_chart_type = (byte)FreekickPacket.ScoreChartType.SCORECHARTTYPE_SINGLEARCADEPERCOUNTRY;
        netEventHandler.socket.Send( sendPacket );
        Debug.Log("RequestScoreChart _score_chart_type=" + sendPacket._score_chart_type);
    }


    /// <summary>
    /// Resets every row: names and scores become empty, rows with a _numbersSTH get rank numbers 1,
    /// 2, 3 and so on, and flags are scaled to zero.
    /// </summary>
    protected void InitRanking()
    {
        int num = 1;
        foreach( RankingItemGroup itemGroup in _itemGroups )
        {
            itemGroup._nicknameSTH.Refresh( string.Empty );
            itemGroup._scoresSTH.Refresh( string.Empty );
            if( null != itemGroup._numbersSTH )
                    itemGroup._numbersSTH.Refresh( num );
            itemGroup._flagSP.transform.localScale = Vector3.zero;

            ++num;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;

        // Saves the radio state so the next instance's Start can restore it.
        _worldRadidValueBackup = _worldRadidButton.Value;
        _nativeRadidValueBackup = _nativeRadidButton.Value;
    }

    private void Start()
    {
        RefreshRanking();

        // The radio values are restored after RefreshRanking but before RequestRanking, because
        // the request reads them to choose the chart type.
        _worldRadidButton.Value = ArcadeRankingGroup._worldRadidValueBackup;
        _nativeRadidButton.Value = ArcadeRankingGroup._nativeRadidValueBackup;

        RequestRanking();
    }
}
