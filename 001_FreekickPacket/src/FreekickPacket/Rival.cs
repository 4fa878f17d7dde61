/*
 * Handles rivals: an empty request for the list (ID 2001), a request to add a rival by id (2003),
 * and two replies (2002, 2004) with identical bodies. Each reply holds a result byte and a
 * one-byte count. That many ScoreInfo blocks follow, then that many status bytes, so the two lists
 * run in parallel and the status at index i sits beside the ScoreInfo at index i.
 */
using UnityEngine;
using System.Text;
using System.IO;
using CalviLor;

namespace FreekickPacket {
public class RequestRivalList : SendPacket
{
    public const ushort ID = 2001;

    public RequestRivalList(){}

    public static readonly field_info[] finfo = new field_info[] {
    };

    /// <summary>
    /// Header only, 4 bytes.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        w.Write( Length );
        w.Write( ID );
    }
}

public class ReplyRivalList : ReceivedPacket
{
    public const ushort ID = 2002;

    public byte _result;
    public byte _rival_num;
    /// <summary>
    /// Filled in order by Read; entry i lines up with entry i of _rival_status.
    /// </summary>
    public System.Collections.Generic.List<ScoreInfo> _rival_winpoint = new System.Collections.Generic.List<ScoreInfo>();
    public System.Collections.Generic.List<byte> _rival_status = new System.Collections.Generic.List<byte>();

    public ReplyRivalList(){}

    public ReplyRivalList(byte result, byte rival_num, System.Collections.Generic.List<ScoreInfo> rival_winpoint, System.Collections.Generic.List<byte> rival_status ) {
        this._result = result;
        this._rival_num = rival_num;
        this._rival_winpoint = rival_winpoint;
        this._rival_status = rival_status;
    }
    
    public ReplyRivalList( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyRivalList).GetField("_result"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 1, true, typeof(ReplyRivalListResult)),
        new field_info( typeof(ReplyRivalList).GetField("_rival_num"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 50, true, null),
        new field_info( typeof(ReplyRivalList).GetField("_rival_winpoint"), data_type.TYPE_DARRAY, ScoreInfo.finfo, 0, 1, data_type.TYPE_STRUCT, 0, 0, false, null),
        new field_info( typeof(ReplyRivalList).GetField("_rival_status"), data_type.TYPE_DARRAY, null, 0, 1, data_type.TYPE_UINT8, 0, 2, true, typeof(PlayerStatus)),
    };

    /// <summary>
    /// A single count byte, 0 to 255, drives both loops. All ScoreInfo blocks come first, then all
    /// status bytes, not interleaved. With a count of 2 the stream is result, 2, info0, info1,
    /// status0, status1.
    /// </summary>
    public void Read( BinaryReader r )
    {
        this._result = r.ReadByte();
        this._rival_num = r.ReadByte();
        // Presizing avoids regrowth, and the count byte caps it at 255.
        this._rival_winpoint.Capacity = this._rival_num;
        for ( int i = 0; i < this._rival_num; ++i ) {
            this._rival_winpoint.Add( new ScoreInfo( r ) );
        }
        this._rival_status.Capacity = this._rival_num;
        // Statuses start only after every ScoreInfo has been consumed, so a wrong ScoreInfo size
        // shifts every status.
        for ( int i = 0; i < this._rival_num; ++i ) {
            this._rival_status.Add( r.ReadByte() );
        }
    }
}

public class RequestAddRival : SendPacket
{
    public const ushort ID = 2003;

    public string _id = string.Empty;

    public RequestAddRival(){}

    public RequestAddRival( string id ) {
        this._id = id;
    }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(RequestAddRival).GetField("_id"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
    };

    /// <summary>
    /// For example, an id of "rival" gives 4 + 1 + 5 = 10. Non-ASCII characters count at their
    /// UTF-8 byte lengths.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            len += 1 + Encoding.UTF8.GetByteCount( this._id );
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        byte[] b0 = Encoding.UTF8.GetBytes( this._id );
        w.Write( Length );
        w.Write( ID );
        // A one-byte UTF-8 byte count, then the bytes themselves.
        w.Write( (byte)b0.Length );
        w.Write( b0 );
    }
}

public class ReplyAddRival : ReceivedPacket
{
    public const ushort ID = 2004;

    public byte _result;
    public byte _rival_num;
    public System.Collections.Generic.List<ScoreInfo> _rival_winpoint = new System.Collections.Generic.List<ScoreInfo>();
    public System.Collections.Generic.List<byte> _rival_status = new System.Collections.Generic.List<byte>();

    public ReplyAddRival(){}

    public ReplyAddRival(byte result, byte rival_num, System.Collections.Generic.List<ScoreInfo> rival_winpoint, System.Collections.Generic.List<byte> rival_status ) {
        this._result = result;
        this._rival_num = rival_num;
        this._rival_winpoint = rival_winpoint;
        this._rival_status = rival_status;
    }
    
    public ReplyAddRival( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyAddRival).GetField("_result"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 4, true, typeof(AddRivalResult)),
        new field_info( typeof(ReplyAddRival).GetField("_rival_num"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 1, true, null),
        new field_info( typeof(ReplyAddRival).GetField("_rival_winpoint"), data_type.TYPE_DARRAY, ScoreInfo.finfo, 0, 1, data_type.TYPE_STRUCT, 0, 0, false, null),
        new field_info( typeof(ReplyAddRival).GetField("_rival_status"), data_type.TYPE_DARRAY, null, 0, 1, data_type.TYPE_UINT8, 0, 2, true, typeof(PlayerStatus)),
    };

    /// <summary>
    /// Parses the same layout in the same loop order as ReplyRivalList.Read. The two share no code,
    /// so a layout change must be made in each.
    /// </summary>
    public void Read( BinaryReader r )
    {
        this._result = r.ReadByte();
        this._rival_num = r.ReadByte();
        this._rival_winpoint.Capacity = this._rival_num;
        for ( int i = 0; i < this._rival_num; ++i ) {
            this._rival_winpoint.Add( new ScoreInfo( r ) );
        }
        this._rival_status.Capacity = this._rival_num;
        for ( int i = 0; i < this._rival_num; ++i ) {
            this._rival_status.Add( r.ReadByte() );
        }
    }
}
}
