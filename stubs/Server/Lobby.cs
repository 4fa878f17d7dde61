// Plain stand-in for the game's servers (not available here): the login server (create user,
// login) and the game server (connect, costume, game data, rivals, rival and quick matches, match
// relay, results, score charts), with users, sessions and matches kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FreekickPacket;

namespace FreekickServer
{
    public sealed class User
    {
        public string Id, Pass, Country, DeviceId;
        public byte DeviceType;
        public int WinPoints;
        public uint ArcadeBest, TimeAttackBest;
        public List<byte> ArcadeParam = new List<byte>(), TimeAttackParam = new List<byte>();
        public readonly List<string> Rivals = new List<string>();
        public CostumeInfo Costume = new CostumeInfo();
        public Conn Game;
        public Match Match;
        public DateTime QueuedUntil = DateTime.MinValue;
        public RivalRequest Outgoing, Incoming;
        public byte NetworkType;
        public int Latency;
        public bool Queued { get { return QueuedUntil != DateTime.MinValue; } }
    }

    public sealed class Match
    {
        public User[] P;
        public List<byte> Stage;
        public bool[] Ready = new bool[2], Loaded = new bool[2];
        public int[] Score = new int[2], Kicks = new int[2];
        public bool LoadSent, Started;
        public int Of(User u) { return P[0] == u ? 0 : 1; }
    }

    public sealed class RivalRequest
    {
        public User From, To;
        public DateTime Until;
    }

    public sealed class Lobby
    {
        public const int MaxRivals = 50, MaxGrade = 10;
        readonly StubServer _server;
        readonly object _sync = new object();
        readonly Dictionary<string, User> _users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<Guid, User> _sessions = new Dictionary<Guid, User>();

        public Lobby(StubServer server) { _server = server; }

        ServerOptions O { get { return _server.Options; } }

        /// <summary>Users connected to the game server (the server list shows it as its load, of 100).</summary>
        public int Online { get { lock (_sync) return _users.Values.Count(u => u.Game != null); } }

        public User Find(string id)
        {
            lock (_sync) { User u; return id != null && _users.TryGetValue(id, out u) ? u : null; }
        }

        /// <summary>Reads frames until the peer goes; game-server connections leave their match.</summary>
        public void Serve(Conn c, bool game)
        {
            ushort id;
            BinaryReader body;
            try
            {
                while (c.Read(out id, out body))
                {
                    object p = Codec.Read(id, body);
                    lock (_sync)
                    {
                        _server.Log(c.Name + (c.User != null ? "/" + c.User.Id : "") + " <- " + (p != null ? p.GetType().Name : "unknown " + id));
                        if (p is Ping) Echo(c, (Ping)p);
                        else if (p is UpdatePing) { if (c.User != null) c.User.Latency = (int)(DateTime.UtcNow - c.PingEchoed).TotalMilliseconds; }
                        else if (game) OnGame(c, p);
                        else OnLogin(c, p);
                    }
                }
            }
            catch (Exception e) { _server.Log(c.Name + " dropped: " + e.Message); }
            if (game) lock (_sync) Left(c);
        }

        void Echo(Conn c, Ping p)
        {
            if (c.User != null) c.User.NetworkType = p._network_type;
            c.PingEchoed = DateTime.UtcNow;
            c.Send(new Ping(p._sequence, p._network_type));
        }

        // ---------------------------------------------------------------- login server
        void OnLogin(Conn c, object p)
        {
            if (p is RequestCreateUser)
            {
                var r = (RequestCreateUser)p;
                c.Send(new ReplyCreateUser((byte)CreateUser(r)));
            }
            else if (p is RequestLoginUser)
            {
                var r = (RequestLoginUser)p;
                User u;
                var reply = new ReplyLoginUser();
                if (!_users.TryGetValue(r._id, out u)) reply._result = (byte)LoginUserResult.LOGINUSERRESULT_NO_ID;
                else if (u.Pass != r._pass) reply._result = (byte)LoginUserResult.LOGINUSERRESULT_INVALID_ID_PASSWORD;
                else if (O.Protocol != 0 && r._pv != O.Protocol) reply._result = (byte)LoginUserResult.LOGINUSERRESULT_INVALID_VERSION;
                else
                {
                    foreach (Guid old in _sessions.Where(kv => kv.Value == u).Select(kv => kv.Key).ToList()) _sessions.Remove(old);
                    reply._session_key = Guid.NewGuid();
                    _sessions[reply._session_key] = u;
                    // ranking mode (server type 3) and matchup (type 2) are both served by the one game server
                    reply._server_addr = new ServerAddress { _ip = "127.0.0.1", _port = (ushort)O.GamePort };
                }
                c.Send(reply);
            }
        }

