/*
 * Contract for getting a base HttpClient for an address, with an overload that also takes a
 * session token.
 */
using System;
using System.Net.Http;
using ExternalService.Interface.BaseTypes.Enums;
using ExternalService.Interface.BaseTypes.Exceptions;

namespace ExternalService.Interface
{
    public interface IIntegrationSupport
    {
        /// <summary>
        /// Here pingParts has no default value, unlike in IHttpClientResolver.
        /// </summary>
        HttpClient GetBaseHttpClient(Uri requestBaseUri, string pingParts);

        HttpClient GetBaseHttpClient(Uri requestBaseUri, string pingParts, string sessionToken);
    }
}
