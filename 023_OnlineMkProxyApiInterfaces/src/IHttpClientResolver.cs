namespace OnlineMkProxy.Api.Interfaces
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>
    /// Resolver for getting http client from DI.
    /// </summary>
    public interface IHttpClientResolver : IDisposable
    {
        /// <summary>
        /// Get a request-ready \ authorized clinet
        /// </summary>
        /// <param name="authToken">authorization token.</param>
        Task<HttpClient> GetActualHttpClient(string authToken = null);
    }
}