        CreateUserResult CreateUser(RequestCreateUser r)
        {
            // the client's own rules: NetEventHandler ID_MIN..ID_MAX (4..16), PW_MIN..PW_MAX (6..16), two-letter country
            if (r._id.Length < 4 || r._id.Length > 16 || r._pass.Length < 6 || r._pass.Length > 16 || r._country.Length != 2)
                return CreateUserResult.CREATEUSERRESULT_INVALID_ID_PASSWORD_FORMAT;
            if (O.Protocol != 0 && r._pv != O.Protocol) return CreateUserResult.CREATEUSERRESULT_INVALID_VERSION;
            if (_users.ContainsKey(r._id)) return CreateUserResult.CREATEUSERRESULT_DUPLICATED_ID;
            _users[r._id] = new User
            {
                Id = r._id, Pass = r._pass, Country = r._country, DeviceType = r._device_type,
                DeviceId = System.Text.Encoding.ASCII.GetString(r._device_id.ToArray()).TrimEnd('\0')
            };
            return CreateUserResult.CREATEUSERRESULT_SUCCESS;
        }

        // ---------------------------------------------------------------- game server
        void OnGame(Conn c, object p)
        {
            if (p is RequestConnectUser)
            {
                User u;
                if (!_sessions.TryGetValue(((RequestConnectUser)p)._session_key, out u))
                {
                    c.Send(new ReplyConnectUser((byte)LoginUserResult.LOGINUSERRESULT_INVALID_ID_PASSWORD));
                    return;
                }
                if (u.Game != null && u.Game != c)
                {
                    Conn old = u.Game;
                    Left(old);
                    old.Close();
                }
                u.Game = c;
                c.User = u;
                c.Send(new ReplyConnectUser((byte)LoginUserResult.LOGINUSERRESULT_SUCCESS));
                return;
            }
            User me = c.User;
            if (me == null) return;
            Match m = me.Match;
            User other = m == null ? null : m.P[1 - m.Of(me)];
            switch (p)
            {
                case UpdateCostume x: me.Costume = x._costume; break;
                case RequestGameData _:
                    var data = new ReplyGameData();
                    data._gameDataList.Add(new GameData { _dataType = 0 /* GAME_DATA_TYPE_REWARD_MONEY */, _dataValue = O.RewardMoneyPercent });
                    data._gameDataList.Add(new GameData { _dataType = 1 /* GAME_DATA_TYPE_EXP */, _dataValue = O.ExpPercent });
                    c.Send(data);
                    break;
                case RequestRivalList _:
                    var list = new ReplyRivalList();
                    foreach (string id in me.Rivals.Take(MaxRivals))
                    {
                        list._rival_winpoint.Add(Info(_users[id]));
                        list._rival_status.Add(Status(_users[id]));
                    }
                    list._rival_num = (byte)list._rival_winpoint.Count;
                    c.Send(list);
                    break;
                case RequestAddRival x: c.Send(AddRival(me, x._id)); break;
                case RequestDeleteRival x:
                    bool had = me.Rivals.RemoveAll(id => string.Equals(id, x._id, StringComparison.OrdinalIgnoreCase)) > 0;
                    c.Send(new ReplyDeleteRival { _result = (byte)(had ? DeleteRivalResult.DELETERIVALRESULT_SUCCESS : DeleteRivalResult.DELETERIVALRESULT_UNKNOWN_ID) });
                    break;
                case RequestRivalMatch x: RivalMatch(me, x._id); break;
                case RequestCancelRivalMatch _:
                    if (me.Outgoing != null)
                    {
                        Drop(me.Outgoing);
                        c.Send(new ReplyRivalMatch { _result = (byte)RivalMatchResult.RIVALMATCHRESULT_CANCELED });
                    }
                    break;
                case ReplyConfirmRivalMatch x: ConfirmRivalMatch(me, x._result); break;
                case RequestQuickMatch _: QuickMatch(me); break;
                case RequestCancelQuickMatch _: me.QueuedUntil = DateTime.MinValue; break;
                case RequestUpdateScoreChart x:
                    if (x._score_update_type == (byte)ScoreUpdateType.SCOREUPDATETYPE_SINGLEARCADE && x._score > me.ArcadeBest)
                    {
                        me.ArcadeBest = x._score;
                        me.ArcadeParam = x._score_param;
                    }
                    else if (x._score_update_type == (byte)ScoreUpdateType.SCOREUPDATETYPE_SINGLETIMEATTACK && x._score > me.TimeAttackBest)
                    {
                        me.TimeAttackBest = x._score;
                        me.TimeAttackParam = x._score_param;
                    }
                    c.Send(new ReplyUpdateScoreChart());
                    break;
                case RequestScoreChart x: c.Send(Chart(me, x._score_chart_type, x._top_score_num)); break;
                // ---- in a match
                case StageInfo x: if (m != null && m.Stage == null) { m.Stage = x._stage_info; TryLoad(m); } break;
                case MatchReady _:
                    if (m == null) break;
                    m.Ready[m.Of(me)] = true;
                    SendBoth(m, new BroadcastMatchReady { _id = me.Id });
                    TryLoad(m);
                    break;
                case MatchExit x:
                    if (m == null) break;
                    Dissolve(m);
                    Send(other, new BroadcastMatchExit { _reason = x._reason, _id = me.Id });
                    break;
                case LoadComplete _:
                    if (m == null || !m.LoadSent) break;
                    m.Loaded[m.Of(me)] = true;
                    if (m.Loaded[0] && m.Loaded[1] && !m.Started)
                    {
                        m.Started = true;
                        SendBoth(m, new StartGame());
                    }
                    break;
                case BroadcastKick x: if (m != null && m.Started) Kick(m, me, other, x); break;
                case BroadcastAttackerShoot x: if (m != null) Send(other, x); break;
                case BroadcastChatMsg x: if (m != null) Send(other, x); break;
            }
        }

