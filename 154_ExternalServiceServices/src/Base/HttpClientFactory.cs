/*
 * Keeps one HttpClient per base URI and hands it out again on later calls. The first call for a
 * URI asks IHttpClientResolver to build and test a client, and its result is cached. Dispose
 * releases every cached client.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using ExternalService.Interface;
using Microsoft.Extensions.Logging;

namespace ExternalService.Services.Base
{
  public class HttpClientFactory : IHttpClientFactory
  {
    private readonly IHttpClientResolver _httpClientResolver;
    
    private readonly IDictionary<Uri, HttpClient> _httpClients;
    private readonly ILogger<HttpClientFactory> _logger;

    public HttpClientFactory(IHttpClientResolver httpClientResolver, ILogger<HttpClientFactory> logger)
    {
      _httpClientResolver = httpClientResolver;
      _logger = logger;
      _httpClients = new Dictionary<Uri, HttpClient>();
    }

    public HttpClient ResolveClientToAddress(Uri requestBaseUri, string pingParts)
    {
      // The lock covers the resolver call too, so while one URI is being resolved (up to about 20
      // s), callers for other URIs also wait; if the resolver throws, nothing is cached and the
      // next call tries again.
      lock (_httpClients)
      {
        if (!_httpClients.ContainsKey(requestBaseUri))
        {
          // pingParts is used only on this first call; later calls for the same URI return the
          // cached client without any check.
          var client = _httpClientResolver.ResolveClientToAddress(requestBaseUri, pingParts);
          _httpClients.Add(requestBaseUri, client);
        }

        return _httpClients[requestBaseUri];
      }
    }

    /// <summary>
    /// Disposes each cached client and logs any failure, so one client that fails to dispose does
    /// not stop the others.
    /// </summary>
    public void Dispose()
    {
      if (_httpClients == null)
        return;
      foreach (var keyValuePair in _httpClients)
      {
        try
        {
          keyValuePair.Value.Dispose();
        }
        catch (Exception e)
        {
          _logger.LogInformation(e, $"Ошибка при попытке закртия httpClient для адреса [{keyValuePair.Key}]");
        }
      }
    }
  }
}
