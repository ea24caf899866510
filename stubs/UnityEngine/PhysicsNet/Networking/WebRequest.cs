// Stand-in for Unity's UnityWebRequest, its handlers, WWWForm and WWW: real HTTP through HttpClient, local files read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal void SetProgress(float p) { progress = p; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        static readonly HttpClient http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        UnityWebRequestAsyncOperation operation;
        Task<Outcome> task;
        CancellationTokenSource cancel;
        bool finished;
        volatile bool aborting;

        class Outcome { public long code; public byte[] body; public Dictionary<string, string> headers; public Result result; public string error; }

        static UnityWebRequest()
        {
            FrameLoop.OnFrameUpdate += Poll;
        }

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(Uri uri) : this(uri.ToString(), kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
        public string method { get; set; }
        public int timeout { get; set; }
        public int redirectLimit { get; set; } = 32;
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public CertificateHandler certificateHandler { get; set; }
        public bool isModifiable { get { return task == null; } }

        public bool isDone { get { Check(); return finished; } }
        public Result result { get { Check(); return finishedResult; } }
        Result finishedResult = Result.InProgress;
        public bool isNetworkError { get { Result r = result; return r == Result.ConnectionError || r == Result.DataProcessingError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public string error { get; private set; }
        public long responseCode { get; private set; } = -1;
        public float downloadProgress { get { return isDone ? 1f : task == null ? -1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : task == null ? -1f : 0f; } }
        public ulong downloadedBytes { get { return downloadHandler == null || downloadHandler.data == null ? 0UL : (ulong)downloadHandler.data.Length; } }
        public ulong uploadedBytes { get { return isDone && uploadHandler != null && uploadHandler.data != null ? (ulong)uploadHandler.data.Length : 0UL; } }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
        public string GetRequestHeader(string name) { string v; return requestHeaders.TryGetValue(name, out v) ? v : null; }
        public string GetResponseHeader(string name) { string v; return responseHeaders != null && responseHeaders.TryGetValue(name, out v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders() { return responseHeaders; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent multiple times");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            byte[] body = uploadHandler == null ? null : uploadHandler.data;
            string contentType = uploadHandler == null ? null : uploadHandler.contentType;
            task = Run(body, contentType, new Dictionary<string, string>(requestHeaders), cancel.Token);
            lock (pending) pending.Add(this);
            return operation;
        }

        public AsyncOperation Send() { return SendWebRequest(); }

        async Task<Outcome> Run(byte[] body, string contentType, Dictionary<string, string> headers, CancellationToken token)
        {
            Outcome o = new Outcome { headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) };
            try
            {
                if (string.IsNullOrEmpty(url)) throw new ArgumentException("URL is empty");
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !url.Contains("://"))
                {
                    string path = url.Contains("://") ? Uri.UnescapeDataString(new Uri(url).LocalPath) : url;
                    if (!File.Exists(path)) { o.result = Result.ConnectionError; o.error = "Cannot connect to destination host"; return o; }
                    o.body = method == kHttpVerbHEAD ? new byte[0] : await File.ReadAllBytesAsync(path, token);
                    o.code = 200;
                    o.result = Result.Success;
                    return o;
                }
                using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url))
                {
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        if (!string.IsNullOrEmpty(contentType)) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (HttpResponseMessage res = await http.SendAsync(req, token))
                    {
                        o.code = (long)res.StatusCode;
                        foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers.Concat(res.Content.Headers)) o.headers[h.Key] = string.Join(", ", h.Value);
                        o.body = await res.Content.ReadAsByteArrayAsync(token);
                        if (o.code >= 400)
                        {
                            o.result = Result.ProtocolError;
                            o.error = "HTTP/1.1 " + o.code + " " + res.ReasonPhrase;
                        }
                        else o.result = Result.Success;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                o.result = Result.ConnectionError;
                o.error = aborting ? "Request aborted" : "Request timeout";
            }
            catch (HttpRequestException e)
            {
                o.result = Result.ConnectionError;
                o.error = e.InnerException is System.Net.Sockets.SocketException se && se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound
                    ? "Cannot resolve destination host" : "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                o.result = Result.ConnectionError;
                o.error = e is UriFormatException || e is ArgumentException ? "Malformed URL" : "Cannot connect to destination host";
            }
            return o;
        }

        void Check()
        {
            if (finished || task == null || !task.IsCompleted) return;
            finished = true;
            lock (pending) pending.Remove(this);
            Outcome o = task.Result;
            responseCode = o.code;
            responseHeaders = o.headers;
            error = o.error;
            finishedResult = o.result;
            if (downloadHandler != null && o.body != null && o.result != Result.ConnectionError)
            {
                try { downloadHandler.Receive(o.body, this); }
                catch (Exception e) { finishedResult = Result.DataProcessingError; error = e.Message; }
            }
            operation.SetProgress(1f);
            operation.Complete();
        }

        static void Poll()
        {
            UnityWebRequest[] all;
            lock (pending) all = pending.ToArray();
            foreach (UnityWebRequest r in all) r.Check();
        }

        public void Abort()
        {
            if (cancel != null && !finished) { aborting = true; cancel.Cancel(); }
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
            if (disposeCertificateHandlerOnDispose && certificateHandler != null) certificateHandler.Dispose();
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData)); }

        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] data = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WWWTranscoder.URLEncode(postData));
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(data) { contentType = "application/x-www-form-urlencoded" });
        }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = contentType });
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (KeyValuePair<string, string> h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            r.uploadHandler.contentType = formData.headers["Content-Type"];
            return r;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm f = new WWWForm();
            foreach (KeyValuePair<string, string> kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }

        public static string EscapeURL(string s) { return WWWTranscoder.URLEncode(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }

    public class DownloadHandler : IDisposable
    {
        byte[] received;
        public bool isDone { get; private set; }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }
        protected virtual byte[] GetData() { return received; }
        protected virtual string GetText()
        {
            byte[] d = GetData();
            return d == null ? null : new UTF8Encoding(false).GetString(d).TrimStart('\uFEFF');
        }
        protected virtual bool ReceiveData(byte[] data, int dataLength) { return true; }
        protected virtual void CompleteContent() { }
        internal virtual void Receive(byte[] body, UnityWebRequest request)
        {
            received = body;
            ReceiveData(body, body.Length);
            isDone = true;
            CompleteContent();
        }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) { return www.downloadHandler == null ? null : www.downloadHandler.text; }
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        public bool removeFileOnAbort { get; set; }
        internal override void Receive(byte[] body, UnityWebRequest request)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(path, body);
            base.Receive(body, request);
        }
        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported"); }
        protected override string GetText() { throw new NotSupportedException("String access is not supported"); }
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public float progress { get { return 0f; } }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; contentType = "application/octet-stream"; }
    }

    public class CertificateHandler : IDisposable
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) { return false; }
        public virtual void Dispose() { }
    }

    internal static class WWWTranscoder
    {
        internal static string URLEncode(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----" + Guid.NewGuid().ToString("N").Substring(0, 20);
        bool binary;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { fields.Add((fieldName, e.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\"")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            binary = true;
            bool text = contents.Length > 8 && contents[0] == 0x3c && contents[1] == 0x3f && contents[2] == 0x78 && contents[3] == 0x6d && contents[4] == 0x6c;
            fields.Add((fieldName, contents, fileName ?? (fieldName + ".dat"), mimeType ?? (text ? "text/xml" : "application/octet-stream")));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    ["Content-Type"] = binary ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded"
                };
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                if (!binary)
                {
                    string body = string.Join("&", fields.Select(f => WWWTranscoder.URLEncode(f.name) + "=" + WWWTranscoder.URLEncode(Encoding.UTF8.GetString(f.data))));
                    return Encoding.UTF8.GetBytes(body);
                }
                void Put(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields)
                {
                    Put("--" + boundary + "\r\nContent-Type: " + f.mime + "\r\nContent-disposition: form-data; name=\"" + f.name + "\"");
                    if (f.fileName != null) Put("; filename=\"" + f.fileName + "\"");
                    Put("\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    Put("\r\n");
                }
                Put("--" + boundary + "--");
                return ms.ToArray();
            }
        }
    }

    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(UnityWebRequest.Get(url)) { }
        public WWW(string url, WWWForm form) : this(UnityWebRequest.Post(url, form)) { }
        public WWW(string url, byte[] postData) : this(new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" })) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData)
        {
            foreach (KeyValuePair<string, string> h in headers) request.SetRequestHeader(h.Key, h.Value);
        }

        WWW(UnityWebRequest request)
        {
            this.request = request;
            request.SendWebRequest();
        }

        public string url { get { return request.url; } }
        public bool isDone { get { return request.isDone; } }
        public override bool keepWaiting { get { return !request.isDone; } }
        public float progress { get { return request.isDone ? 1f : 0f; } }
        public float uploadProgress { get { return request.uploadProgress; } }
        public int bytesDownloaded { get { return (int)request.downloadedBytes; } }
        public string error
        {
            get
            {
                if (!request.isDone) return null;
                if (request.isNetworkError) return request.error;
                return request.responseCode >= 400 ? request.responseCode + " " + request.error : null;
            }
        }
        public byte[] bytes { get { return request.isDone && request.downloadHandler != null ? request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
        public string text { get { return request.isDone && request.downloadHandler != null ? request.downloadHandler.text ?? "" : ""; } }
        public Dictionary<string, string> responseHeaders { get { return request.GetResponseHeaders() ?? new Dictionary<string, string>(); } }
        public static string EscapeURL(string s) { return UnityWebRequest.EscapeURL(s); }
        public static string UnEscapeURL(string s) { return UnityWebRequest.UnEscapeURL(s); }
        public void Dispose() { request.Dispose(); }
    }
}
