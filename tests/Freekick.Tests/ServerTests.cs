using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CalviLor;
using FreekickPacket;
using FreekickServer;
using Xunit;

public class ServerTests
{
    // A client socket as FreekickSocket is one: GameSocket's encrypted framing, packets from PacketList.
    class Client : GameSocket
    {
        readonly List<ReceivedPacket> _packets = new List<ReceivedPacket>();
        bool _up;
        public Client(int port) : base("localhost")
        {
            Connect("127.0.0.1", port);
            Pump(() => _up);
        }
        protected override void onConnected(Exception e) { _up = e == null; }
        protected override void onDisconnected(Exception e) { }
        protected override void onHandlePacket(ushort cmd, ReceivedPacket packet) { _packets.Add(packet); }
        protected override void onEndAuthenticated() { }
        protected override void onAsyncHandlePacket(ushort cmd, ReceivedPacket packet) { }
        protected override ReceivedPacket createPacket(ushort cmd, BinaryReader b) { return PacketTests.Create(cmd, b); }

        void Pump(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Update();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        public T Ask<T>(SendPacket request) where T : ReceivedPacket
        {
            Send(request);
            Pump(() => _packets.OfType<T>().Any());
            T reply = _packets.OfType<T>().First();
            _packets.Remove(reply);
            return reply;
        }
    }

    static byte CreateUser(Client login, string id)
    {
        return login.Ask<ReplyCreateUser>(new RequestCreateUser(id, "01234567", "KR", 1, new List<byte>(new byte[64]), 0))._result;
    }

    [Fact]
    public void LoginConnectAndRivalListOverTheEncryptedFraming()
    {
        var options = new ServerOptions { HttpPort = 0, LoginPort = 0, GamePort = 0, BrirarenPort = 0, CarrierPorts = new int[5] };
        using (var server = new StubServer(options).Start())
        {
            var login = new Client(options.LoginPort);
            Assert.Equal((byte)CreateUserResult.CREATEUSERRESULT_SUCCESS, CreateUser(login, "kicker"));
            Assert.Equal((byte)CreateUserResult.CREATEUSERRESULT_DUPLICATED_ID, CreateUser(login, "kicker"));
            Assert.Equal((byte)CreateUserResult.CREATEUSERRESULT_INVALID_ID_PASSWORD_FORMAT, CreateUser(login, "abc"));
            Assert.Equal((byte)CreateUserResult.CREATEUSERRESULT_SUCCESS, CreateUser(login, "keeper"));
            Assert.Equal((byte)LoginUserResult.LOGINUSERRESULT_INVALID_ID_PASSWORD,
                login.Ask<ReplyLoginUser>(new RequestLoginUser("kicker", "wrong00", 0))._result);
            ReplyLoginUser ok = login.Ask<ReplyLoginUser>(new RequestLoginUser("kicker", "01234567", 0));
            Assert.Equal((byte)LoginUserResult.LOGINUSERRESULT_SUCCESS, ok._result);
            Assert.Equal("127.0.0.1", ok._server_addr._ip);
            Assert.Equal(options.GamePort, ok._server_addr._port);

            var game = new Client(ok._server_addr._port);
            Guid key = ok._session_key;
            Assert.Equal((byte)LoginUserResult.LOGINUSERRESULT_SUCCESS, game.Ask<ReplyConnectUser>(new RequestConnectUser(ref key))._result);
            Assert.Equal(7, game.Ask<Ping>(new Ping(7, 1))._sequence);
            Assert.Equal((byte)AddRivalResult.ADDRIVALRESULT_SUCCESS, game.Ask<ReplyAddRival>(new RequestAddRival("keeper"))._result);
            Assert.Equal((byte)AddRivalResult.ADDRIVALRESULT_UNKNOWN_ID, game.Ask<ReplyAddRival>(new RequestAddRival("nobody"))._result);
            ReplyRivalList rivals = game.Ask<ReplyRivalList>(new RequestRivalList());
            Assert.Equal(1, rivals._rival_num);
            Assert.Equal("keeper", rivals._rival_winpoint[0]._id);
            Assert.Equal((byte)PlayerStatus.PLAYERSTATUS_OFFLINE, rivals._rival_status[0]);
            Assert.Equal(2, game.Ask<ReplyGameData>(new RequestGameData())._gameDataList.Count);
            game.Close();
            login.Close();
        }
    }
}
