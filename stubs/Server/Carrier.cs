// Plain stand-in for the game's servers (not available here): the carrier gift/billing server that
// NetworkGO speaks (Network/GV_Packet.cs: requests [i16 length][i16 command][fixed fields], on the KT
// port Base64 after the header; replies [i16 length][i16 command][i8 ack][fields]) and the purchase
// registration server BrirarenSocket speaks. Gifts waiting for a device are handed out once; every
// purchase is answered unpaid, with an error text; registrations are acknowledged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using FreekickPacket;

namespace FreekickServer
{
    public sealed class Carrier
    {
        // GV_Packet command codes (client to server, and the replies one higher)
        const short RequestGift = 0x0303, ReplyGift = 0x0304, GetMessage = 0x0104, Message = 0x0105, GetServerInfo = 0x0108, ServerInfo = 0x0109;
        const short BuyAndroidRequest = 0x0214, BuyAndroidResult = 0x0216, BuyReg = 0x0212;
        const sbyte AckOk = 1, AckNoData = -3;
        public const string UnpaidText = "Purchases are not available on this stand-in server; nothing was charged or bought.";

        readonly StubServer _server;
        readonly List<Tuple<string, int, int>> _gifts;
        /// <summary>Item names of the purchases registered through BrirarenSocket.</summary>
        public readonly List<string> Registrations = new List<string>();

        public Carrier(StubServer server)
        {
            _server = server;
            _gifts = new List<Tuple<string, int, int>>(server.Options.Gifts);
        }

        public void AddGift(string deviceId, int type, int amount)
        {
            lock (_gifts) _gifts.Add(Tuple.Create(deviceId, type, amount));
        }

        public void ServeCarrier(TcpClient client, int port)
        {
            Stream s = client.GetStream();
            bool base64 = port == _server.Options.CarrierPorts[2]; // NetworkGO.EncodePacket: KT only
            while (true)
            {
                byte[] h = Conn.ReadExactly(s, 4);
                if (h == null) return;
                short len = BitConverter.ToInt16(h, 0), cmd = BitConverter.ToInt16(h, 2);
                byte[] body = len < (base64 ? 0 : 4) ? null : Conn.ReadExactly(s, base64 ? len : len - 4);
                if (body == null) return;
                try { if (base64) body = Convert.FromBase64String(Encoding.ASCII.GetString(body)); }
                catch (FormatException) { return; }
                _server.Log("carrier:" + port + " <- command 0x" + cmd.ToString("X4"));
                byte[] reply = Answer(cmd, body, port);
                if (reply == null) return;
                s.Write(reply, 0, reply.Length);
            }
        }

        byte[] Answer(short cmd, byte[] body, int port)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            switch (cmd)
            {
                case RequestGift:
                    if (body.Length < 64) return null;
                    string device = Encoding.UTF8.GetString(body, 0, 64).TrimEnd('\0');
                    List<Tuple<string, int, int>> mine;
                    lock (_gifts)
                    {
                        mine = _gifts.Where(g => g.Item1 == device).ToList();
                        _gifts.RemoveAll(mine.Contains);
                    }
                    Head(w, ReplyGift, AckOk);
                    w.Write((byte)mine.Count);
                    foreach (var g in mine)
                    {
                        w.Write(g.Item2);
                        w.Write(g.Item3);
                    }
                    break;
                case GetServerInfo:
                    Head(w, ServerInfo, AckOk);
                    w.Write(Fixed("127.0.0.1", 16));
                    w.Write((short)port);
                    break;
                case GetMessage:
                case BuyAndroidRequest:
                case BuyAndroidResult:
                case BuyReg:
                    // answered with the exception message itself: NetworkGO keeps it as retMessage and the purchase stays unpaid
                    Head(w, Message, AckOk);
                    w.Write(Fixed(UnpaidText, 200));
                    break;
                default:
                    Head(w, (short)(cmd + 1), AckNoData);
                    break;
            }
            byte[] reply = ms.ToArray();
            BitConverter.GetBytes((short)reply.Length).CopyTo(reply, 0);
            return reply;
        }

        static void Head(BinaryWriter w, short cmd, sbyte ack)
        {
            w.Write((short)0);
            w.Write(cmd);
            w.Write(ack);
        }

        static byte[] Fixed(string text, int size)
        {
            byte[] b = new byte[size];
            byte[] t = Encoding.UTF8.GetBytes(text);
            Array.Copy(t, b, Math.Min(t.Length, size));
            return b;
        }

        public void ServeBriraren(Conn c)
        {
            ushort id;
            BinaryReader body;
            while (c.Read(out id, out body))
            {
                if (id != Briraren_CS_BUY_ITEM_REG_V2.ID) continue;
                // the game's Write: phone number 64, udid 64, phone model 20, gid i32, then the item name's 40 bytes
                body.ReadBytes(64 + 64 + 20 + 4);
                string item = Encoding.ASCII.GetString(body.ReadBytes(40)).TrimEnd('\0');
                _server.Log("briraren <- purchase registration " + item);
                lock (Registrations) Registrations.Add(item);
                // Briraren_SC_BUY_ITEM_REG_V2 as the client reads it: [u16 length][u16 id][i8 ack]
                var ms = new MemoryStream();
                var w = new BinaryWriter(ms);
                w.Write((ushort)5);
                w.Write(Briraren_SC_BUY_ITEM_REG_V2.ID);
                w.Write(AckOk);
                c.Write(ms.ToArray());
            }
        }
    }
}
