// Stand-in for Unity's UnityWebRequest, its handlers and WWW: real HTTP through HttpClient, local files read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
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
        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public CertificateHandler certificateHandler { get; set; }

        public bool isDone { get { Check(); return finished; } }
        public Result result { get { Check(); return finishedResult; } }
        Result finishedResult = Result.InProgress;
        public bool isNetworkError { get { Result r = result; return r == Result.ConnectionError || r == Result.DataProcessingError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public string error { get; private set; }
        public long responseCode { get; private set; } = -1;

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
    }

    public class DownloadHandler : IDisposable
    {
        byte[] received;
        public bool isDone { get; private set; }
        public byte[] data { get { return GetData(); } }
        protected virtual byte[] GetData() { return received; }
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
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public class CertificateHandler : IDisposable
    {
        public virtual void Dispose() { }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url) : this(UnityWebRequest.Get(url)) { }

        WWW(UnityWebRequest request)
        {
            this.request = request;
            request.SendWebRequest();
        }
        public override bool keepWaiting { get { return !request.isDone; } }
        public byte[] bytes { get { return request.isDone && request.downloadHandler != null ? request.downloadHandler.data ?? new byte[0] : new byte[0]; } }
        public void Dispose() { request.Dispose(); }
    }
}
