/*
 * Defines the match lobby, quick match and in-game messages as packet classes. Each send type
 * computes its byte Length and writes a 4-byte header, Length then ID, followed by its body. Each
 * receive type fills its public fields from a BinaryReader positioned at its body, either through
 * the reader constructor or a later Read call. Every class also carries a static finfo table
 * listing its fields in wire order, with their wire types and, for enum bytes, the enum type they
 * hold. Strings travel as a one-byte UTF-8 byte count followed by those bytes.
 */
using UnityEngine;
using System.Text;
using System.IO;
using CalviLor;

namespace FreekickPacket {
/// <summary>
/// Header-only: this player is ready in the match lobby.
/// </summary>
public class MatchReady : SendPacket
{
    public const ushort ID = 2012;

    public MatchReady(){}

    /// <summary>
    /// An empty finfo table matches the empty body: nothing follows the header.
    /// </summary>
    public static readonly field_info[] finfo = new field_info[] {
    };

    /// <summary>
    /// Length counts the whole message, header included: 2 bytes for Length itself plus 2 for ID
    /// gives 4, the full size of a header-only packet.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            return System.Convert.ToUInt16( len );
        }
    }

    /// <summary>
    /// The header must go out as Length then ID, each a ushort that BinaryWriter writes as two
    /// little-endian bytes.
    /// </summary>
    public override void Write( BinaryWriter w, byte flag )
    {
        w.Write( Length );
        w.Write( ID );
    }
}

/// <summary>
/// Id of the player who became ready.
/// </summary>
public class BroadcastMatchReady : ReceivedPacket
{
    public const ushort ID = 2013;

    public string _id = string.Empty;

    public BroadcastMatchReady(){}

    public BroadcastMatchReady( BinaryReader r ) { Read( r ); }

    /// <summary>
    /// The entry names the field through reflection and marks it as a STR8 string with no enum
    /// type; entries must stay in the order Read consumes the bytes.
    /// </summary>
    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(BroadcastMatchReady).GetField("_id"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
    };

    public void Read( BinaryReader r )
    {
        // The byte count is read first and bounds ReadBytes, so an id of "ab" arrives as 02 61 62
        // and leaves the reader just past the string.
        this._id = Encoding.UTF8.GetString( r.ReadBytes( r.ReadByte() ) );
    }
}

/// <summary>
/// Leaves the match lobby; one MatchExitReason byte.
/// </summary>
public class MatchExit : SendPacket
{
    public const ushort ID = 2014;

    public byte _reason;

    public MatchExit(){}

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(MatchExit).GetField("_reason"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, typeof(MatchExitReason)),
    };

    /// <summary>
    /// 4 header bytes plus 1 for the reason gives 5.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            len += 1;
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        w.Write( Length );
        w.Write( ID );
        // The reason goes out as its raw byte value; finfo records MatchExitReason as the enum it
        // holds.
        w.Write( this._reason );
    }
}

/// <summary>
/// A MatchExitReason byte, then the id of the player who left.
/// </summary>
public class BroadcastMatchExit : ReceivedPacket
{
    public const ushort ID = 2015;

    public byte _reason;
    public string _id = string.Empty;

    public BroadcastMatchExit(){}

