/*
 * Holds one kick's result byte and six unsigned 16-bit score parts, serialized as a fixed 13-byte
 * block with no packet header. Read, Write and the finfo table all list the fields in the same
 * order, which is the wire order. The block can be built from a stream or from explicit values.
 */
using UnityEngine;
using System.IO;
using CalviLor;

namespace FreekickPacket {
public class ScoreDetail
{
    public byte _result;
    public ushort _basic;
    public ushort _combo;
    public ushort _technique;
    public ushort _nobounce;
    public ushort _cross;
    public ushort _chance;

    public ScoreDetail(){}

    /// <summary>
    /// The values are stored as given; nothing here checks them against one another.
    /// </summary>
    public ScoreDetail(byte result, ushort basic, ushort combo, ushort technique, ushort nobounce, ushort cross, ushort chance ) {
        this._result = result;
        this._basic = basic;
        this._combo = combo;
        this._technique = technique;
        this._nobounce = nobounce;
        this._cross = cross;
        this._chance = chance;
    }
    
    public ScoreDetail( BinaryReader r ) { Read( r ); }

    /// <summary>
    /// Each entry finds its field by name through reflection. Renaming a field without updating its
    /// string makes GetField return null.
    /// </summary>
    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(ScoreDetail).GetField("_result"), data_type.TYPE_UINT8, null, 0, 0, data_type.TYPE_NONE, 0, 1, true, typeof(KickResult)),
        new field_info( typeof(ScoreDetail).GetField("_basic"), data_type.TYPE_UINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(ScoreDetail).GetField("_combo"), data_type.TYPE_UINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(ScoreDetail).GetField("_technique"), data_type.TYPE_UINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(ScoreDetail).GetField("_nobounce"), data_type.TYPE_UINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(ScoreDetail).GetField("_cross"), data_type.TYPE_UINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(ScoreDetail).GetField("_chance"), data_type.TYPE_UINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    /// <summary>
    /// Consumes 13 bytes: one byte, then six little-endian UInt16 values.
    /// </summary>
    public void Read( BinaryReader r )
    {
        this._result = r.ReadByte();
        this._basic = r.ReadUInt16();
        this._combo = r.ReadUInt16();
        this._technique = r.ReadUInt16();
        this._nobounce = r.ReadUInt16();
        this._cross = r.ReadUInt16();
        this._chance = r.ReadUInt16();
    }

    /// <summary>
    /// 1 for the result byte plus 6 × 2 for the score parts gives 13.
    /// </summary>
    public ushort Length {
        get {
            int len = 0;
            ++len;
            len += 2;
            len += 2;
            len += 2;
            len += 2;
            len += 2;
            len += 2;
            return System.Convert.ToUInt16( len );
        }
    }

    /// <summary>
    /// Mirrors Read exactly, so bytes produced by Write can be fed back into Read to reproduce the
    /// same values.
    /// </summary>
    public void Write( BinaryWriter w )
    {
        w.Write( this._result );
        w.Write( this._basic );
        w.Write( this._combo );
        w.Write( this._technique );
        w.Write( this._nobounce );
        w.Write( this._cross );
        w.Write( this._chance );
    }
}

}
