/*
 * Uploads content to the remote import API in two calls. ImportFilePackage posts a stream as a
 * multipart file and returns the id that the server assigns. ImportDraft takes an uploaded id,
 * imports it as drafts and returns one info object per item in the reply. Both methods use a
 * session-token client from IIntegrationSupport, and both turn any non-2xx reply into
 * ImportDocumentException after logging the body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
using Microsoft.Extensions.Logging;

namespace ExternalService.Services.OsIntegration
{
    public class OsImport : IOsImport
    {
        private readonly IIntegrationSupport _integrationSupport;
        private readonly ILogger<OsImport> _logger;
        private readonly IWebAppConfig _webAppConfig;

        public OsImport(ILogger<OsImport> logger, IIntegrationSupport integrationSupport, IWebAppConfig webAppConfig)
        {
            _logger = logger;
            _integrationSupport = integrationSupport;
            _webAppConfig = webAppConfig;
        }

        public async Task<Guid> ImportFilePackage(string authToken, Stream uploadContent, string fileName)
        {
            _logger.LogTrace("Начинаем импортировать файл");
            var clientToAddress = _integrationSupport.GetBaseHttpClient(new Uri(_webAppConfig.OsIntegrationSettings.ApiServiceUrl),
                _webAppConfig.OsIntegrationSettings.ApiPartPingAddress,
                authToken
            );

            var multipartFormDataContent = new MultipartFormDataContent();
            // The stream goes into the form field named file, with fileName as its file name; it
            // is not rewound here, so it is read from its current position.
            multipartFormDataContent.Add(new StreamContent(uploadContent), "file", fileName);

            using var response = await clientToAddress.PostAsync("/api/v1/import/upload", multipartFormDataContent);

            if (!response.IsSuccessStatusCode)
            {
                _logger.LogError($"Не удалось загрузить контент [{(int)response.StatusCode}/{response.StatusCode}] {await response.Content.ReadAsStringAsync()}");
                throw new ImportDocumentException("Не удалось загрузить контет. Подробности в логах", "импорт документа", $"Ожидался код возрата 200 однако был получен [{(int)response.StatusCode}/{response.StatusCode}]");
            }

            var content = (await response.Content.ReadAsStringAsync());
            _logger.LogInformation($"Загружен контент с id [{content}]");
            
            // The reply may be a quoted JSON string; the quotes are stripped before parsing, so
            // "<guid>" becomes <guid>. Text that is not a GUID makes Guid.Parse throw
            // FormatException.
            return Guid.Parse(content.Replace("\"", ""));
        }

        public async Task<List<IImportToDraftContentInfo>> ImportDraft(string authToken, Guid uploadedPackageId, bool keepOriginalFileName)
        {
            _logger.LogTrace("Начинаем импортировать документ в черновик!");
            
            var client = _integrationSupport.GetBaseHttpClient(
                new Uri(_webAppConfig.OsIntegrationSettings.ApiServiceUrl),
                _webAppConfig.OsIntegrationSettings.ApiPartPingAddress,
                authToken
                );

            // The bool is formatted by ToString, so the query reads keepOriginalFileName=True or
            // keepOriginalFileName=False; the request has no body.
            using var response = await client.PostAsync($"/api/v1/documents/importDraft?importItemIds={uploadedPackageId}&keepOriginalFileName={keepOriginalFileName}", null);
            
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogError($"Не удалось загрузить контент [{(int)response.StatusCode}/{response.StatusCode}] {await response.Content.ReadAsStringAsync()}");
                throw new ImportDocumentException("Не удалось загрузить импортировать документ в черновики. Подробности в логах", "импорт как черновик", $"Ожидался код возрата 200 однако был получен [{(int)response.StatusCode}/{response.StatusCode}]");
            }
            
            // The body is logged here and then read again as a stream below; this works because
            // PostAsync buffers the whole response body by default.
            _logger.LogInformation(await response.Content.ReadAsStringAsync());
            
            var importDraftResultStream= await JsonSerializerHelper.JsonDeserialize<List<ImportDraftResult>>(await response.Content.ReadAsStreamAsync());

            // Each ImportDraftResult maps to one ImportToDraftContentInfo with the same three
            // fields, so the list keeps the server's order and count.
            return importDraftResultStream.Select(importDraftResult => new ImportToDraftContentInfo
            {
                DocumentId = importDraftResult.DocumentId,
                PackageChainId = importDraftResult.PackageChainId,
                RedirectUrl = importDraftResult.RedirectUrl,
            }).Cast<IImportToDraftContentInfo>().ToList();
        }
    }
}
