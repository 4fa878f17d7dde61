// Plain stand-in for the game's servers (not available here): the HTTP side on 127.0.0.1.
//   GET  /notice...                    notice list (NetEventHandler.NoticeListRoot as XmlSerializer reads it)
//   GET  /serverlist?type=Freekick     server list naming the login server (NetEventHandler.ServerListRoot)
//   GET  /serverlist?type=FreekickRanking  the ranking server list (same login server)
//   POST /colog...                     analytics collector: the body is CologEventHandler's Base64 AES text;
//                                      it is decrypted as the client encrypts it, each event kept, "1" answered
//   GET  /event/{status|history|attend|receipt}?..&uuid=..  the daily event service EventService calls
//                                      (key=value lines; attendance once per UTC day and device)
// The settings point at these: notice_url http://127.0.0.1:18180/notice?locale=#localeValue#&version=#versionValue#,
// web_url http://127.0.0.1:18180/serverlist?type=#type#, the colog address http://127.0.0.1:18180/colog/,
// event_service/server_host http://127.0.0.1:18180/event/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace FreekickServer
{
    public sealed class WebSide
    {
        readonly StubServer _server;
        HttpListener _http;
        /// <summary>Every analytics event received, as its JSON text, oldest first.</summary>
        public readonly List<string> CologEvents = new List<string>();
        /// <summary>Device (uuid) to the UTC day and item of its last attendance.</summary>
        readonly Dictionary<string, Tuple<DateTime, string>> _attended = new Dictionary<string, Tuple<DateTime, string>>();
        readonly DateTime _eventStart = DateTime.UtcNow.Date.AddDays(-1), _eventEnd = DateTime.UtcNow.Date.AddDays(30);

        public WebSide(StubServer server) { _server = server; }

        ServerOptions O { get { return _server.Options; } }

        public void Start()
        {
            if (O.HttpPort == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                O.HttpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            _http = new HttpListener();
            _http.Prefixes.Add("http://127.0.0.1:" + O.HttpPort + "/");
            _http.Start();
            HttpListener http = _http;
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext ctx;
                    try { ctx = http.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (_http != null) _http.Close();
            _http = null;
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.ToLowerInvariant();
            string body;
            using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            _server.Log("http <- " + ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery);
            string answer, type = "text/xml; charset=utf-8";
            int status = 200;
            if (path.StartsWith("/notice")) answer = NoticeList();
            else if (path.StartsWith("/serverlist")) answer = ServerList(ctx.Request.QueryString["type"] ?? "Freekick");
            else if (path.StartsWith("/event/"))
            {
                answer = Event(path.Substring(7), ctx.Request.QueryString["uuid"] ?? "", ctx.Request.QueryString["item"] ?? "");
                type = "text/plain; charset=utf-8";
            }
            else if (path.StartsWith("/colog"))
            {
                answer = Colog(body) ? "1" : "0";
                type = "text/plain";
            }
            else
            {
                status = 404;
                answer = "not found";
                type = "text/plain";
            }
            byte[] bytes = new UTF8Encoding(false).GetBytes(answer);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        string NoticeList()
        {
            return "<NoticeListRoot _localeType=\"0\"><_noticeList><Notice><_type>0</_type><_locale>0</_locale><_text>" +
                SecurityElement.Escape(O.NoticeText) + "</_text></Notice></_noticeList></NoticeListRoot>";
        }

        string ServerList(string type)
        {
            string name = type == "FreekickRanking" ? "Ranking" : O.ServerName;
            return "<ServerListRoot _type=\"" + SecurityElement.Escape(type) + "\"><_serverList><Server><_name>" + SecurityElement.Escape(name) +
                "</_name><_ip>127.0.0.1</_ip><_port>" + O.LoginPort + "</_port><_id>1</_id><_isAlive>true</_isAlive><_loginPercent>" +
                Math.Min(100, _server.Lobby.Online) + "</_loginPercent></Server></_serverList></ServerListRoot>";
        }

        /// <summary>EventService's requests; EventServiceConsts gives the result codes (OK 0, EMPTY_EVENT 1, NOT_YET 1: attended today, INVALID_EVENT 6).</summary>
        string Event(string request, string uuid, string item)
        {
            bool open = O.EventMessage != null;
            lock (_attended)
            {
                Tuple<DateTime, string> last;
                bool today = _attended.TryGetValue(uuid, out last) && last.Item1 == DateTime.UtcNow.Date;
                switch (request)
                {
                    case "status": return open ? "result=0\nmsg=" + O.EventMessage + "\n" : "result=1\nmsg=\n";
                    case "history":
                        return open ? "result=0\ntitle=" + O.EventTitle + "\nstart=" + _eventStart.Ticks + "\nend=" + _eventEnd.Ticks + "\n" : "result=6\n";
                    case "attend":
                        if (!open || uuid.Length == 0) return "result=6\nitem=\n";
                        if (today) return "result=1\nitem=\n";
                        _attended[uuid] = Tuple.Create(DateTime.UtcNow.Date, O.EventItem);
                        return "result=0\nitem=" + O.EventItem + "\n";
                    case "receipt": return today && item.Length > 0 && item == last.Item2 ? "result=0\n" : "result=6\n";
                }
            }
            return "result=-1\n";
        }

        /// <summary>CologEventHandler sends UTF-8 Base64 of AES (zero key and IV, the client's own) over its JSON batch.</summary>
        bool Colog(string body)
        {
            string json;
            try { json = new AESCipher("00000000000000000000000000000000", "00000000000000000000000000000000").Decrypt(body.Trim()); }
            catch (Exception) { return false; }
            var events = new List<string>();
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    foreach (JsonElement e in doc.RootElement.GetProperty("EVENTS").EnumerateArray()) events.Add(e.GetRawText());
            }
            catch (Exception) { events.Add(json); }
            lock (CologEvents)
            {
                CologEvents.AddRange(events);
                if (O.CologFile != null) File.AppendAllLines(O.CologFile, events);
            }
            return true;
        }
    }
}
