/*
 * Serializes a connect request that carries a 16-byte session key under ID 1008, and reads the
 * one-byte result of reply 1011. Each packet written here starts with a ushort total length
 * followed by the ushort ID, so Length includes those 4 header bytes.
 */
using UnityEngine;
using System.IO;
using CalviLor;

namespace FreekickPacket {
public class RequestConnectUser : SendPacket
{
    public const ushort ID = 1008;

    public System.Guid _session_key = new System.Guid();

    public RequestConnectUser( ref System.Guid session_key ) {
        this._session_key = session_key;
    }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(RequestConnectUser).GetField("_session_key"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
    };

    /// <summary>
    /// The 4 header bytes plus the 16 bytes from Guid.ToByteArray give 20.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            len += 16;
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        w.Write( Length );
        w.Write( ID );
        // The Guid goes out in the same byte order that new Guid(byte[]) reads back, as
        // ReplyLoginUser does.
        w.Write( this._session_key.ToByteArray() );
    }
}

public class ReplyConnectUser : ReceivedPacket
{
    public const ushort ID = 1011;

    public byte _result;

    public ReplyConnectUser(){}

    public ReplyConnectUser(byte result ) {
        this._result = result;
    }
    
    public ReplyConnectUser( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyConnectUser).GetField("_result"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 7, true, typeof(LoginUserResult)),
    };

    /// <summary>
    /// The reply body is this single byte.
    /// </summary>
    public void Read( BinaryReader r )
    {
        this._result = r.ReadByte();
    }
}
}
