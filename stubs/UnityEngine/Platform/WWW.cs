// Stand-in for UnityEngine.WWW: real HTTP, but only to the server in GAME_SERVER_BASE; file:// URLs read the local file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// An http(s) request never goes to the address the code names: its path and query are appended
    /// to the setting GAME_SERVER_BASE (e.g. http://127.0.0.1:8080), and with the setting unset the
    /// request ends with an error text without being sent. Redirects are not followed.
    /// The request starts at once in the background; the first look at its outcome (isDone, text,
    /// bytes, error, or a coroutine resuming after yielding it) waits for it to finish, so a run's
    /// frames do not depend on how fast the server answers. A coroutine that yields a new WWW
    /// resumes on the next frame.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public const string ServerSetting = "GAME_SERVER_BASE";
        static readonly TimeSpan timeout = TimeSpan.FromSeconds(30);
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = timeout };

        sealed class Response
        {
            public byte[] Bytes = new byte[0];
            public string Error;
        }

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<Response> request;
        readonly int startFrame;
        Response response;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form == null ? new byte[0] : form.data, form == null ? null : form.headers) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            // The url property keeps the address as the caller wrote it, not the address under
            // GAME_SERVER_BASE that the request actually goes to.
            this.url = url;
            startFrame = Time.frameCount;
            request = Start(url, postData, headers, cancel.Token);
        }

        public string url { get; private set; }

        public bool isDone { get { return Finish() != null; } }
        /// <summary>
        /// Progress is only 0 or 1 here, and reading it waits for the request to end, whereas Unity
        /// reports a fraction of the download without blocking.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>Null when the request succeeded.</summary>
        public string error { get { return Finish().Error; } }
        public byte[] bytes { get { return (byte[])Finish().Bytes.Clone(); } }

        public string text
        {
            get
            {
                // The text is always decoded as UTF-8 here, whereas Unity uses the charset in the
                // response's Content-Type when there is one.
                byte[] b = Finish().Bytes;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        public override bool keepWaiting { get { return Time.frameCount == startFrame || !isDone; } }

        public void Dispose()
        {
            if (response == null && !request.IsCompleted)
            {
                cancel.Cancel();
                response = new Response { Error = "The request was disposed before it finished." };
            }
        }

        Response Finish()
        {
            if (response == null)
            {
                try
                {
                    response = request.Result;
                }
                catch (AggregateException e)
                {
                    response = new Response { Error = e.InnerException.Message };
                }
            }
            return response;
        }

        /// <summary>The address a request really goes to, or null with the reason in error.</summary>
        internal static string Rebase(string url, out string error)
        {
            error = null;
            string server = Environment.GetEnvironmentVariable(ServerSetting);
            if (string.IsNullOrEmpty(server))
            {
                error = ServerSetting + " is not set: the request to " + url + " was not sent.";
                return null;
            }
            Uri serverUri;
            if (!Uri.TryCreate(server, UriKind.Absolute, out serverUri) || (serverUri.Scheme != "http" && serverUri.Scheme != "https"))
            {
                error = ServerSetting + " is not an http address: the request to " + url + " was not sent.";
                return null;
            }
            Uri target;
            string pathAndQuery;
            if (Uri.TryCreate(url, UriKind.Absolute, out target) && !url.StartsWith("/", StringComparison.Ordinal))
            {
                if (target.Scheme != "http" && target.Scheme != "https")
                {
                    error = "Unsupported URL: " + url;
                    return null;
                }
                pathAndQuery = target.PathAndQuery;
            }
            else
            {
                pathAndQuery = "/" + (url ?? "").TrimStart('/');
            }
            string address = server.TrimEnd('/') + pathAndQuery;
            Uri final;
            if (!Uri.TryCreate(address, UriKind.Absolute, out final) || final.Scheme != serverUri.Scheme || final.Host != serverUri.Host || final.Port != serverUri.Port)
            {
                error = "Unsupported URL: " + url;
                return null;
            }
            return address;
        }

        static Task<Response> Start(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
        {
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return Task.Run(() => ReadFile(url));
            }
            string error;
            string address = Rebase(url, out error);
            if (address == null) return Task.FromResult(new Response { Error = error });
            return Task.Run(() => Send(address, postData, headers, token));
        }

        static Response ReadFile(string url)
        {
            string path = url.Substring("file://".Length);
            Uri fileUri;
            if (Uri.TryCreate(url, UriKind.Absolute, out fileUri) && fileUri.IsFile) path = fileUri.LocalPath;
            if (!File.Exists(path)) return new Response { Error = "Couldn't open file " + path };
            return new Response { Bytes = File.ReadAllBytes(path) };
        }

        static async Task<Response> Send(string address, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
        {
            try
            {
                using (HttpRequestMessage message = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, address))
                {
                    if (postData != null) message.Content = new ByteArrayContent(postData);
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            if (message.Content != null && string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                            {
                                message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                            }
                            else
                            {
                                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            }
                        }
                    }
                    using (HttpResponseMessage answer = await client.SendAsync(message, token).ConfigureAwait(false))
                    {
                        Response result = new Response { Bytes = await answer.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false) };
                        if (!answer.IsSuccessStatusCode) result.Error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                        return result;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return new Response { Error = token.IsCancellationRequested ? "The request was disposed before it finished." : "Request timeout" };
            }
            catch (HttpRequestException e)
            {
                return new Response { Error = e.Message };
            }
        }
    }
}
