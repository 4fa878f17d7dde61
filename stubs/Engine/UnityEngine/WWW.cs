// Stand-in for UnityEngine.WWW and WWWForm (Unity engine, not available here): requests are handed on
// to System.Net.Http.HttpClient and run in the background; isDone tells when they end. There is no
// network beyond this machine: a request to any host other than localhost/127.x/::1 fails at once.
// file:// URLs read the file; texture decodes a PNG.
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
        /// <summary>
        /// Unity reports fractional progress as data arrives. Here progress and uploadProgress jump
        /// from 0 to 1 when the request ends. A file read or a request that failed in the
        /// constructor is at 1 from the start.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }

        // like Unity, reading the results before the request ends waits for it
        void Wait() { if (_task != null) try { _task.Wait(); } catch (AggregateException) { } }
        public string error { get { Wait(); return _error; } }
        public byte[] bytes { get { Wait(); return _bytes; } }
        public int size { get { return bytes.Length; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get { Wait(); lock (_headers) return new Dictionary<string, string>(_headers); } }
        /// <summary>
        /// This is always null here, while Unity builds an AssetBundle from downloaded bundle data.
        /// </summary>
        public AssetBundle assetBundle { get { return null; } }

        // the downloaded image: an 8-bit RGB(A) PNG is decoded; other data gives a blank 8x8 texture
        public Texture2D texture
        {
            get
            {
                // Unity also decodes JPG and the other PNG kinds (palette, greyscale, 16-bit,
                // interlaced). Here all of those come back as the blank texture.
                Texture2D t = DecodePng(bytes);
                if (t == null) { t = new Texture2D(8, 8); t.Apply(); }
                return t;
            }
        }

        static Texture2D DecodePng(byte[] png)
        {
            if (png == null || png.Length < 33 || png[0] != 137 || png[1] != 80) return null;
            int w = 0, h = 0, type = 0;
            MemoryStream idat = new MemoryStream();
            for (int p = 8; p + 8 <= png.Length; )
            {
                int len = (png[p] << 24) | (png[p + 1] << 16) | (png[p + 2] << 8) | png[p + 3];
                string name = Encoding.ASCII.GetString(png, p + 4, 4);
                if (name == "IHDR")
                {
                    w = (png[p + 8] << 24) | (png[p + 9] << 16) | (png[p + 10] << 8) | png[p + 11];
                    h = (png[p + 12] << 24) | (png[p + 13] << 16) | (png[p + 14] << 8) | png[p + 15];
                    if (png[p + 16] != 8 || png[p + 20] != 0) return null;
                    type = png[p + 17];
                }
                else if (name == "IDAT") idat.Write(png, p + 8, len);
                p += 12 + len;
            }
            int bpp = type == 6 ? 4 : type == 2 ? 3 : 0;
            if (bpp == 0 || w <= 0 || h <= 0) return null;
            byte[] raw = new byte[h * (w * bpp + 1)];
            idat.Position = 0;
            using (System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(idat, System.IO.Compression.CompressionMode.Decompress))
                for (int read = 0, n; read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0; read += n) { }
            int stride = w * bpp;
            byte[] prev = new byte[stride], row = new byte[stride];
            Color[] pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                int f = raw[y * (stride + 1)];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? row[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                    int x = raw[y * (stride + 1) + 1 + i];
                    int pr = a + b - c, pa = Math.Abs(pr - a), pb = Math.Abs(pr - b), pc = Math.Abs(pr - c);
                    x += f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                    row[i] = (byte)x;
                }
                for (int i = 0; i < w; i++)   // PNG rows run top to bottom, texture rows bottom to top
                    pixels[(h - 1 - y) * w + i] = new Color(row[i * bpp] / 255f, row[i * bpp + 1] / 255f, row[i * bpp + 2] / 255f, bpp == 4 ? row[i * bpp + 3] / 255f : 1f);
                byte[] t = prev; prev = row; row = t;
            }
            Texture2D tex = new Texture2D(w, h);
            tex.SetPixels(pixels);
            tex.Apply();
            return tex;
        }

        public void Dispose() { if (!isDone) _cancel.Cancel(); }

        /// <summary>
        /// Uri.EscapeDataString writes a space as %20, and UnEscapeURL leaves '+' as it is. Unity's
        /// EscapeURL writes a space as '+', and its UnEscapeURL turns '+' back into a space.
        /// </summary>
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
