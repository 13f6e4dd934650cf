using System;
using System.Net.Http;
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
            // Existing default headers are cleared first, so this client carries only the
            // Session-token header. Any header set earlier on the resolved client is dropped.
            clientToAddress.DefaultRequestHeaders.Clear();
            clientToAddress.DefaultRequestHeaders.Add("Session-token", sessionToken);
            return clientToAddress;
        }
    }
}
