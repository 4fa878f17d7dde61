/*
 * Defines the rival messages: deleting a rival and challenging one to a match. A challenge goes
 * out as RequestRivalMatch, or is withdrawn with RequestCancelRivalMatch, and is answered by
 * ReplyRivalMatch. The challenged side receives RequestConfirmRivalMatch with the challenger's
 * ScoreInfo and answers with ReplyConfirmRivalMatch. Send classes compute Length and write a
 * Length-then-ID header before the body, while receive classes read only the body, filling their
 * fields in wire order.
 */
using UnityEngine;
using System.Text;
using System.IO;
using CalviLor;

namespace FreekickPacket {
/// <summary>
/// Removes the rival with this id; answered by ReplyDeleteRival.
/// </summary>
public class RequestDeleteRival : SendPacket
{
    public const ushort ID = 2005;

    public string _id = string.Empty;

    public RequestDeleteRival(){}

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(RequestDeleteRival).GetField("_id"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
    };

    public override ushort Length {
        get {
            int len = 4;
            // Length adds one byte for the length prefix plus the id's UTF-8 byte count, not its
            // character count: "abc" gives 4 + 1 + 3 = 8, and a two-byte character such as "é"
            // counts as 2.
            len += 1 + Encoding.UTF8.GetByteCount( this._id );
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        // Length is evaluated here from the same _id that is encoded below, so the header agrees
        // with the body that follows it.
        w.Write( Length );
        w.Write( ID );
        byte[] b_id = Encoding.UTF8.GetBytes( this._id );
        // The prefix is the byte count as a single byte, the form the receive classes read back
        // with ReadByte before ReadBytes.
        w.Write( (byte)b_id.Length );
        w.Write( b_id );
    }
}

/// <summary>
/// One DeleteRivalResult byte.
/// </summary>
public class ReplyDeleteRival : ReceivedPacket
{
    public const ushort ID = 2006;

    public byte _result;

    public ReplyDeleteRival(){}

    public ReplyDeleteRival( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyDeleteRival).GetField("_result"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, typeof(DeleteRivalResult)),
    };

    public void Read( BinaryReader r )
    {
        this._result = r.ReadByte();
    }
}

/// <summary>
/// Asks the rival with this id for a match; answered by ReplyRivalMatch.
/// </summary>
public class RequestRivalMatch : SendPacket
{
    public const ushort ID = 2007;

    public string _id = string.Empty;

    public RequestRivalMatch(){}

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(RequestRivalMatch).GetField("_id"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
    };

    public override ushort Length {
        get {
            int len = 4;
            len += 1 + Encoding.UTF8.GetByteCount( this._id );
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        w.Write( Length );
        w.Write( ID );
        byte[] b_id = Encoding.UTF8.GetBytes( this._id );
        w.Write( (byte)b_id.Length );
        w.Write( b_id );
    }
}

/// <summary>
/// Header-only: withdraws a pending RequestRivalMatch.
/// </summary>
public class RequestCancelRivalMatch : SendPacket
{
    public const ushort ID = 2008;

    public RequestCancelRivalMatch(){}

    public static readonly field_info[] finfo = new field_info[] {
    };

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

/// <summary>
/// One RivalMatchResult byte.
/// </summary>
public class ReplyRivalMatch : ReceivedPacket
{
    public const ushort ID = 2009;

    public byte _result;

    public ReplyRivalMatch(){}

    public ReplyRivalMatch( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyRivalMatch).GetField("_result"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, typeof(RivalMatchResult)),
    };

    public void Read( BinaryReader r )
    {
        this._result = r.ReadByte();
    }
}

/// <summary>
/// Sent to the challenged player with the challenger's score info.
/// </summary>
public class RequestConfirmRivalMatch : ReceivedPacket
{
    public const ushort ID = 2010;

    /// <summary>
    /// Created up front so Read can fill it in place; a default-constructed packet holds an empty
    /// ScoreInfo rather than null.
    /// </summary>
    public ScoreInfo _requester_winpoint = new ScoreInfo();

    public RequestConfirmRivalMatch(){}

    public RequestConfirmRivalMatch( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(RequestConfirmRivalMatch).GetField("_requester_winpoint"), data_type.TYPE_STRUCT, ScoreInfo.finfo, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    public void Read( BinaryReader r )
    {
        // ScoreInfo reads its own fields from the reader, so the body of this packet is exactly
        // one ScoreInfo.
        this._requester_winpoint.Read( r );
    }
}

/// <summary>
/// The challenged player's answer: RIVALMATCHRESULT_SUCCESS accepts, RIVALMATCHRESULT_REFUSED denies.
/// </summary>
public class ReplyConfirmRivalMatch : SendPacket
{
    public const ushort ID = 2011;

    /// <summary>
    /// Set this before sending; a new instance holds 0.
    /// </summary>
    public byte _result;

    public ReplyConfirmRivalMatch(){}

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyConfirmRivalMatch).GetField("_result"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, typeof(RivalMatchResult)),
    };

    public override ushort Length {
        get {
            int len = 4;
            len += 1;
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        // The same 4-byte header as every send packet, then the one result byte: 5 bytes in all.
        w.Write( Length );
        w.Write( ID );
        w.Write( this._result );
    }
}
}
