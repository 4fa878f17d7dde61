/*
 * Holds nine signed 16-bit appearance values and converts them to and from a binary stream as a
 * fixed 18-byte block with no packet header. Read, Write and the finfo table visit the fields in
 * the same order, and that order is the wire layout. Reordering fields in one of the three without
 * the others shifts every later value. Length is computed on each call rather than stored, and
 * comes to 9 × 2 = 18.
 */
using UnityEngine;
using System.IO;
using CalviLor;

namespace FreekickPacket {
public class CostumeInfo
{
    public short _face;
    public short _hair;
    public short _skin;
    public short _jersey;
    public short _pants;
    public short _shoes;
    public short _glove;
    public short _expression;
    public short _acc;

    public CostumeInfo(){}

    public CostumeInfo(short face, short hair, short skin, short jersey, short pants, short shoes, short glove, short expression, short acc ) {
        this._face = face;
        this._hair = hair;
        this._skin = skin;
        this._jersey = jersey;
        this._pants = pants;
        this._shoes = shoes;
        this._glove = glove;
        this._expression = expression;
        this._acc = acc;
    }
    
    /// <summary>
    /// Fills the fields straight from the stream. It consumes exactly 18 bytes, or throws
    /// EndOfStreamException if fewer remain.
    /// </summary>
    public CostumeInfo( BinaryReader r ) { Read( r ); }

    /// <summary>
    /// Each field is looked up by its name string through reflection. Renaming a field without
    /// updating its string makes GetField return null for that entry.
    /// </summary>
    public static readonly field_info[] finfo = new field_info[] {
        new field_info( typeof(CostumeInfo).GetField("_face"), data_type.TYPE_SINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(CostumeInfo).GetField("_hair"), data_type.TYPE_SINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(CostumeInfo).GetField("_skin"), data_type.TYPE_SINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(CostumeInfo).GetField("_jersey"), data_type.TYPE_SINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(CostumeInfo).GetField("_pants"), data_type.TYPE_SINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(CostumeInfo).GetField("_shoes"), data_type.TYPE_SINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(CostumeInfo).GetField("_glove"), data_type.TYPE_SINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(CostumeInfo).GetField("_expression"), data_type.TYPE_SINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
        new field_info( typeof(CostumeInfo).GetField("_acc"), data_type.TYPE_SINT16, null, 0, 0, data_type.TYPE_NONE, 0, 0, false, null),
    };

    /// <summary>
    /// BinaryReader reads each Int16 as two little-endian bytes.
    /// </summary>
    public void Read( BinaryReader r )
    {
        this._face = r.ReadInt16();
        this._hair = r.ReadInt16();
        this._skin = r.ReadInt16();
        this._jersey = r.ReadInt16();
        this._pants = r.ReadInt16();
        this._shoes = r.ReadInt16();
        this._glove = r.ReadInt16();
        this._expression = r.ReadInt16();
        this._acc = r.ReadInt16();
    }

    /// <summary>
    /// Nine fields of two bytes each. There is no length or ID term because Write emits no header.
    /// </summary>
    public ushort Length {
        get {
            int len = 0;
            len += 2;
            len += 2;
            len += 2;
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
    /// Must mirror Read field for field; BinaryWriter writes each short little-endian.
    /// </summary>
    public void Write( BinaryWriter w )
    {
        w.Write( this._face );
        w.Write( this._hair );
        w.Write( this._skin );
        w.Write( this._jersey );
        w.Write( this._pants );
        w.Write( this._shoes );
        w.Write( this._glove );
        w.Write( this._expression );
        w.Write( this._acc );
    }
}

}
