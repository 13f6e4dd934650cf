using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ExternalService.Interface;

namespace ExternalService.Services
{
    public class IntegrationSupport : IIntegrationSupport
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public IntegrationSupport(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        public HttpClient GetBaseHttpClient(Uri requestBaseUri, string pingParts)
        {
            return _httpClientFactory.ResolveClientToAddress(requestBaseUri, pingParts);
        }

        public HttpClient GetBaseHttpClient(Uri requestBaseUri, string pingParts, string sessionToken)
        {
            var clientToAddress = _httpClientFactory.ResolveClientToAddress(requestBaseUri, pingParts);
            // The resolved client is shared by every caller of the address, so the token goes on
            // a client of this caller's own, which sends through the shared one.
            var sessionClient = new HttpClient(new SharedClientHandler(clientToAddress)) { BaseAddress = clientToAddress.BaseAddress };
            sessionClient.DefaultRequestHeaders.Add("Session-token", sessionToken);
            return sessionClient;
        }

        private class SharedClientHandler : HttpMessageHandler
        {
            private readonly HttpClient _sharedClient;

            public SharedClientHandler(HttpClient sharedClient)
            {
                _sharedClient = sharedClient;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // A request is sent only once, so the shared client sends a copy with the same
                // headers (this client's Session-token among them) and content.
                var copy = new HttpRequestMessage(request.Method, request.RequestUri) { Content = request.Content };
                foreach (var header in request.Headers)
                    copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
                return _sharedClient.SendAsync(copy, cancellationToken);
            }
        }
    }
}
