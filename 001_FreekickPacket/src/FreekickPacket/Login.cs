/*
 * Builds the account messages: a server greeting with one flag byte, create-user and login
 * requests, and their replies. Requests write a ushort total length and a ushort ID, then their
 * fields. Strings go out as a one-byte length followed by their UTF-8 bytes, and Length must count
 * exactly those bytes or the header disagrees with the body. Replies are parsed field by field in
 * stream order, and only their body is read here.
 */
using UnityEngine;
using System.Text;
using System.IO;
using CalviLor;

namespace FreekickPacket {
public class ServerInfo : ReceivedPacket
{
    public const ushort ID = 1000;

    public byte _tlsv1_enabled;

    public ServerInfo(){}

    public ServerInfo(byte tlsv1_enabled ) {
        this._tlsv1_enabled = tlsv1_enabled;
    }
    
    public ServerInfo( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ServerInfo).GetField("_tlsv1_enabled"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    public void Read( BinaryReader r )
    {
        this._tlsv1_enabled = r.ReadByte();
    }
}

/// <summary>
/// Sends the new account's fields under ID 1001.
/// </summary>
public class RequestCreateUser : SendPacket
{
    public const ushort ID = 1001;

    public string _id = string.Empty;
    public string _pass = string.Empty;
    public string _country = string.Empty;
    public byte _device_type;
    /// <summary>
    /// Starts empty with room for 64 entries. The list's Count, not this capacity, decides how many
    /// bytes are sent.
    /// </summary>
    public System.Collections.Generic.List<byte> _device_id = new System.Collections.Generic.List<byte>(64);
    public int _pv;

    public RequestCreateUser(){}

