/*
 * Runs the socket layers against a TcpListener on a loopback port chosen by the OS. The first test
 * echoes the bytes GameSocket sends and requires them to come back as equal packets, while the
 * traffic on the wire stays unreadable. The other tests cover raw send, receive and the close
 * events of AsyncSocketClient. WaitFor polls with an optional pump, which drives GameSocket.Update
 * so that its connect and packet callbacks run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AsyncSocket;
using CalviLor;
using FreekickPacket;
using Xunit;

public class SocketTests
{
    // GameSocket as FreekickSocket uses it: encrypted, packets made by PacketList.CreatePacket.
    class LoopSocket : GameSocket
    {
        /// <summary>
        /// Set by onConnected, and true only when the connect finished without an exception.
        /// </summary>
        public bool Up;
        public List<ReceivedPacket> Packets = new List<ReceivedPacket>();
        public LoopSocket() : base("localhost") { }
        protected override void onConnected(Exception e) { Up = e == null; }
        protected override void onDisconnected(Exception e) { }
        /// <summary>
        /// Packets are collected in arrival order, which the test compares against the send order.
        /// </summary>
        protected override void onHandlePacket(ushort cmd, ReceivedPacket packet) { Packets.Add(packet); }
        protected override void onEndAuthenticated() { }
        protected override void onAsyncHandlePacket(ushort cmd, ReceivedPacket packet) { }
        /// <summary>
        /// Uses the same reflective PacketList.CreatePacket path as PacketTests.
        /// </summary>
        protected override ReceivedPacket createPacket(ushort cmd, BinaryReader b) { return PacketTests.Create(cmd, b); }
    }

    /// <summary>
    /// Tries up to 500 times with 10 ms sleeps, about 5 seconds, calling pump before each sleep.
    /// The final assert fails if the condition never turned true.
    /// </summary>
    static void WaitFor(Func<bool> done, Action pump = null)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            if (pump != null) pump();
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    [Fact]
    public void GameSocketEncryptedFramingComesBackAsTheSamePacket()
    {
        // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var sock = new LoopSocket();
        sock.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        TcpClient peer = listener.AcceptTcpClient();
        var wire = new MemoryStream();
        Task.Run(() =>
        {
            // echo what the client sends, keeping a copy of the bytes
            NetworkStream s = peer.GetStream();
            byte[] buf = new byte[8192];
            int n;
            // The echo loop ends when Read returns 0, after the client closes its side.
            while ((n = s.Read(buf, 0, buf.Length)) > 0)
            {
                // wire is written here on a background thread and read by the test thread, so both
                // sides lock it.
                lock (wire) wire.Write(buf, 0, n);
                s.Write(buf, 0, n);
            }
        });
        WaitFor(() => sock.Up, sock.Update);

        // The two packets get different field values through the shared counter, so a swapped or
        // repeated delivery would fail the comparison.
        var sent = new[] { (BroadcastKick)PacketTests.Fill(typeof(BroadcastKick)), (BroadcastKick)PacketTests.Fill(typeof(BroadcastKick)) };
        foreach (var p in sent)
            sock.Send(p);
        WaitFor(() => sock.Packets.Count == 2, sock.Update);

        for (int i = 0; i < 2; i++)
            PacketTests.AssertSameFields(sent[i], sock.Packets[i], "packet" + i);
        byte[] plain = PacketTests.Bytes(sent[0]);
        lock (wire)
        {
            byte[] onWire = wire.ToArray();
            // The first two bytes on the wire, XORed with 168, must equal the plain packet length.
            Assert.Equal(plain.Length, BitConverter.ToUInt16(onWire, 0) ^ 168);
            // The plain body after the 4-byte header must not appear anywhere in the wire bytes.
            Assert.DoesNotContain(Convert.ToHexString(plain, 4, plain.Length - 4), Convert.ToHexString(onWire));
        }
        sock.Close();
        peer.Close();
        listener.Stop();
    }

    /// <summary>
    /// Connects a client and wires its events. Connect, receive and close events can fire on other
    /// threads, so received is locked. Only ReceiveBytes bytes are taken from the receive buffer.
    /// The helper returns only after the peer is accepted and the connect event has fired.
    /// </summary>
    static AsyncSocketClient Connected(TcpListener listener, out TcpClient peer, List<byte> received, Action closed)
    {
        var client = new AsyncSocketClient(7);
        bool up = false;
        client.OnConnet += (s, e) => up = true;
        client.OnReceive += (s, e) => { lock (received) received.AddRange(e.ReceiveData.Take(e.ReceiveBytes)); };
        client.OnClose += (s, e) => closed();
        Assert.True(client.Connect("aid", "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
        peer = listener.AcceptTcpClient();
        WaitFor(() => up);
        return client;
    }

    [Fact]
    public void AsyncSocketClientSendsAndReceives()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var received = new List<byte>();
        int closed = 0;
        AsyncSocketClient client = Connected(listener, out TcpClient peer, received, () => Interlocked.Increment(ref closed));

        Assert.True(client.Send(Encoding.ASCII.GetBytes("ping")));
        byte[] buf = new byte[4];
        NetworkStream s = peer.GetStream();
        // A single Read may return fewer than 4 bytes, so reading continues until all 4 have
        // arrived.
        for (int got = 0; got < 4; got += s.Read(buf, got, 4 - got)) { }
        Assert.Equal("ping", Encoding.ASCII.GetString(buf));
        s.Write(Encoding.ASCII.GetBytes("pong"), 0, 4);
        WaitFor(() => { lock (received) return received.Count == 4; });
        Assert.Equal("pong", Encoding.ASCII.GetString(received.ToArray()));

        client.Close();
        WaitFor(() => closed > 0);
        // The extra wait after the first close event lets a second OnClose show up, so the assert
        // proves it fires exactly once.
        Thread.Sleep(100);
        Assert.Equal(1, closed);
        peer.Close();
        listener.Stop();
    }

    [Fact]
    public void AsyncSocketClientRaisesClosedWhenTheOtherSideCloses()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int closed = 0;
        Connected(listener, out TcpClient peer, new List<byte>(), () => Interlocked.Increment(ref closed));
        // A close started only by the peer must raise OnClose once.
        peer.Close();
        WaitFor(() => closed == 1);
        listener.Stop();
    }
}
