// Stand-in for Unity's UnityWebRequest: real HTTP GETs (HttpClient, background task) and file:// reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// GET only. file:// URLs (and plain absolute paths) are read at once, inside SendWebRequest.
    /// http(s) URLs are fetched on a background task and isDone turns true when the whole body
    /// is in and handled; the game polls it on the main thread. Host names can be mapped to this
    /// machine with UNITY_WEB_HOSTS (see WebHosts). SendWebRequest never throws: every failure
    /// ends as a result: status >= 400 is ProtocolError ("HTTP/1.1 404 Not Found"), an unreachable
    /// host, a refused connection or a missing file is ConnectionError, content the download
    /// handler cannot read (image, audio, bundle) is DataProcessingError.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4,
        }

        private static readonly HttpClient s_Direct = MakeClient(false);
        private static readonly HttpClient s_Proxied = MakeClient(true);
        private static readonly object s_Lock = new object();
        private static readonly HashSet<UnityWebRequest> s_InFlight = new HashSet<UnityWebRequest>();

        private readonly string m_Url;
        private DownloadHandler m_DownloadHandler;
        private UnityWebRequestAsyncOperation m_Operation;
        private CancellationTokenSource m_Cancel;
        private volatile bool m_IsDone;
        private Result m_Result = Result.InProgress;
        private string m_Error;
        private long m_ResponseCode = -1;
        private int m_Finished;

        static UnityWebRequest()
        {
            EngineLoop.Resetting += AbortAll;
        }

        internal UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            m_Url = url;
            m_DownloadHandler = downloadHandler;
        }

        /// <summary>A GET whose body is kept in a plain DownloadHandler (data, text).</summary>
        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandler());
        }

        public string url
        {
            get { return m_Url; }
        }

        public DownloadHandler downloadHandler
        {
            get { return m_DownloadHandler; }
            set { m_DownloadHandler = value; }
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public Result result
        {
            get { return m_IsDone ? m_Result : Result.InProgress; }
        }

        /// <summary>Null unless the request failed.</summary>
        public string error
        {
            get { return m_IsDone ? m_Error : null; }
        }

        /// <summary>The HTTP status (200 for a file read; -1 before any response, 0 when none came).</summary>
        public long responseCode
        {
            get { return m_IsDone ? m_ResponseCode : -1; }
        }

        /// <summary>Requests sent and not finished yet (host read-back).</summary>
        internal static int pendingCount
        {
            get
            {
                lock (s_Lock)
                    return s_InFlight.Count;
            }
        }

        /// <summary>Host helper: blocks until no request is in flight or the time is up; true when none is.</summary>
        internal static bool WaitForPending(int millisecondsTimeout)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(millisecondsTimeout);
            while (pendingCount > 0)
            {
                if (DateTime.UtcNow >= end)
                    return false;
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Starts the request (once; later calls return the same operation).</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null)
                return m_Operation;
            m_Operation = new UnityWebRequestAsyncOperation();
            DownloadHandler handler = m_DownloadHandler;
            lock (s_Lock)
                s_InFlight.Add(this);
            try
            {
                Start(handler);
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e.Message, 0);
            }
            return m_Operation;
        }

        /// <summary>Aborts a request still in flight.</summary>
        public void Dispose()
        {
            CancellationTokenSource cancel = m_Cancel;
            if (cancel != null && !m_IsDone)
            {
                try
                {
                    cancel.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private void Start(DownloadHandler handler)
        {
            if (string.IsNullOrWhiteSpace(m_Url))
            {
                Finish(Result.ConnectionError, "Malformed URL", 0);
                return;
            }
            string path = LocalPath(m_Url);
            if (path != null)
            {
                ReadFile(path, handler);
                return;
            }
            if (!Uri.TryCreate(m_Url, UriKind.Absolute, out Uri uri))
            {
                Finish(Result.ConnectionError, "Malformed URL", 0);
                return;
            }
            Uri target = WebHosts.Map(uri, out bool remapped);
            if (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps)
            {
                Finish(Result.ConnectionError, "Unsupported protocol", 0);
                return;
            }
            HttpClient client = remapped || target.IsLoopback ? s_Direct : s_Proxied;
            m_Cancel = new CancellationTokenSource();
            CancellationToken token = m_Cancel.Token;
            Task.Run(() => FetchAsync(client, target, handler, token));
        }

        /// <summary>The file path of a file:// URL or an absolute path, else null.</summary>
        private static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string rest = url.Substring("file://".Length);
                if (rest.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase))
                    rest = rest.Substring("localhost".Length);
                if (!File.Exists(rest) && rest.IndexOf('%') >= 0)
                {
                    string unescaped = Uri.UnescapeDataString(rest);
                    if (File.Exists(unescaped))
                        return unescaped;
                }
                return rest;
            }
            if (url.IndexOf("://", StringComparison.Ordinal) < 0 && Path.IsPathRooted(url))
                return url;
            return null;
        }

        private void ReadFile(string path, DownloadHandler handler)
        {
            byte[] body;
            try
            {
                body = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                Finish(Result.ConnectionError, "Cannot connect to destination host", 0);
                return;
            }
            Handle(handler, body, 200, null);
        }

        private async Task FetchAsync(HttpClient client, Uri target, DownloadHandler handler, CancellationToken token)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(target, HttpCompletionOption.ResponseContentRead, token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    int code = (int)response.StatusCode;
                    string status = $"HTTP/{response.Version.Major}.{response.Version.Minor} {code} {ReasonPhrase(response)}";
                    Handle(handler, body, code, status);
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                Finish(Result.ConnectionError, "Request aborted", 0);
            }
            catch (OperationCanceledException)
            {
                Finish(Result.ConnectionError, "Request timeout", 0);
            }
            catch (HttpRequestException e)
            {
                Finish(Result.ConnectionError, ConnectionMessage(e), 0);
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e.Message, 0);
            }
        }

        /// <summary>Gives the body to the download handler and ends the request with the right result.</summary>
        private void Handle(DownloadHandler handler, byte[] body, long code, string status)
        {
            if (code >= 400)
            {
                handler?.Keep(body);
                Finish(Result.ProtocolError, status, code);
                return;
            }
            string problem = null;
            if (handler != null)
            {
                try
                {
                    problem = handler.Receive(body, m_Url);
                }
                catch (Exception e)
                {
                    problem = e.Message;
                }
            }
            if (problem != null)
            {
                handler.error = problem;
                Finish(Result.DataProcessingError, "Data Processing Error, see Download Handler error", code);
                return;
            }
            Finish(Result.Success, null, code);
        }

        private void Finish(Result result, string error, long code)
        {
            if (Interlocked.Exchange(ref m_Finished, 1) != 0)
                return;
            m_Result = result;
            m_Error = error;
            m_ResponseCode = code;
            m_IsDone = true;
            m_Operation.Complete();
            lock (s_Lock)
                s_InFlight.Remove(this);
            CancellationTokenSource cancel = m_Cancel;
            m_Cancel = null;
            cancel?.Dispose();
        }

        private static void AbortAll()
        {
            UnityWebRequest[] inFlight;
            lock (s_Lock)
            {
                inFlight = new UnityWebRequest[s_InFlight.Count];
                s_InFlight.CopyTo(inFlight);
            }
            foreach (UnityWebRequest request in inFlight)
                request.Dispose();
        }

        private static string ConnectionMessage(HttpRequestException e)
        {
            for (Exception inner = e; inner != null; inner = inner.InnerException)
            {
                if (inner is SocketException socket)
                {
                    switch (socket.SocketErrorCode)
                    {
                        case SocketError.HostNotFound:
                        case SocketError.TryAgain:
                        case SocketError.NoData:
                            return "Cannot resolve destination host";
                        case SocketError.TimedOut:
                            return "Request timeout";
                    }
                }
            }
            return "Cannot connect to destination host";
        }

        private static string ReasonPhrase(HttpResponseMessage response)
        {
            if (!string.IsNullOrEmpty(response.ReasonPhrase))
                return response.ReasonPhrase;
            string name = ((HttpStatusCode)(int)response.StatusCode).ToString();
            StringBuilder spaced = new StringBuilder();
            foreach (char c in name)
            {
                if (char.IsUpper(c) && spaced.Length > 0)
                    spaced.Append(' ');
                spaced.Append(c);
            }
            return spaced.ToString();
        }

        private static HttpClient MakeClient(bool useProxy)
        {
            SocketsHttpHandler handler = new SocketsHttpHandler
            {
                UseProxy = useProxy,
                AllowAutoRedirect = true,
                AutomaticDecompression = DecompressionMethods.All,
                ConnectTimeout = TimeSpan.FromSeconds(10),
            };
            return new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
        }
    }

    /// <summary>Done when its request is done.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        /// <summary>A GET whose body must be a PNG or JPEG image.</summary>
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandlerTexture());
        }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>A GET whose body must be WAV, Ogg Vorbis or MP3 (the content decides).</summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, new DownloadHandlerAudioClip(audioType));
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        /// <summary>A GET whose body must be a bundle file in the stand-in's format (see AssetBundle).</summary>
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandlerAssetBundle());
        }
    }
}
