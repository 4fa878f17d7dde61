// Plain stand-in for the game's servers (not available here): the wire side of the login, game and
// purchase registration servers. Frames are GameSocket's: encrypted (12-byte header u16 plainLen,
// u16 encLen, u16 key1, u16 key2, i32 sequence, each XOR 168, then AES-128-CBC of the plain packet
// with the game's AESCipher and KeyTable) or plain ([u16 length][u16 id][body]). Packets are the
// game's own classes, read and written by Codec.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace FreekickServer
{
    /// <summary>One accepted connection speaking GameSocket framing, encrypted or plain.</summary>
    public sealed class Conn
    {
        const ushort Xor = 168;
        readonly TcpClient _client;
        readonly Stream _stream;
        readonly bool _encrypted;
        readonly object _sendLock = new object();
        int _sequence;

        public User User;
        public DateTime PingEchoed;
        public readonly string Name;

        public Conn(TcpClient client, bool encrypted, string name)
        {
            _client = client;
            _stream = client.GetStream();
            _encrypted = encrypted;
            Name = name;
        }

        public bool Open { get { return _client.Connected; } }

        /// <summary>Reads the next frame's ID and body; false once the peer is gone.</summary>
        public bool Read(out ushort id, out BinaryReader body)
        {
            id = 0;
            body = null;
            byte[] plain;
            if (_encrypted)
            {
                byte[] h = ReadExactly(_stream, 12);
                if (h == null) return false;
                int encLen = BitConverter.ToUInt16(h, 2) ^ Xor;
                ushort key1 = (ushort)(BitConverter.ToUInt16(h, 4) ^ Xor), key2 = (ushort)(BitConverter.ToUInt16(h, 6) ^ Xor);
                byte[] enc = ReadExactly(_stream, encLen);
                if (enc == null) return false;
                plain = new byte[0];
                new AESCipher(KeyTable.Strings[key1], KeyTable.Strings[key2]).Decrypt(ref plain, enc, 0, enc.Length);
            }
            else
            {
                byte[] h = ReadExactly(_stream, 4);
                if (h == null) return false;
                int len = BitConverter.ToUInt16(h, 0);
                byte[] rest = len < 4 ? null : ReadExactly(_stream, len - 4);
                if (rest == null) return false;
                plain = new byte[len];
                h.CopyTo(plain, 0);
                rest.CopyTo(plain, 4);
            }
            int total = BitConverter.ToUInt16(plain, 0);
            if (total < 4 || total > plain.Length) return false;
            id = BitConverter.ToUInt16(plain, 2);
            body = new BinaryReader(new MemoryStream(plain, 4, total - 4));
            return true;
        }

        /// <summary>Writes one packet as the client's receive path expects it; a failed write closes.</summary>
        public void Send(object p)
        {
            byte[] data = Codec.Bytes(p);
            if (_encrypted)
            {
                ushort key1 = (ushort)Random.Shared.Next(0, 999), key2 = (ushort)Random.Shared.Next(0, 999);
                byte[] enc = null;
                new AESCipher(KeyTable.Strings[key1], KeyTable.Strings[key2]).Encrypt(ref enc, data);
                var ms = new MemoryStream();
                var w = new BinaryWriter(ms);
                w.Write((ushort)(data.Length ^ Xor));
                w.Write((ushort)(enc.Length ^ Xor));
                w.Write((ushort)(key1 ^ Xor));
                w.Write((ushort)(key2 ^ Xor));
                w.Write(Interlocked.Increment(ref _sequence) ^ Xor);
                w.Write(enc);
                data = ms.ToArray();
            }
            Write(data);
        }

        public void Write(byte[] data)
        {
            try { lock (_sendLock) _stream.Write(data, 0, data.Length); }
            catch (Exception) { Close(); }
        }

        public void Close() { _client.Close(); }

        public static byte[] ReadExactly(Stream s, int n)
        {
            byte[] buf = new byte[n];
            try
            {
                for (int got = 0, r; got < n; got += r)
                    if ((r = s.Read(buf, got, n - got)) <= 0) return null;
            }
            catch (Exception) { return null; }
            return buf;
        }
    }

    /// <summary>A loopback listener handing each accepted client to its own reader thread.</summary>
    public sealed class Listener
    {
        readonly TcpListener _listener;
        public readonly int Port;

        public Listener(int port, Action<TcpClient> serve, Action<TcpClient, bool> track)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient c;
                    try { c = _listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    track(c, true);
                    new Thread(() =>
                    {
                        try { serve(c); }
                        finally { c.Close(); track(c, false); }
                    }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { _listener.Stop(); }
    }
}