        void Send(User u, object p)
        {
            if (u != null && u.Game != null) u.Game.Send(p);
        }

        void SendBoth(Match m, object p)
        {
            Send(m.P[0], p);
            Send(m.P[1], p);
        }

        /// <summary>The connection is gone: leave the queue, pending rival requests and the match.</summary>
        void Left(Conn c)
        {
            User u = c.User;
            if (u == null || u.Game != c) return;
            u.Game = null;
            u.QueuedUntil = DateTime.MinValue;
            if (u.Outgoing != null) Drop(u.Outgoing);
            if (u.Incoming != null)
            {
                Send(u.Incoming.From, new ReplyRivalMatch { _result = (byte)RivalMatchResult.RIVALMATCHRESULT_DISCONNECTED });
                Drop(u.Incoming);
            }
            Match m = u.Match;
            if (m == null) return;
            if (m.Started) Finish(m, u);
            else
            {
                Dissolve(m);
                Send(m.P[1 - m.Of(u)], new BroadcastMatchExit { _reason = (byte)MatchExitReason.MATCHEXITREASON_DISCONNECTED, _id = u.Id });
            }
        }

        // ---------------------------------------------------------------- rivals
        static int Grade(int winPoints) { return Math.Min(MaxGrade, 1 + winPoints / 100); }

        List<User> ByWinPoints() { return _users.Values.OrderByDescending(u => u.WinPoints).ThenBy(u => u.Id, StringComparer.Ordinal).ToList(); }

        /// <summary>Win points, grade and world multiplay ranking, as the lobby and match screens show them.</summary>
        ScoreInfo Info(User u)
        {
            return new ScoreInfo(u.Id, u.Country, 0, Grade(u.WinPoints), u.WinPoints, (uint)(ByWinPoints().IndexOf(u) + 1));
        }

        static byte Status(User u)
        {
            return (byte)(u.Game == null ? PlayerStatus.PLAYERSTATUS_OFFLINE : u.Match != null ? PlayerStatus.PLAYERSTATUS_PLAY : PlayerStatus.PLAYERSTATUS_ONLINE);
        }

        ReplyAddRival AddRival(User me, string id)
        {
            var reply = new ReplyAddRival();
            User r;
            if (!_users.TryGetValue(id, out r)) reply._result = (byte)AddRivalResult.ADDRIVALRESULT_UNKNOWN_ID;
            else if (r == me) reply._result = (byte)AddRivalResult.ADDRIVALRESULT_CANNOT_ADD_SELF;
            else if (me.Rivals.Contains(r.Id)) reply._result = (byte)AddRivalResult.ADDRIVALRESULT_ALREADY_ADDED;
            else if (me.Rivals.Count >= MaxRivals) reply._result = (byte)AddRivalResult.ADDRIVALRESULT_EXCEED_MAX_RIVAL_NUM;
            else
            {
                me.Rivals.Add(r.Id);
                reply._result = (byte)AddRivalResult.ADDRIVALRESULT_SUCCESS;
                reply._rival_num = 1;
                reply._rival_winpoint.Add(Info(r));
                reply._rival_status.Add(Status(r));
            }
            return reply;
        }

