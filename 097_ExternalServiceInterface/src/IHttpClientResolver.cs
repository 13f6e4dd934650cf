/*
 * Contract for getting an HttpClient for a base address; pingParts is optional and defaults to
 * null.
 */
using System;
using System.Net.Http;
using ExternalService.Interface.BaseTypes.Enums;
using ExternalService.Interface.BaseTypes.Exceptions;

namespace ExternalService.Interface
{
    public interface IHttpClientResolver
    {
        HttpClient ResolveClientToAddress(Uri requestBaseUri, string pingParts = null);
    }
}
