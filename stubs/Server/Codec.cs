// Plain stand-in for the game's servers (not available here): reads the packets a client sends and
// writes the server's answers by walking each packet class's static finfo table (CalviLor
// field_info), laid out byte for byte as the game's own Write and Read methods do, so the stand-in
// adds no member to the game's classes. Numbers go as their field's own type (little-endian), a
// string as a byte count and its UTF-8 bytes, a Guid as its 16 bytes, vectors as their floats, a
// struct as its own table; a fixed array has no count, a counted one takes its count from the earlier
// field the table names or, when the table names none (ReplyGameData), from an int32 before it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using CalviLor;

namespace FreekickServer
{
    public static class Codec
    {
        static readonly Dictionary<ushort, Type> Sent = new Dictionary<ushort, Type>();
        static readonly string[] Xyzw = { "_x", "_y", "_z", "_w" };

        static Codec()
        {
            Type list = typeof(FreekickPacket.Ping).Assembly.GetType("FreekickPacket.PacketList");
            foreach (Type t in (Type[])list.GetField("SendPackets").GetValue(null))
                if (t.GetField("finfo") != null) Sent[(ushort)t.GetField("ID").GetValue(null)] = t;
        }

        /// <summary>The packet a client sent with this id, read from its body; null for an ID the client never sends.</summary>
        public static object Read(ushort id, BinaryReader body)
        {
            Type t;
            if (!Sent.TryGetValue(id, out t)) return null;
            object p = RuntimeHelpers.GetUninitializedObject(t);
            ReadFields(p, Table(t), body, true);
            return p;
        }

        /// <summary>[u16 length][u16 id][fields], as the game's Write puts a packet on the wire.</summary>
        public static byte[] Bytes(object packet)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write((ushort)0);
            w.Write((ushort)packet.GetType().GetField("ID").GetValue(null));
            WriteFields(packet, Table(packet.GetType()), w);
            byte[] b = ms.ToArray();
            BitConverter.GetBytes(Convert.ToUInt16(b.Length)).CopyTo(b, 0);
            return b;
        }

        static field_info[] Table(Type t) { return (field_info[])t.GetField("finfo").GetValue(null); }

        static bool IsArray(field_info f) { return f._data_type == data_type.TYPE_SARRAY || f._data_type == data_type.TYPE_DARRAY; }

        /// <summary>An inline int32 count: a counted array whose table names no earlier field as its count.</summary>
        static bool InlineCount(field_info f, int i) { return f._data_type == data_type.TYPE_DARRAY && f._array_size_idx >= i; }

        static void ReadFields(object o, field_info[] table, BinaryReader r, bool top)
        {
            for (int i = 0; i < table.Length; i++)
            {
                field_info f = table[i];
                Type ft = f._field.FieldType;
                if (!IsArray(f))
                {
                    f._field.SetValue(o, ReadOne(ft, f._data_type, f._struct_field_info, r));
                    continue;
                }
                Type et = ft.GetGenericArguments()[0];
                int n = f._data_type == data_type.TYPE_SARRAY ? f._array_size
                    : InlineCount(f, i) ? r.ReadInt32() : Convert.ToInt32(table[f._array_size_idx]._field.GetValue(o));
                // a byte block ending the packet is as long as the frame (StageInfo's table says 20, the client writes its 50 stages)
                if (top && i == table.Length - 1 && f._data_type == data_type.TYPE_SARRAY && et == typeof(byte))
                    n = (int)(r.BaseStream.Length - r.BaseStream.Position);
                var list = (IList)Activator.CreateInstance(ft);
                for (int k = 0; k < n; k++) list.Add(ReadOne(et, f._array_data_type, f._struct_field_info, r));
                f._field.SetValue(o, list);
            }
        }

        static object ReadOne(Type t, data_type type, field_info[] table, BinaryReader r)
        {
            if (type == data_type.TYPE_STRUCT)
            {
                object o = RuntimeHelpers.GetUninitializedObject(t);
                ReadFields(o, table, r, false);
                return o;
            }
            if (t == typeof(Guid)) return new Guid(r.ReadBytes(16));
            if (t == typeof(string)) return Encoding.UTF8.GetString(r.ReadBytes(r.ReadByte()));
            if (type >= data_type.TYPE_VECTOR2 && type <= data_type.TYPE_QUATERNION)
            {
                object v = Activator.CreateInstance(t);
                for (int k = 0; k < type - data_type.TYPE_VECTOR2 + 2; k++) t.GetField(Xyzw[k]).SetValue(v, r.ReadSingle());
                return v;
            }
            // ReadByte, ReadSByte, ReadInt16, ReadUInt16, ReadInt32, ReadUInt32, ReadSingle ... by the field's own type
            return typeof(BinaryReader).GetMethod("Read" + t.Name, Type.EmptyTypes).Invoke(r, null);
        }

        static void WriteFields(object o, field_info[] table, BinaryWriter w)
        {
            for (int i = 0; i < table.Length; i++)
            {
                field_info f = table[i];
                object v = f._field.GetValue(o);
                if (!IsArray(f))
                {
                    WriteOne(v, f._data_type, f._struct_field_info, w);
                    continue;
                }
                var list = (IList)v;
                if (InlineCount(f, i)) w.Write(list.Count);
                foreach (object e in list) WriteOne(e, f._array_data_type, f._struct_field_info, w);
            }
        }

        static void WriteOne(object v, data_type type, field_info[] table, BinaryWriter w)
        {
            Type t = v.GetType();
            if (type == data_type.TYPE_STRUCT) WriteFields(v, table, w);
            else if (v is Guid) w.Write(((Guid)v).ToByteArray());
            else if (v is string)
            {
                byte[] b = Encoding.UTF8.GetBytes((string)v);
                w.Write((byte)b.Length);
                w.Write(b);
            }
            else if (type >= data_type.TYPE_VECTOR2 && type <= data_type.TYPE_QUATERNION)
                for (int k = 0; k < type - data_type.TYPE_VECTOR2 + 2; k++) w.Write((float)t.GetField(Xyzw[k]).GetValue(v));
            else typeof(BinaryWriter).GetMethod("Write", new[] { t }).Invoke(w, new[] { v });
        }
    }
}