    public RequestCreateUser( string id, string pass, string country, byte device_type, System.Collections.Generic.List<byte> device_id, int pv ) {
        this._id = id;
        this._pass = pass;
        this._country = country;
        this._device_type = device_type;
        this._device_id = device_id;
        this._pv = pv;
    }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(RequestCreateUser).GetField("_id"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
        new field_info( typeof(RequestCreateUser).GetField("_pass"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
        new field_info( typeof(RequestCreateUser).GetField("_country"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 2, 2, true, null),
        new field_info( typeof(RequestCreateUser).GetField("_device_type"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 1, true, typeof(DeviceType)),
        new field_info( typeof(RequestCreateUser).GetField("_device_id"), data_type.TYPE_SARRAY, null, 64, 0, data_type.TYPE_UINT8, 0, 0, false, null),
        new field_info( typeof(RequestCreateUser).GetField("_pv"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    /// <summary>
    /// Worked example: id "user1" (5 bytes), pass "secret" (6), country "US" (2) and 64 device
    /// bytes give 4 + 6 + 7 + 3 + 1 + 64 + 4 = 89. GetByteCount counts UTF-8 bytes, so a non-ASCII
    /// character adds more than one.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            len += 1 + Encoding.UTF8.GetByteCount( this._id );
            len += 1 + Encoding.UTF8.GetByteCount( this._pass );
            len += 1 + Encoding.UTF8.GetByteCount( this._country );
            len += 1;
            len += 1 * this._device_id.Count;
            len += 4;
            return System.Convert.ToUInt16( len );
        }
    }

    /// <summary>
    /// Each string is encoded once up front, so the prefixes written are the actual encoded
    /// lengths. Length re-encodes the strings to compute the same sums.
    /// </summary>
    public override void Write( BinaryWriter w, byte flag )
    {
        byte[] b0 = Encoding.UTF8.GetBytes( this._id );
        byte[] b1 = Encoding.UTF8.GetBytes( this._pass );
        byte[] b2 = Encoding.UTF8.GetBytes( this._country );
        w.Write( Length );
        w.Write( ID );
        w.Write( (byte)b0.Length );
        w.Write( b0 );
        w.Write( (byte)b1.Length );
        w.Write( b1 );
        w.Write( (byte)b2.Length );
        w.Write( b2 );
        w.Write( this._device_type );
        // No count precedes the device bytes. The body carries Count raw bytes, which matches the
        // 1 * Count term in Length.
        foreach ( byte byte_elem in this._device_id ) {
            w.Write( byte_elem );
        }
        // The 32-bit value closes the body, after the device bytes.
        w.Write( this._pv );
    }
}

public class ReplyCreateUser : ReceivedPacket
{
    public const ushort ID = 1002;

    public byte _result;

    public ReplyCreateUser(){}

    public ReplyCreateUser(byte result ) {
        this._result = result;
    }
    
    public ReplyCreateUser( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyCreateUser).GetField("_result"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 6, true, typeof(CreateUserResult)),
    };

    public void Read( BinaryReader r )
    {
        // The reply body is this one byte.
        this._result = r.ReadByte();
    }
}

public class RequestLoginUser : SendPacket
{
    public const ushort ID = 1003;

    public string _id = string.Empty;
    public string _pass = string.Empty;
    public int _pv;
    /// <summary>
    /// The constructor does not set this field, so the default instance is sent unless the caller
    /// replaces it. Its own Length feeds the total.
    /// </summary>
    public ServerIdentity _server_identity = new ServerIdentity();

    public RequestLoginUser(){}

    public RequestLoginUser( string id, string pass, int pv ) {
        this._id = id;
        this._pass = pass;
        this._pv = pv;
    }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(RequestLoginUser).GetField("_id"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
        new field_info( typeof(RequestLoginUser).GetField("_pass"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
        new field_info( typeof(RequestLoginUser).GetField("_pv"), data_type.TYPE_SINT32, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(RequestLoginUser).GetField("_server_identity"), data_type.TYPE_STRUCT, ServerIdentity.finfo, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    /// <summary>
    /// 4 header bytes, 1 plus the id bytes, 1 plus the pass bytes, 4 for the int, then
    /// ServerIdentity.Length.
    /// </summary>
    public override ushort Length {
        get {
            int len = 4;
            len += 1 + Encoding.UTF8.GetByteCount( this._id );
            len += 1 + Encoding.UTF8.GetByteCount( this._pass );
            len += 4;
            len += this._server_identity.Length;
            return System.Convert.ToUInt16( len );
        }
    }

    public override void Write( BinaryWriter w, byte flag )
    {
        byte[] b0 = Encoding.UTF8.GetBytes( this._id );
        byte[] b1 = Encoding.UTF8.GetBytes( this._pass );
        w.Write( Length );
        w.Write( ID );
        // Uses the same string framing as RequestCreateUser: the byte count, then the bytes.
        w.Write( (byte)b0.Length );
        w.Write( b0 );
        w.Write( (byte)b1.Length );
        w.Write( b1 );
        w.Write( this._pv );
        this._server_identity.Write( w );
    }
}

public class ReplyLoginUser : ReceivedPacket
{
    public const ushort ID = 1004;

    public byte _result;
    public System.Guid _session_key;
    public ServerAddress _server_addr = new ServerAddress();

    public ReplyLoginUser(){}

    public ReplyLoginUser(byte result ) {
        this._result = result;
    }
    
    public ReplyLoginUser( BinaryReader r ) { Read( r ); }

    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ReplyLoginUser).GetField("_result"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 7, true, typeof(LoginUserResult)),
        new field_info( typeof(ReplyLoginUser).GetField("_server_addr"), data_type.TYPE_STRUCT, ServerAddress.finfo, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(ReplyLoginUser).GetField("_session_key"), data_type.TYPE_STR8, null, 0, 0, data_type.TYPE_NONE, 4, 16, true, null),
    };

    /// <summary>
    /// Reads the result byte, then the nested server address, then 16 raw bytes for the Guid. If
    /// fewer than 16 bytes remain, ReadBytes returns a shorter array and the Guid constructor
    /// throws ArgumentException.
    /// </summary>
    public void Read( BinaryReader r )
    {
        this._result = r.ReadByte();
        this._server_addr.Read( r );
        this._session_key = new System.Guid(r.ReadBytes(16));
    }
}
}
