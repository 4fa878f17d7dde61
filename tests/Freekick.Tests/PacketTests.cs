/*
 * Checks the packet wire format by reflection over FreekickPacket.PacketList. Every send packet
 * type is filled with distinct non-default values, serialized, and checked for a header of total
 * length then ID. Types that the client also receives are parsed back through CreatePacket and
 * compared field by field. A string test checks that UTF-8 byte counts, not character counts,
 * drive Length. Fill, Value, Bytes, Create and AssertSameFields are shared with SocketTests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CalviLor;
using FreekickPacket;
using Xunit;

public class PacketTests
{
    /// <summary>
    /// PacketList is found by name in the assembly that defines Ping, and its static CreatePacket
    /// is called through reflection with a null target.
    /// </summary>
    static readonly Type List = typeof(Ping).Assembly.GetType("FreekickPacket.PacketList");
    static readonly MethodInfo CreatePacket = List.GetMethod("CreatePacket");
    /// <summary>
    /// Shared counter read only by Value, so every numeric, string and vector field gets its own
    /// value. A field read or written at the wrong offset then shows up as a mismatch instead of
    /// matching by chance.
    /// </summary>
    static int _seq;

    /// <summary>
    /// The reader must already be past the 4-byte length and ID header; CreatePacket picks the
    /// packet class from cmd and reads its body.
    /// </summary>
    internal static ReceivedPacket Create(ushort cmd, BinaryReader r)
    {
        return (ReceivedPacket)CreatePacket.Invoke(null, new object[] { cmd, r });
    }

    [Fact]
    public void SentPacketsWriteTheirLengthAndIdAndEchoedOnesReadBackFieldForField()
    {
        var send = (Type[])List.GetField("SendPackets").GetValue(null);
        var receive = (Type[])List.GetField("ReceivePackets").GetValue(null);
        // Only the SendPackets entries that derive from SendPacket are serialized; any other types
        // in that array are skipped.
        foreach (Type t in send.Where(typeof(SendPacket).IsAssignableFrom))
        {
            var packet = (SendPacket)Fill(t);
            byte[] bytes = Bytes(packet);
            var r = new BinaryReader(new MemoryStream(bytes));
            Assert.Equal(packet.Length, bytes.Length);
            Assert.Equal(bytes.Length, r.ReadUInt16());
            ushort id = r.ReadUInt16();
            Assert.Equal(t.GetField("ID").GetValue(null), id);
            // Packets with a finfo field are also run through ParseUtil.Print, and none of its
            // lines may report a print failure.
            if (t.GetField("finfo") != null)
                Assert.DoesNotContain(ParseUtil.Print(packet), line => line.StartsWith("print failed"));
            if (!receive.Contains(t)) continue;
            // the packets echoed between players come back as the client reads them
            object back = Create(id, r);
            // The reader must stop exactly at the end of the bytes, so the parser reads neither
            // less nor more than Write produced.
            Assert.Equal(bytes.Length, r.BaseStream.Position);
            AssertSameFields(packet, back, t.Name);
        }
    }

    [Fact]
    public void StringsArePrefixedWithTheirUtf8ByteCount()
    {
        // Non-ASCII strings make byte and character counts differ: "Ü€" is 2 characters but 5
        // UTF-8 bytes, and "hôst" is 4 characters but 5 bytes.
        var info = new ScoreInfo("Jürgen", "Ü€", 1, 2, 3, 4);
        var addr = new ServerAddress { _ip = "hôst", _port = 5 };
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        info.Write(w);
        addr.Write(w);
        // Both objects are written back to back and read in the same order, so a wrong Length or
        // string prefix would shift the second read.
        Assert.Equal(info.Length + addr.Length, ms.Length);
        ms.Position = 0;
        var r = new BinaryReader(ms);
        Assert.Equal("Ü€", new ScoreInfo(r)._country);
        Assert.Equal("hôst", new ServerAddress(r)._ip);
    }

    /// <summary>
    /// Serializes through the packet's own Write, so the returned bytes include the header that the
    /// tests check.
    /// </summary>
    internal static byte[] Bytes(SendPacket p)
    {
        var ms = new MemoryStream();
        p.Write(new BinaryWriter(ms));
        return ms.ToArray();
    }

    // Non-default values: byte-sized fields are 2 (they double as counts of the 2-element lists);
    // wider numbers, strings (non-ASCII) and vectors differ field by field. A list made with a
    // capacity is a fixed block of that size.
    internal static object Fill(Type t)
    {
        // Types without a parameterless constructor are created uninitialized, which skips their
        // constructors and field initializers before the public fields are overwritten.
        object o = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
        foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            f.SetValue(o, Value(f.FieldType, f.GetValue(o)));
        return o;
    }

    static object Value(Type t, object current)
    {
        // The first call yields n = 1001, giving 1001 for integers, 1001.5f for floats, "Zé1001"
        // for strings and (1001, 1001.25, 1001.75) for a vector3.
        int n = ++_seq + 1000;
        if (t == typeof(byte)) return (byte)2;
        if (t == typeof(sbyte)) return (sbyte)2;
        if (t == typeof(short)) return (short)n;
        if (t == typeof(ushort)) return (ushort)n;
        if (t == typeof(int)) return n;
        if (t == typeof(uint)) return (uint)n;
        if (t == typeof(float)) return n + 0.5f;
        if (t == typeof(string)) return "Zé" + n;
        if (t == typeof(Guid)) return Guid.NewGuid();
        if (t == typeof(vector3)) return new vector3(n, n + 0.25f, n + 0.75f);
        // A list field that was created with a capacity, such as new List<T>(4), gets exactly 4
        // elements. A null list or one with capacity 0 gets 2 elements, which matches the byte
        // count fields set to 2.
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(t);
            int capacity = current == null ? 0 : (int)t.GetProperty("Capacity").GetValue(current);
            int count = capacity == 0 ? 2 : capacity;
            for (int i = 0; i < count; i++)
                list.Add(Value(t.GetGenericArguments()[0], null));
            return list;
        }
        // Any other type is filled recursively through its own public instance fields.
        return Fill(t);
    }

    /// <summary>
    /// Recursive structural comparison; path grows as each level is entered, for example
    /// "BroadcastKick._list[1]._x", so a failure names the exact field.
    /// </summary>
    internal static void AssertSameFields(object a, object b, string path)
    {
        Type t = a.GetType();
        // The runtime types must be identical, so a parsed packet has to be the same class as the
        // one that was sent.
        Assert.Equal(t, b.GetType());
        // Structs such as vector3 are compared whole through Equals, not field by field.
        if (t.IsPrimitive || t.IsValueType || t == typeof(string))
        {
            Assert.True(a.Equals(b), path + ": " + a + " != " + b);
            return;
        }
        // Lists must have equal counts and are then compared index by index.
        if (a is IList la)
        {
            var lb = (IList)b;
            Assert.True(la.Count == lb.Count, path + ": count " + la.Count + " != " + lb.Count);
            for (int i = 0; i < la.Count; i++)
                AssertSameFields(la[i], lb[i], path + "[" + i + "]");
            return;
        }
        foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            AssertSameFields(f.GetValue(a), f.GetValue(b), path + "." + f.Name);
    }
}

// The carrier server's replies carry an ack byte after the 4-byte header; the parsers read past it.
[Collection("Engine")]
public class GvPacketTests
{
    /// <summary>
    /// The frame is a short length, a short command, the ACK_OK byte and then the body parts. The
    /// length placeholder is overwritten with the full size including the header; for the server
    /// info reply that is 2+2+1+16+2 = 23.
    /// </summary>
    static byte[] Reply(short command, params byte[][] body)
    {
        var ms = new System.IO.MemoryStream();
        var w = new System.IO.BinaryWriter(ms);
        w.Write((short)0); w.Write(command); w.Write((sbyte)Network.GV_Packet.ACK_OK);
        foreach (byte[] b in body) w.Write(b);
        byte[] p = ms.ToArray();
        BitConverter.GetBytes((short)p.Length).CopyTo(p, 0);
        return p;
    }

    [Fact]
    public void RepliesAreReadAfterTheAckByte()
    {
        // The IP travels in a fixed 16-byte zero-padded field, and the parsed IP must come back
        // without the padding.
        byte[] ip = new byte[16];
        System.Text.Encoding.UTF8.GetBytes("127.0.0.1").CopyTo(ip, 0);
        var info = new Network.GV_Packet.SCGetServerInfo(Reply(Network.GV_Packet.PG_SC_GET_SERVER_INFO_V1, ip, BitConverter.GetBytes((short)17081)));
        Assert.Equal("127.0.0.1", info.IP);
        Assert.Equal(17081, info.Port);

        // The data path is pointed at a fresh temporary folder before the gift reply is parsed.
        // The test then pops a gift item from SaveData.
        UnityEngine.Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gv-" + Guid.NewGuid());
        var gift = new Network.GV_Packet.SCRequestGift(Reply(Network.GV_Packet.PG_SC_REQUEST_GIFT, new byte[] { 2 },
            BitConverter.GetBytes(0), BitConverter.GetBytes(300), BitConverter.GetBytes(1), BitConverter.GetBytes(5)));
        Assert.Equal(300, gift.gift_value);
        // Both values start at -1, so the assert fails if PopGiftItem leaves index unchanged.
        int index = -1, amount = -1;
        SaveData.PopGiftItem(ref index, ref amount);
        Assert.True(index == 0 || index == 1);
    }
}
