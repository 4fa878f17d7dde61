// Stand-in for UnityEngine.WWW and WWWForm (Unity engine, not available here): requests are handed on
// to System.Net.Http.HttpClient and run in the background; isDone tells when they end. There is no
// network beyond this machine: a request to any host other than localhost/127.x/::1 fails at once.
// file:// URLs read the file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly string _url;
        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        Task _task;
        byte[] _bytes = new byte[0];
        string _error;
        readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        // a POST when postData is given, else a GET
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            _url = url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { _error = "Malformed URL: " + url; return; }
            if (uri.IsFile)
            {
                try { _bytes = File.ReadAllBytes(uri.LocalPath); }
                catch (Exception e) { _error = "Couldn't open file " + uri.LocalPath + ": " + e.Message; }
                return;
            }
            if (!IsLocal(uri.Host)) { _error = "Could not resolve host: " + uri.Host + " (no network)"; return; }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (DictionaryEntry h in headers)
                {
                    string name = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
                    if (request.Content != null && name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove(name);
                        request.Content.Headers.TryAddWithoutValidation(name, value);
                    }
                    else request.Headers.TryAddWithoutValidation(name, value);
                }
            _task = Send(request);
        }

        static bool IsLocal(string host)
        {
            IPAddress ip;
            host = host.Trim('[', ']');
            return host.Equals("localhost", StringComparison.OrdinalIgnoreCase) || (IPAddress.TryParse(host, out ip) && IPAddress.IsLoopback(ip));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await _http.SendAsync(request, _cancel.Token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    lock (_headers)
                    {
                        _headers["STATUS"] = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        foreach (var h in response.Headers) _headers[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in response.Content.Headers) _headers[h.Key] = string.Join(", ", h.Value);
                    }
                    _bytes = body;
                    if ((int)response.StatusCode >= 400) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { _error = e is OperationCanceledException ? "Request aborted" : e.Message; }
        }

        public string url { get { return _url; } }
        public bool isDone { get { return _task == null || _task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }

        // like Unity, reading the results before the request ends waits for it
        void Wait() { if (_task != null) try { _task.Wait(); } catch (AggregateException) { } }
        public string error { get { Wait(); return _error; } }
        public byte[] bytes { get { Wait(); return _bytes; } }
        public int size { get { return bytes.Length; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get { Wait(); lock (_headers) return new Dictionary<string, string>(_headers); } }
        public AssetBundle assetBundle { get { return null; } }

        public void Dispose() { if (!isDone) _cancel.Cancel(); }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
    }

    // form fields sent url-encoded, or as multipart/form-data once binary data is added
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, byte[]>> _files = new List<KeyValuePair<string, byte[]>>();
        readonly List<string> _fileNames = new List<string>(), _mimeTypes = new List<string>();
        readonly string _boundary = "standin" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            _files.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
            _fileNames.Add(fileName);
            _mimeTypes.Add(mimeType);
        }

        public Hashtable headers
        {
            get
            {
                Hashtable h = new Hashtable();
                h["Content-Type"] = _files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + _boundary;
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (_files.Count == 0)
                {
                    List<string> parts = new List<string>();
                    foreach (var f in _fields) parts.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                MemoryStream ms = new MemoryStream();
                Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                foreach (var f in _fields)
                    write("--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                for (int i = 0; i < _files.Count; i++)
                {
                    write("--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + _files[i].Key + "\"; filename=\"" + _fileNames[i]
                        + "\"\r\nContent-Type: " + _mimeTypes[i] + "\r\n\r\n");
                    ms.Write(_files[i].Value, 0, _files[i].Value.Length);
                    write("\r\n");
                }
                write("--" + _boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
