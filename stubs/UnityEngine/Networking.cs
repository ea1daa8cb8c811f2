// Stand-in for Unity's engine (UnityEngine.Networking.UnityWebRequest): real HTTP through System.Net.Http; $WEB_REQUEST_HOST redirects it.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly HttpRequestMessage _message;

        private UnityWebRequest(HttpRequestMessage message)
        {
            _message = message;
        }

        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        /// <summary>Null on success; the failure, or "HTTP/1.1 code reason" for an error status.</summary>
        public string error { get; private set; }
        /// <summary>True when no HTTP answer came (no host, refused, ...).</summary>
        public bool isNetworkError { get; private set; }

        /// <summary>A POST of the fields, form-urlencoded.</summary>
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) =>
            new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, Redirect(uri))
            {
                Content = new FormUrlEncodedContent(formFields)
            });

        /// <summary>$WEB_REQUEST_HOST (scheme://host:port), when set, replaces the scheme, host and port of the URL.</summary>
        private static Uri Redirect(string uri)
        {
            string host = Environment.GetEnvironmentVariable("WEB_REQUEST_HOST");
            if (string.IsNullOrEmpty(host))
                return new Uri(uri);
            var to = new Uri(host);
            return new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
        }

        /// <summary>Sends the request; a coroutine yielding the result resumes once the answer or the failure has arrived.</summary>
        public AsyncOperation Send()
        {
            var op = new AsyncOperation();
            _ = Receive(op);
            return op;
        }

        private async Task Receive(AsyncOperation op)
        {
            try
            {
                using HttpResponseMessage response = await Client.SendAsync(_message);
                responseCode = (long)response.StatusCode;
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (responseCode >= 400)
                    error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            op.isDone = true;
        }

        public void Dispose() => _message.Dispose();
    }
}
