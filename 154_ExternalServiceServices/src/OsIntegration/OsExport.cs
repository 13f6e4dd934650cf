/*
 * Reads packages and document attributes from the remote API, using a session-token client from
 * IIntegrationSupport. DownloadPackage fetches a package archive and returns it as an in-memory
 * stream. LoadDocAttribute fetches a document's attributes and maps its comment and last-change
 * time. In both methods a 404 becomes PackageNotFoundException, and any other non-2xx reply is
 * logged with its body and becomes OsIntegrationException.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Config.Interfaces;
using ExternalService.Interface;
using ExternalService.Interface.BaseTypes.Exceptions;
using ExternalService.Interface.OsIntegration;
using ExternalService.Interface.OsIntegration.Models;
using ExternalService.Services.OsIntegration.Models;
using ExternalService.Services.OsIntegration.Models.Impl;
using Helper.Static.Common.Serialization;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;

namespace ExternalService.Services.OsIntegration
{
    public class OsExport : IOsExport
    {
        private readonly ILogger<OsExport> _logger;
        private readonly IIntegrationSupport _integrationSupport;
        private readonly IWebAppConfig _webAppConfig;

        public OsExport(ILogger<OsExport> logger, IIntegrationSupport integrationSupport, IWebAppConfig webAppConfig)
        {
            _logger = logger;
            _integrationSupport = integrationSupport;
            _webAppConfig = webAppConfig;
        }

        public async Task<Stream> DownloadPackage(string sessionToken, Guid? packageChainId)
        {
            var client = _integrationSupport.GetBaseHttpClient(
                new Uri(_webAppConfig.OsIntegrationSettings.ApiServiceUrl),
                _webAppConfig.OsIntegrationSettings.ApiPartPingAddress,
                sessionToken
            );

            // Routes here start with /, so they replace any path in the base address: a base path
            // of /svc/ plus this route gives /api/v1/desktop/download. A null packageChainId
            // interpolates as empty text, which leaves packageChainId= with no value.
            var methodRoute = $"/api/v1/desktop/download?packageChainId={packageChainId}";
            
            using var responseMessage = await client.GetAsync(methodRoute);

            if (!responseMessage.IsSuccessStatusCode)
            {
                if (responseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // With a null id the exception is given Guid.Empty.
                    throw new PackageNotFoundException(packageChainId ?? default(Guid));
                }
                
                _logger.LogWarning($"При скачивании пакета по id [{packageChainId}] вернут не нормальный http код [{(int)responseMessage.StatusCode}/{responseMessage.StatusCode}] c текстом [{await responseMessage.Content.ReadAsStringAsync()}]");
                
                throw new OsIntegrationException($"При вызове метода [{methodRoute}] статус код возрата отличен от нормального [{(int)responseMessage.StatusCode}/{responseMessage.StatusCode}]");
            }
            
            _logger.LogTrace("Результат вызова метода [" + methodRoute + "] возращаем контент!");
            
            // The body is copied into a MemoryStream and rewound because the response is disposed
            // when the method returns; the caller gets a stream that still holds the data and is
            // positioned at its start.
            var resStream = new MemoryStream();
            await (await responseMessage.Content.ReadAsStreamAsync()).CopyToAsync(resStream);
            resStream.SeekToBeginIfCan();
            return resStream;
        }

        public async Task<IDocAttribute?> LoadDocAttribute(string sessionToken, Guid packageId, Guid documentId)
        {
            var client = _integrationSupport.GetBaseHttpClient(new Uri(_webAppConfig.OsIntegrationSettings.ApiServiceUrl),
                _webAppConfig.OsIntegrationSettings.ApiPartPingAddress,
                sessionToken);
            
            var methodRoute = $"/api/v1/documents/getAttributes?packageChainId={packageId}&documentId={documentId}";

            using var responseMessage = await client.GetAsync(methodRoute);

            // The body is read once, before the status check, so the same text serves the warning
            // log, the trace log and the deserializer.
            var strigCont = await responseMessage.Content.ReadAsStringAsync();
            
            if (!responseMessage.IsSuccessStatusCode)
            {
                if (responseMessage.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // A 404 raises PackageNotFoundException carrying packageId only; documentId is
                    // not passed into it.
                    throw new PackageNotFoundException(packageId);
                }
                
                
                _logger.LogWarning(
                    $"При получении атрибутов у пакет с id  [{packageId}] и документа [{documentId}]" +
                    $" вернут не нормальный http код [{(int)responseMessage.StatusCode}/{responseMessage.StatusCode}] c текстом [{strigCont}]");
                
                throw new OsIntegrationException($"При вызове метода [{methodRoute}] статус код возрата отличен от нормального [{(int)responseMessage.StatusCode}/{responseMessage.StatusCode}]");
            }
            
            _logger.LogTrace("Результат вызова метода [" + methodRoute + "] [" + strigCont + "]");

            var deserializeObject = JsonSerializerHelper.JsonDeserialize<GetAttributesResult>(strigCont);
                
            // On success a new DocAttribute is always returned, never null; if Data or Attributes
            // is absent from the JSON, Comment and LastUpdate are simply null.
            return new DocAttribute
            {
                Comment = deserializeObject.Data?.Attributes?.CommentAttr,
                LastUpdate = deserializeObject.Data?.Attributes?.LastChanged,
            };  
            
        }
    }
}