    public BroadcastMatchExit( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(BroadcastMatchExit).GetField("_reason"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, typeof(MatchExitReason)),
        new field_info( typeof(BroadcastMatchExit).GetField("_id"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
    };

    public void Read( BinaryReader r )
    {
        // The reason comes first, then the length-prefixed id; reading them the other way round
        // would take the reason byte as the string's length and misalign everything after it.
        this._reason = r.ReadByte();
        this._id = Encoding.UTF8.GetString( r.ReadBytes( r.ReadByte() ) );
    }
}

/// <summary>
/// Header-only: asks to be paired with any player.
/// </summary>
public class RequestQuickMatch : SendPacket
{
    public const ushort ID = 2016;

    public RequestQuickMatch(){}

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
/// Header-only: withdraws RequestQuickMatch.
/// </summary>
public class RequestCancelQuickMatch : SendPacket
{
    public const ushort ID = 2017;

    public RequestCancelQuickMatch(){}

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
/// One QuickMatchFailedReason byte.
/// </summary>
public class ReplyQuickMatchFailed : ReceivedPacket
{
    public const ushort ID = 2018;

    public byte _reason;

    public ReplyQuickMatchFailed(){}

    public ReplyQuickMatchFailed( BinaryReader r ) { Read( r ); }

    /// <summary>
    /// finfo ties _reason to QuickMatchFailedReason, while Read stores the byte exactly as
    /// received.
    /// </summary>
    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyQuickMatchFailed).GetField("_reason"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, typeof(QuickMatchFailedReason)),
    };

    public void Read( BinaryReader r )
    {
        this._reason = r.ReadByte();
    }
}

/// <summary>
/// Header-only; no caller reads or fills it.
/// </summary>
public class Broadcast : ReceivedPacket
{
    public const ushort ID = 2023;

    public Broadcast(){}

    public Broadcast( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
    };

    /// <summary>
    /// Read consumes nothing, so the reader's position is left unchanged.
    /// </summary>
    public void Read( BinaryReader r )
    {
    }
}

/// <summary>
/// Both players of a match: two ScoreInfo, two CostumeInfo, then two flag bytes (1 = a win
/// raises the grade). Fixed blocks of two with no count on the wire.
/// </summary>
public class BroadcastMatchAgreement : ReceivedPacket
{
    public const ushort ID = 3001;

    /// <summary>
    /// The lists are created empty with capacity 2; Read fills them, and a default-constructed
    /// instance keeps them empty.
    /// </summary>
    public System.Collections.Generic.List<ScoreInfo> _player_winpoint = new System.Collections.Generic.List<ScoreInfo>(2);
    public System.Collections.Generic.List<CostumeInfo> _player_costume = new System.Collections.Generic.List<CostumeInfo>(2);
    public System.Collections.Generic.List<byte> _player_grade_up_if_win = new System.Collections.Generic.List<byte>(2);

    public BroadcastMatchAgreement(){}

    public BroadcastMatchAgreement( BinaryReader r ) { Read( r ); }

    /// <summary>
    /// The 2 in each entry equals the count the loops in Read use; no count travels on the wire, so
    /// both sides must agree on it.
    /// </summary>
    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(BroadcastMatchAgreement).GetField("_player_winpoint"), data_type.TYPE_SARRAY, ScoreInfo.finfo, 2, 0, data_type.TYPE_STRUCT, 0, 0, false, null),
        new field_info( typeof(BroadcastMatchAgreement).GetField("_player_costume"), data_type.TYPE_SARRAY, CostumeInfo.finfo, 2, 0, data_type.TYPE_STRUCT, 0, 0, false, null),
        new field_info( typeof(BroadcastMatchAgreement).GetField("_player_grade_up_if_win"), data_type.TYPE_SARRAY, null, 2, 0, data_type.TYPE_UINT8, 0, 0, false, null),
    };

    /// <summary>
    /// Read appends rather than replacing, so calling it on an instance that already holds data
    /// leaves four entries per list instead of two.
    /// </summary>
    public void Read( BinaryReader r )
    {
        // The three blocks arrive whole, one after another: both ScoreInfo records, then both
        // CostumeInfo records, then both flag bytes, rather than one player's data at a time.
        for ( int i = 0; i < 2; ++i ) {
            this._player_winpoint.Add( new ScoreInfo( r ) );
        }
        for ( int i = 0; i < 2; ++i ) {
            this._player_costume.Add( new CostumeInfo( r ) );
        }
        for ( int i = 0; i < 2; ++i ) {
            this._player_grade_up_if_win.Add( r.ReadByte() );
        }
    }
}

/// <summary>
/// Header-only: both players have loaded.
/// </summary>
public class StartGame : ReceivedPacket
{
    public const ushort ID = 3002;

    public StartGame(){}

    public StartGame( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
    };

    public void Read( BinaryReader r )
    {
    }
}

/// <summary>
/// Two GameResult records, one per player, with no count on the wire.
/// </summary>
public class BroadcastGameResult : ReceivedPacket
{
    public const ushort ID = 3003;

    public System.Collections.Generic.List<GameResult> _result_data = new System.Collections.Generic.List<GameResult>(2);

    public BroadcastGameResult(){}

    public BroadcastGameResult( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(BroadcastGameResult).GetField("_result_data"), data_type.TYPE_SARRAY, GameResult.finfo, 2, 0, data_type.TYPE_STRUCT, 0, 0, false, null),
    };

    public void Read( BinaryReader r )
    {
        // Each GameResult reads itself from the shared reader, so the second record starts where
        // the first one stopped.
        for ( int i = 0; i < 2; ++i ) {
            this._result_data.Add( new GameResult( r ) );
        }
    }
}
}
