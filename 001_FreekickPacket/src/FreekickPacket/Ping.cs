/*
 * Defines the ping message, ID 1005, which is both written and read with the same body: a 32-bit
 * sequence, then a one-byte network type. UpdatePing, ID 1012, carries the same two values under
 * its own ID. It can be built directly from a Ping, copying both fields.
 */
using UnityEngine;
using System.IO;
using CalviLor;

namespace FreekickPacket {
public class Ping : SendPacket, ReceivedPacket
{
    public const ushort ID = 1005;

    public int _sequence;
    public byte _network_type;

    public Ping(){}

    public Ping(int sequence, byte network_type ) {
        this._sequence = sequence;
        this._network_type = network_type;
    }
    
    public Ping( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(Ping).GetField("_sequence"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(Ping).GetField("_network_type"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    /// <summary>
    /// Reads only the 5-byte body; the length and ID header are not consumed here.
    /// </summary>
    public void Read( BinaryReader r )
    {
        this._sequence = r.ReadInt32();
        this._network_type = r.ReadByte();
    }

    /// <summary>
    /// 4 header bytes + 4 for the sequence + 1 for the network type = 9.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            len += 4;
            len += 1;
            return System.Convert.ToUInt16( len );
        }
    }

    /// <summary>
    /// The body order must match Read: the Int32, then the byte.
    /// </summary>
    public override void Write( BinaryWriter w, byte flag )
    {
        w.Write( Length );
        w.Write( ID );
        w.Write( this._sequence );
        w.Write( this._network_type );
    }
}

public class UpdatePing : SendPacket
{
    public const ushort ID = 1012;

    public int _sequence;
    public byte _network_type;

    public UpdatePing(){}

    /// <summary>
    /// Copies both values, so the new packet has the same 9-byte layout under ID 1012.
    /// </summary>
    public UpdatePing(Ping ping ) {
        this._sequence = ping._sequence;
        this._network_type = ping._network_type;
    }

    public UpdatePing(int sequence, byte network_type ) {
        this._sequence = sequence;
        this._network_type = network_type;
    }
    
    public UpdatePing( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(UpdatePing).GetField("_sequence"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(UpdatePing).GetField("_network_type"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    public void Read( BinaryReader r )
    {
        this._sequence = r.ReadInt32();
        this._network_type = r.ReadByte();
    }

    /// <summary>
    /// The same 9 bytes as Ping; only the ID written differs.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            len += 4;
            len += 1;
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        w.Write( Length );
        w.Write( ID );
        w.Write( this._sequence );
        w.Write( this._network_type );
    }
}
}
