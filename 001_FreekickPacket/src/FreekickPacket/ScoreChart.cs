/*
 * Defines the score chart messages: fetching a ranking and uploading a best score.
 * RequestScoreChart names a chart type and how many top entries to return. ReplyScoreChart echoes
 * both values, carries that many ScoreInfo records, and then carries the player's own entry and
 * the entry above it. RequestUpdateScoreChart sends an update type, a 32-bit score and a counted
 * list of parameter bytes, and the empty ReplyUpdateScoreChart acknowledges it.
 */
using UnityEngine;
using System.Text;
using System.IO;
using CalviLor;

namespace FreekickPacket {
/// <summary>
/// Asks for a ScoreChartType chart with this many top entries.
/// </summary>
public class RequestScoreChart : SendPacket
{
    public const ushort ID = 2019;

    public byte _score_chart_type;
    public byte _top_score_num;

    public RequestScoreChart(){}

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(RequestScoreChart).GetField("_score_chart_type"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, typeof(ScoreChartType)),
        new field_info( typeof(RequestScoreChart).GetField("_top_score_num"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    /// <summary>
    /// 4 header bytes plus one byte each for the chart type and the count: 6.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            len += 1;
            len += 1;
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        w.Write( Length );
        w.Write( ID );
        // Type then count, the same order ReplyScoreChart reads them back in.
        w.Write( this._score_chart_type );
        w.Write( this._top_score_num );
    }
}

/// <summary>
/// Chart type, count byte, that many ScoreInfo, then the player's own entry and the one above it.
/// </summary>
public class ReplyScoreChart : ReceivedPacket
{
    public const ushort ID = 2020;

    public byte _score_chart_type;
    public byte _top_score_num;
    public System.Collections.Generic.List<ScoreInfo> _top_scores = new System.Collections.Generic.List<ScoreInfo>();
    public ScoreInfo _myself = new ScoreInfo();
    public ScoreInfo _above_myself = new ScoreInfo();

    public ReplyScoreChart(){}

    public ReplyScoreChart( BinaryReader r ) { Read( r ); }

    /// <summary>
    /// In the _top_scores entry, the 1 before TYPE_STRUCT equals the index of _top_score_num in
    /// this table, the count that bounds the loop in Read.
    /// </summary>
    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyScoreChart).GetField("_score_chart_type"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, typeof(ScoreChartType)),
        new field_info( typeof(ReplyScoreChart).GetField("_top_score_num"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(ReplyScoreChart).GetField("_top_scores"), data_type.TYPE_DARRAY, ScoreInfo.finfo, 0, 1, data_type.TYPE_STRUCT, 0, 0, false, null),
        new field_info( typeof(ReplyScoreChart).GetField("_myself"), data_type.TYPE_STRUCT, ScoreInfo.finfo, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(ReplyScoreChart).GetField("_above_myself"), data_type.TYPE_STRUCT, ScoreInfo.finfo, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    public void Read( BinaryReader r )
    {
        this._score_chart_type = r.ReadByte();
        this._top_score_num = r.ReadByte();
        // The loop runs on the count byte just read, so the list length follows the reply's count
        // rather than the request's; a count of 0 reads no entries and goes straight to _myself.
        for ( int i = 0; i < this._top_score_num; ++i ) {
            this._top_scores.Add( new ScoreInfo( r ) );
        }
        // _myself and _above_myself are always read, even when the list is empty, and they fill
        // the instances made at construction.
        this._myself.Read( r );
        this._above_myself.Read( r );
    }
}

/// <summary>
/// Uploads a single-play best score; the caller sets _score_param_len to the parameter count.
/// </summary>
public class RequestUpdateScoreChart : SendPacket
{
    public const ushort ID = 2021;

    public byte _score_update_type;
    public uint _score;
    public byte _score_param_len;
    public System.Collections.Generic.List<byte> _score_param = new System.Collections.Generic.List<byte>();

    public RequestUpdateScoreChart(){}

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(RequestUpdateScoreChart).GetField("_score_update_type"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, typeof(ScoreUpdateType)),
        new field_info( typeof(RequestUpdateScoreChart).GetField("_score"), data_type.TYPE_UINT32, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(RequestUpdateScoreChart).GetField("_score_param_len"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(RequestUpdateScoreChart).GetField("_score_param"), data_type.TYPE_DARRAY, null, 0, 2, data_type.TYPE_UINT8, 0, 0, false, null),
    };

    /// <summary>
    /// With three parameter bytes: 4 header + 1 type + 4 score + 1 count + 3 = 13.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            len += 1;
            len += 4;
            len += 1;
            len += 1 * this._score_param.Count;
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        w.Write( Length );
        w.Write( ID );
        w.Write( this._score_update_type );
        w.Write( this._score );
        // The count byte is sent as set, while Length counts _score_param.Count; keep them equal
        // so the declared count matches the bytes that follow.
        w.Write( this._score_param_len );
        // Each element goes out as one byte; an empty list writes nothing after the count.
        foreach ( byte byte_elem in this._score_param ) {
            w.Write( byte_elem );
        }
    }
}

/// <summary>
/// Header-only acknowledgement of RequestUpdateScoreChart.
/// </summary>
public class ReplyUpdateScoreChart : ReceivedPacket
{
    public const ushort ID = 2022;

    public ReplyUpdateScoreChart(){}

    public ReplyUpdateScoreChart( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
    };

    /// <summary>
    /// Read leaves the reader where it was.
    /// </summary>
    public void Read( BinaryReader r )
    {
    }
}
}
