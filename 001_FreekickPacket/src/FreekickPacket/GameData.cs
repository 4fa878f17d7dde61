/*
 * Defines an 8-byte pair of 32-bit integers and two packets. Request 1013 is nothing but the
 * 4-byte header. Reply 1014 carries a count-prefixed list of those pairs. The reply checks the
 * count against the remaining stream before presizing its list, so a bad count cannot reserve a
 * huge list.
 */
using UnityEngine;
using System.IO;
using CalviLor;

namespace FreekickPacket {
public class GameData
{
    public int _dataType;
    public int _dataValue;

    public GameData(){}
    
    public GameData( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(GameData).GetField("_dataType"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(GameData).GetField("_dataValue"), data_type.TYPE_UINT32, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    public void Read( BinaryReader r )
    {
        this._dataType = r.ReadInt32();
        this._dataValue = r.ReadInt32();
    }

    /// <summary>
    /// Two Int32 fields make 8 bytes. ReplyGameData.Read relies on this fixed size for its bound
    /// check.
    /// </summary>
    public ushort Length {
        get {
            int len = 0;
            len += 4;
            len += 4;
            return System.Convert.ToUInt16( len );
        }
    }

    public void Write( BinaryWriter w )
    {
        w.Write( this._dataType );
        w.Write( this._dataValue );
    }
}

public class RequestGameData : SendPacket
{
    public const ushort ID = 1013;

    public RequestGameData(){}

    public static readonly field_info[] finfo = new field_info[] {
    };

    /// <summary>
    /// Only the length and ID ushorts are sent, so the total is 4.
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

public class ReplyGameData : ReceivedPacket
{
    public const ushort ID = 1014;

    public System.Collections.Generic.List<GameData> _gameDataList = new System.Collections.Generic.List<GameData>();

    public ReplyGameData(){}
    
    public ReplyGameData( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyGameData).GetField("_gameDataList"), data_type.TYPE_DARRAY, GameData.finfo, 0, 1, data_type.TYPE_STRUCT, 0, 0, false, null),
    };

    /// <summary>
    /// The list is prefixed by a signed 32-bit count, and negative counts are rejected before any
    /// element is read.
    /// </summary>
    public void Read( BinaryReader r )
    {
        int num = r.ReadInt32();
        if ( num < 0 ) {
            throw new InvalidDataException( "Invalid game data count: " + num );
        }
        Stream s = r.BaseStream;
        // A non-seekable stream cannot report its remaining bytes. There the check and the
        // capacity preset are skipped, and a short stream ends in EndOfStreamException from a
        // GameData read instead.
        if ( s.CanSeek ) {
            // The long cast keeps the product from overflowing: num = 300,000,000 gives
            // 2,400,000,000, which is beyond int range. With 40 bytes left, a count of 6 needs 48
            // and throws, while 5 needs exactly 40 and passes.
            if ( (long)num * 8 > s.Length - s.Position ) {
                throw new EndOfStreamException( "Game data count exceeds remaining data: " + num );
            }
            _gameDataList.Capacity = num;
        }
        // Entries are appended, so a fresh instance ends with exactly num items.
        for ( int i = 0; i < num; ++i ) {
            this._gameDataList.Add( new GameData( r ) );
        }
    }
}
}
