// Stand-in for Unity's UnityWebRequest: real HTTP through .NET's HttpClient. The exchange runs in the background
// and its outcome is taken in at the start of the first frame after it arrived, as the Unity player does.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseProxy = false });

        /// <summary>Requests sent whose outcome the frame loop has not taken in yet.</summary>
        private static readonly List<UnityWebRequest> InFlight = new List<UnityWebRequest>();

        private readonly string _url;
        private readonly string _method;
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private UnityWebRequestAsyncOperation _operation;
        private CancellationTokenSource _cancel;
        private Task<Response> _exchange;

        static UnityWebRequest()
        {
            EngineLoop.FrameStarted += TakeInArrived;
            EngineLoop.Reset += AbortAll;
        }

        internal UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            _url = url;
            _method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; }

        public Result result { get; private set; } = Result.InProgress;

        /// <summary>What went wrong, or null.</summary>
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", new DownloadHandler(), null);
        }

        /// <summary>A POST of the data as an URL-encoded form body.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            UploadHandlerRaw upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData ?? "")));
            upload.ContentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, "POST", new DownloadHandler(), upload);
        }

        public void SetRequestHeader(string name, string value)
        {
            // The message is built inside SendWebRequest, so a header set after that call is
            // stored here but never sent. Unity's UnityWebRequest instead throws
            // InvalidOperationException when headers are changed after the request has been sent.
            _headers[name] = value;
        }

        /// <summary>Starts the exchange. The returned operation is done in the first frame after the answer arrived.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; create a new one.");
            }

            _operation = new UnityWebRequestAsyncOperation();
            _cancel = new CancellationTokenSource();
            _exchange = Exchange(BuildMessage(), _cancel.Token);
            InFlight.Add(this);
            return _operation;
        }

        /// <summary>Aborts the exchange if it is still running.</summary>
        public void Dispose()
        {
            if (InFlight.Remove(this))
            {
                _cancel.Cancel();
            }
        }

        /// <summary>Blocks until every request sent has its answer (or failed), up to the timeout.</summary>
        internal static bool WaitForAll(TimeSpan timeout)
        {
            List<Task> running = new List<Task>();
            foreach (UnityWebRequest request in InFlight)
            {
                running.Add(request._exchange);
            }

            try
            {
                return Task.WaitAll(running.ToArray(), timeout);
            }
            catch (AggregateException)
            {
                return true;
            }
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(_method), _url);
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.Data ?? Array.Empty<byte>());
                if (!_headers.ContainsKey("Content-Type") && uploadHandler.ContentType != null)
                {
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.ContentType);
                }
            }

            foreach (KeyValuePair<string, string> header in _headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            return message;
        }

        private static async Task<Response> Exchange(HttpRequestMessage message, CancellationToken cancel)
        {
            using (message)
            using (HttpResponseMessage response = await Client.SendAsync(message, cancel).ConfigureAwait(false))
            {
                byte[] body = await response.Content.ReadAsByteArrayAsync(cancel).ConfigureAwait(false);
                return new Response((long)response.StatusCode, response.ReasonPhrase, body);
            }
        }

        private static void TakeInArrived()
        {
            foreach (UnityWebRequest request in InFlight.ToArray())
            {
                if (request._exchange.IsCompleted)
                {
                    InFlight.Remove(request);
                    request.TakeIn();
                }
            }
        }

        private void TakeIn()
        {
            if (_exchange.IsCompletedSuccessfully)
            {
                Response response = _exchange.Result;
                string handlerError = downloadHandler?.Receive(response.Body);
                if (response.Code >= 400)
                {
                    result = Result.ProtocolError;
                    error = $"HTTP/1.1 {response.Code} {response.Reason}";
                }
                else if (handlerError != null)
                {
                    result = Result.DataProcessingError;
                    error = handlerError;
                }
                else
                {
                    result = Result.Success;
                }
            }
            else
            {
                // Any exchange that ends without a response gets this one text here, whether the
                // host could not be resolved, the connection was refused or the TLS handshake
                // failed. Unity reports some of these with their own texts, such as "Cannot
                // resolve destination host".
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
            }

            _operation.SetDone();
        }

        private static void AbortAll()
        {
            foreach (UnityWebRequest request in InFlight)
            {
                request._cancel.Cancel();
            }

            InFlight.Clear();
        }

        private sealed class Response
        {
            public Response(long code, string reason, byte[] body)
            {
                Code = code;
                Reason = reason;
                Body = body;
            }

            public long Code { get; }

            public string Reason { get; }

            public byte[] Body { get; }
        }
    }
}
