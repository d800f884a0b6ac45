// Proto: the transport of the service clients: POSTs the protobuf request to <server url>/<Service>/<Method>
// and completes on the caller's synchronization context (as the WCF-style async clients did).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ProtoBuf;

namespace Proto
{
    /// <summary>
    /// Url reads the environment variable on every access, so a change applies to the next call. A
    /// blank or missing value falls back to Default. The trailing slash is trimmed so that joining
    /// "/Service/Method" yields a single slash.
    /// </summary>
    public static class ServerAddress
    {
        public const string Default = "http://127.0.0.1:5077";

        public static string Url
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("EVDEREN_SERVER_URL");
                return (string.IsNullOrWhiteSpace(url) ? Default : url).TrimEnd('/');
            }
        }
    }

    public abstract class ServiceClientBase
    {
        /// <summary>
        /// All clients share one HttpClient. Its 30-second timeout applies to every request and
        /// surfaces as TaskCanceledException, which is mapped to Timeout below.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly string service;

        protected ServiceClientBase(string service)
        {
            this.service = service;
        }

        protected void Invoke<TRequest, TResponse, TArgs>(string method, TRequest request, object userState, Action<TArgs> raise)
            where TResponse : class
            where TArgs : CompletedEventArgs<TResponse>, new()
        {
            // The caller's context is captured before moving to the thread pool, so raise runs
            // there. OperationStarted and OperationCompleted bracket the call for contexts that
            // count pending work.
            var context = SynchronizationContext.Current;
            var url = $"{ServerAddress.Url}/{service}/{method}";
            context?.OperationStarted();
            Task.Run(async () =>
            {
                var args = new TArgs { UserState = userState };
                try
                {
                    args.Response = await PostAsync<TRequest, TResponse>(url, request).ConfigureAwait(false);
                    // A response that implements IOperationResult supplies its own Result. Any
                    // other response counts as OK.
                    args.Result = args.Response is IOperationResult operation ? operation.Result : Result.OK;
                }
                catch (Exception ex)
                {
                    // Every failure is reported through args.Error with Result.Error rather than
                    // thrown, including deserialization errors, which pass through unmapped.
                    args.Error = ToWebException(ex);
                    args.Result = Result.Error;
                }

                if (context != null)
                {
                    context.Post(_ => raise(args), null);
                    context.OperationCompleted();
                }
                else
                    raise(args);
            });
        }

        private static async Task<TResponse> PostAsync<TRequest, TResponse>(string url, TRequest request)
        {
            var body = new MemoryStream();
            Serializer.Serialize(body, request);
            var content = new ByteArrayContent(body.ToArray());
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-protobuf");
            using (var response = await Http.PostAsync(url, content).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    return Serializer.Deserialize<TResponse>(stream);
                }
            }
        }

        private static Exception ToWebException(Exception ex)
        {
            switch (ex)
            {
                // A null StatusCode means no HTTP response arrived. Failures from
                // EnsureSuccessStatusCode carry a status code and become ProtocolError.
                case HttpRequestException http when http.StatusCode == null:
                    return new WebException(http.Message, http, WebExceptionStatus.ConnectFailure, null);
                case HttpRequestException http:
                    return new WebException(http.Message, http, WebExceptionStatus.ProtocolError, null);
                case TaskCanceledException timeout:
                    return new WebException(timeout.Message, timeout, WebExceptionStatus.Timeout, null);
                default:
                    return ex;
            }
        }
    }
}
