// Plain stand-in for the game's servers (not available here): one program serving, on 127.0.0.1
// only and with all state in memory, the HTTP side (notice list, server lists, analytics
// collector, event service), the login and game servers, the purchase registration server and the
// carrier gift/billing server. Tests start it in-process: new StubServer(options).Start() / Stop().
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace FreekickServer
{
    public sealed class ServerOptions
    {
        /// <summary>Ports; 0 picks a free one (read the chosen port back after Start).</summary>
        public int HttpPort = 18180, LoginPort = 18181, GamePort = 18182, BrirarenPort = 18183;
        /// <summary>NetworkGO's own ports: iOS, Android, KT, LGU, SKT (17080-17084).</summary>
        public int[] CarrierPorts = { 17080, 17081, 17082, 17083, 17084 };
        /// <summary>Gifts waiting for a device: device id, gift type, amount (handed out once).</summary>
        public List<Tuple<string, int, int>> Gifts = new List<Tuple<string, int, int>>();
        public string NoticeText = "Welcome! This is the local stand-in server.";
        public string ServerName = "Local";
        /// <summary>The daily event (null: no event running) and its reward item code ("I" + shop item id; empty: none).</summary>
        public string EventMessage = "Daily attendance on the stand-in server", EventTitle = "Daily attendance", EventItem = "";
        /// <summary>Protocol version a client must send; 0 accepts any.</summary>
        public int Protocol;
        /// <summary>Analytics events are also appended to this file when set.</summary>
        public string CologFile;
        public double QuickMatchWaitSeconds = 10, RivalReplySeconds = 20;
        public int GoalScore = 3000, KickLimit = 20, WinPoints = 20, LossPoints = 10;
        public int RewardMoneyPercent = 100, ExpPercent = 100;
        public Action<string> Log;

        public static ServerOptions Parse(string[] args)
        {
            var o = new ServerOptions();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string v = args[i + 1];
                switch (args[i])
                {
                    case "--http": o.HttpPort = int.Parse(v); break;
                    case "--login": o.LoginPort = int.Parse(v); break;
                    case "--game": o.GamePort = int.Parse(v); break;
                    case "--briraren": o.BrirarenPort = int.Parse(v); break;
                    case "--carrier": for (int k = 0; k < 5; k++) o.CarrierPorts[k] = int.Parse(v) == 0 ? 0 : int.Parse(v) + k; break;
                    case "--gift": o.AddGift(v); break;
                    case "--gift-file": foreach (string line in File.ReadAllLines(v)) if (line.Trim().Length > 0) o.AddGift(line.Trim()); break;
                    case "--notice": o.NoticeText = v; break;
                    case "--protocol": o.Protocol = int.Parse(v); break;
                    case "--event": o.EventMessage = v.Length == 0 ? null : v; break;
                    case "--event-item": o.EventItem = v; break;
                    case "--colog-file": o.CologFile = v; break;
                    case "--goal": o.GoalScore = int.Parse(v); break;
                    case "--kicks": o.KickLimit = int.Parse(v); break;
                    default: throw new ArgumentException("unknown option " + args[i]);
                }
            }
            return o;
        }

        /// <summary>DEVICEID:TYPE:AMOUNT</summary>
        public void AddGift(string spec)
        {
            string[] p = spec.Split(':');
            Gifts.Add(Tuple.Create(string.Join(":", p, 0, p.Length - 2), int.Parse(p[p.Length - 2]), int.Parse(p[p.Length - 1])));
        }
    }

    public sealed class StubServer : IDisposable
    {
        public readonly ServerOptions Options;
        public readonly Lobby Lobby;
        public readonly WebSide Web;
        public readonly Carrier Carrier;
        readonly List<Listener> _listeners = new List<Listener>();
        readonly List<TcpClient> _clients = new List<TcpClient>();
        Timer _tick;

        public StubServer(ServerOptions options)
        {
            Options = options;
            Lobby = new Lobby(this);
            Web = new WebSide(this);
            Carrier = new Carrier(this);
        }

        public void Log(string text)
        {
            if (Options.Log != null) Options.Log(DateTime.Now.ToString("HH:mm:ss.fff ") + text);
        }

        public StubServer Start()
        {
            Options.LoginPort = Listen(Options.LoginPort, c => Lobby.Serve(new Conn(c, true, "login"), false));
            Options.GamePort = Listen(Options.GamePort, c => Lobby.Serve(new Conn(c, true, "game"), true));
            Options.BrirarenPort = Listen(Options.BrirarenPort, c => Carrier.ServeBriraren(new Conn(c, false, "briraren")));
            for (int i = 0; i < Options.CarrierPorts.Length; i++)
            {
                int port = 0;
                port = Options.CarrierPorts[i] = Listen(Options.CarrierPorts[i], c => Carrier.ServeCarrier(c, port));
            }
            Web.Start();
            _tick = new Timer(_ => Lobby.Tick(), null, 200, 200);
            Log(string.Format("stand-in server: http {0}, login {1}, game {2}, briraren {3}, carrier {4}", Options.HttpPort,
                Options.LoginPort, Options.GamePort, Options.BrirarenPort, string.Join("/", Options.CarrierPorts)));
            return this;
        }

        int Listen(int port, Action<TcpClient> serve)
        {
            var l = new Listener(port, serve, (c, open) =>
            {
                lock (_clients)
                    if (open) _clients.Add(c);
                    else _clients.Remove(c);
            });
            _listeners.Add(l);
            return l.Port;
        }

        public void Stop()
        {
            if (_tick != null) _tick.Dispose();
            foreach (Listener l in _listeners) l.Stop();
            _listeners.Clear();
            lock (_clients)
            {
                foreach (TcpClient c in _clients.ToArray()) c.Close();
                _clients.Clear();
            }
            Web.Stop();
        }

        public void Dispose() { Stop(); }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            ServerOptions options;
            try { options = ServerOptions.Parse(args); }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: [--http P] [--login P] [--game P] [--briraren P] [--carrier FIRST] [--gift DEVICEID:TYPE:AMOUNT]... " +
                    "[--gift-file F] [--notice TEXT] [--protocol N] [--colog-file F] [--event TEXT|''] [--event-item I<id>] [--goal SCORE] [--kicks N]");
                return 2;
            }
            options.Log = Console.WriteLine;
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (new StubServer(options).Start())
                stop.Wait();
            return 0;
        }
    }
}