        bool Busy(User u) { return u.Match != null || u.Queued || u.Outgoing != null || u.Incoming != null; }

        void RivalMatch(User me, string id)
        {
            User t;
            RivalMatchResult fail = RivalMatchResult.RIVALMATCHRESULT_SUCCESS;
            if (!_users.TryGetValue(id, out t) || t.Game == null) fail = RivalMatchResult.RIVALMATCHRESULT_DISCONNECTED;
            else if (t == me) fail = RivalMatchResult.RIVALMATCHRESULT_INTERNAL_ERROR;
            else if (Busy(t) || Busy(me)) fail = RivalMatchResult.RIVALMATCHRESULT_PLAYING;
            if (fail != RivalMatchResult.RIVALMATCHRESULT_SUCCESS)
            {
                Send(me, new ReplyRivalMatch { _result = (byte)fail });
                return;
            }
            var req = new RivalRequest { From = me, To = t, Until = DateTime.UtcNow.AddSeconds(O.RivalReplySeconds) };
            me.Outgoing = t.Incoming = req;
            Send(t, new RequestConfirmRivalMatch { _requester_winpoint = Info(me) });
        }

        void ConfirmRivalMatch(User me, byte result)
        {
            RivalRequest req = me.Incoming;
            if (req == null) return;
            Drop(req);
            if (result != (byte)RivalMatchResult.RIVALMATCHRESULT_SUCCESS)
                Send(req.From, new ReplyRivalMatch { _result = (byte)RivalMatchResult.RIVALMATCHRESULT_REFUSED });
            else if (req.From.Game == null || Busy(req.From))
                Send(me, new BroadcastMatchExit { _reason = (byte)MatchExitReason.MATCHEXITREASON_DISCONNECTED, _id = req.From.Id });
            else
            {
                Send(req.From, new ReplyRivalMatch { _result = (byte)RivalMatchResult.RIVALMATCHRESULT_SUCCESS });
                Pair(req.From, me);
            }
        }

        static void Drop(RivalRequest req)
        {
            if (req.From.Outgoing == req) req.From.Outgoing = null;
            if (req.To.Incoming == req) req.To.Incoming = null;
        }

        // ---------------------------------------------------------------- quick match and the match itself
        void QuickMatch(User me)
        {
            if (me.Match != null || me.Outgoing != null || me.Incoming != null) return;
            User partner = _users.Values.FirstOrDefault(u => u != me && u.Queued && u.Game != null);
            if (partner == null)
            {
                if (!me.Queued) me.QueuedUntil = DateTime.UtcNow.AddSeconds(O.QuickMatchWaitSeconds);
                return;
            }
            partner.QueuedUntil = me.QueuedUntil = DateTime.MinValue;
            Pair(partner, me);
        }

        void Pair(User a, User b)
        {
            var m = new Match { P = new[] { a, b } };
            a.Match = b.Match = m;
            var agreement = new BroadcastMatchAgreement();
            foreach (User u in m.P)
            {
                agreement._player_winpoint.Add(Info(u));
                agreement._player_costume.Add(u.Costume);
                agreement._player_grade_up_if_win.Add((byte)(Grade(u.WinPoints + O.WinPoints) > Grade(u.WinPoints) ? 1 : 0));
            }
            SendBoth(m, agreement);
        }

        void TryLoad(Match m)
        {
            if (m.LoadSent || m.Stage == null || !m.Ready[0] || !m.Ready[1]) return;
            m.LoadSent = true;
            SendBoth(m, new LoadGame { _stage_info = m.Stage });
        }

        void Kick(Match m, User me, User other, BroadcastKick kick)
        {
            int i = m.Of(me);
            Send(other, kick);
            m.Kicks[i] = kick._KickSequence + 1;
            ScoreDetail d = kick._score_detail;
            if (d._result == 0) m.Score[i] += d._basic + d._combo + d._technique + d._nobounce + d._cross + d._chance;
            Send(me, new ReplyKick
            {
                _myKickSequence = m.Kicks[i], _opponentKickSequence = m.Kicks[1 - i],
                _opponentLatency = other.Latency, _opponentNetworkType = other.NetworkType
            });
            if (m.Score[i] >= O.GoalScore || (m.Kicks[0] >= O.KickLimit && m.Kicks[1] >= O.KickLimit)) Finish(m, null);
        }

        static void Dissolve(Match m)
        {
            foreach (User u in m.P) if (u.Match == m) u.Match = null;
        }

