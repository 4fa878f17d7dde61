/*
 * Defines the shared pieces of packet code: an abstract outgoing packet with a length and a
 * flagged write, plain float vector and quaternion value types, and a field descriptor that stores
 * reflection data, type codes, nested struct descriptors, array sizing and min/max bounds.
 */
using System;
using System.Reflection;

namespace CalviLor {

public abstract class SendPacket { 
    public abstract UInt16 Length { get; }
    public abstract void Write(System.IO.BinaryWriter w, byte flag);
    /// <summary>
    /// Forwards with flag 0, so subclasses implement only the flagged overload.
    /// </summary>
    public void Write(System.IO.BinaryWriter w) { Write(w, 0); }
}

/**
*  @brief float builtin type : float * 2
**/
public struct vector2
{
    public vector2(float x, float y)
    {
        _x = x;
        _y = y;
    }

    public float _x;
    public float _y;
};

/**
*  @brief float builtin type : float * 3
**/
public struct vector3
{
    public vector3(float x, float y, float z)
    {
        _x = x;
        _y = y;
        _z = z;
    }

    public float _x;
    public float _y;
    public float _z;
};

/**
*  @brief float builtin type : float * 4
**/
public struct quaternion
{
    public quaternion(float x, float y, float z, float w)
    {
        _x = x;
        _y = y;
        _z = z;
        _w = w;
    }

    public float _x;
    public float _y;
    public float _z;
    public float _w;
};

public struct field_info
{
    /// <summary>
    /// The constructor only stores values; min and max both default to 0, which makes checkRange
    /// reject every nonzero value unless real bounds are passed.
    /// </summary>
    public field_info(FieldInfo field, data_type data_type, field_info[] struct_field_info, int array_size, int array_size_idx, data_type array_data_type, long min = 0, long max = 0, bool check_overflow = false, Type ref_type = null)
    {
        _field = field;
        _data_type = data_type;
        _struct_field_info = struct_field_info;
        _array_size = array_size;
        _array_size_idx = array_size_idx;
        _array_data_type = array_data_type;
        _min = min;
        _max = max;
        _check_overflow = check_overflow;
        _ref_type = ref_type;
    }

    // Range Check
    public void checkRange(object o)
    {
        // Convert.ToInt64 widens any boxed integer, and a null object becomes 0; a ulong above
        // long.MaxValue throws OverflowException here instead.
        long val = Convert.ToInt64(o);
        // Both bounds are inclusive: with _min 0 and _max 255, 255 passes and 256 throws.
        if(val < _min || _max < val)
        {
            // The exception carries the field's name as the parameter name and this boxed
            // descriptor as the actual value.
            throw new ArgumentOutOfRangeException(_field.Name, this, "out of range(min/max)");
        }
    }

    public FieldInfo _field;
    public data_type _data_type;
    public field_info[] _struct_field_info;
    public int _array_size;
    public int _array_size_idx;
    public data_type _array_data_type;

    public long _min;
    public long _max;
    public bool _check_overflow;
    public Type _ref_type;
};



}
