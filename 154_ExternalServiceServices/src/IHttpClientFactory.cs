using System;
using System.Net.Http;

namespace ExternalService.Services
{
    /// <summary>
    /// One HttpClient per base address, resolved once through IHttpClientResolver. Declared in this namespace so
    /// that the classes under it find it before System.Net.Http's IHttpClientFactory of the same name.
    /// </summary>
    public interface IHttpClientFactory : IDisposable
    {
        HttpClient ResolveClientToAddress(Uri requestBaseUri, string pingParts);
    }
}