        /// <summary>BroadcastGameResult to both; the one who left (if any) loses and is marked disconnected.</summary>
        void Finish(Match m, User leaver)
        {
            Dissolve(m);
            int winner = leaver != null ? 1 - m.Of(leaver) : m.Score[0] > m.Score[1] ? 0 : m.Score[1] > m.Score[0] ? 1 : -1;
            ScoreInfo[] before = { Info(m.P[0]), Info(m.P[1]) };
            for (int i = 0; i < 2; i++)
                m.P[i].WinPoints = Math.Max(0, m.P[i].WinPoints + (i == winner ? O.WinPoints : -O.LossPoints));
            var result = new BroadcastGameResult();
            for (int i = 0; i < 2; i++)
                result._result_data.Add(new GameResult((sbyte)(m.P[i] == leaver ? 1 : 0), m.Score[i], before[i], Info(m.P[i])));
            SendBoth(m, result);
        }

        /// <summary>Quick-match waits and rival requests that ran out of time.</summary>
        public void Tick()
        {
            lock (_sync)
            {
                DateTime now = DateTime.UtcNow;
                foreach (User u in _users.Values.Where(u => u.Queued && u.QueuedUntil < now).ToList())
                {
                    u.QueuedUntil = DateTime.MinValue;
                    bool anyone = _users.Values.Any(o => o != u && o.Game != null && o.Match == null);
                    Send(u, new ReplyQuickMatchFailed { _reason = (byte)(anyone ? QuickMatchFailedReason.QUICKMATCHFAILEDREASON_NOT_IN_RANGE : QuickMatchFailedReason.QUICKMATCHFAILEDREASON_NO_PLAYER) });
                }
                foreach (User u in _users.Values.Where(u => u.Outgoing != null && u.Outgoing.Until < now).ToList())
                {
                    Drop(u.Outgoing);
                    Send(u, new ReplyRivalMatch { _result = (byte)RivalMatchResult.RIVALMATCHRESULT_NO_REPLY });
                }
            }
        }

        // ---------------------------------------------------------------- score charts
        ReplyScoreChart Chart(User me, byte type, byte num)
        {
            Func<User, long> score = u => u.WinPoints;
            Func<User, bool> member = u => true;
            bool rivals = false, multi = false;
            switch ((ScoreChartType)type)
            {
                case ScoreChartType.SCORECHARTTYPE_SINGLEARCADE: score = u => u.ArcadeBest; break;
                case ScoreChartType.SCORECHARTTYPE_SINGLEARCADEPERCOUNTRY: score = u => u.ArcadeBest; member = u => u.Country == me.Country; break;
                case ScoreChartType.SCORECHARTTYPE_SINGLEARCADERIVALS: score = u => u.ArcadeBest; rivals = true; break;
                case ScoreChartType.SCORECHARTTYPE_SINGLETIMEATTACK: score = u => u.TimeAttackBest; break;
                case ScoreChartType.SCORECHARTTYPE_SINGLETIMEATTACKPERCOUNTRY: score = u => u.TimeAttackBest; member = u => u.Country == me.Country; break;
                case ScoreChartType.SCORECHARTTYPE_SINGLETIMEATTACKRIVALS: score = u => u.TimeAttackBest; rivals = true; break;
                case ScoreChartType.SCORECHARTTYPE_MULTIPLAYRIVALS: rivals = true; break;
                case ScoreChartType.SCORECHARTTYPE_MULTIPLAYMYGRADE: multi = true; member = u => Grade(u.WinPoints) == Grade(me.WinPoints); break;
                case ScoreChartType.SCORECHARTTYPE_MULTIPLAYPERCOUNTRY: multi = true; member = u => u.Country == me.Country; break;
                default: multi = true; break;
            }
            // rival charts hold me and my rivals; equal scores share a rank
            List<User> set = _users.Values
                .Where(u => rivals ? u == me || me.Rivals.Contains(u.Id) : member(u) && (multi || score(u) > 0))
                .OrderByDescending(score).ThenBy(u => u.Id, StringComparer.Ordinal).ToList();
            Func<User, ScoreInfo> entry = u => new ScoreInfo(u.Id, u.Country, 0, Grade(u.WinPoints), (int)score(u), (uint)(1 + set.Count(o => score(o) > score(u))));
            var reply = new ReplyScoreChart { _score_chart_type = type };
            for (int i = 0; i < set.Count && reply._top_scores.Count < num; i++)
                reply._top_scores.Add(entry(set[i]));
            reply._top_score_num = (byte)reply._top_scores.Count;
            int mine = set.IndexOf(me);
            reply._myself = entry(me);
            if (mine < 0) reply._myself._ranking = 0;
            if (mine > 0) reply._above_myself = entry(set[mine - 1]);
            return reply;
        }
    }
}
