/*
 * Turns a content URL into a LoadContentInfo result. LoadContent(string) checks the URL's shape
 * and department segment, then EndpointParser picks a loader by the endpoint segment. Each loader
 * parses the further segments it needs and asks the injected IContentPreparer for the stream. The
 * Parse*UrlEndpoint methods and the department list are virtual, so a derived class can change the
 * segment layout or the allowed departments. Exceptions raised while LoadContent(string) runs are
 * logged and returned as an error result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Services.Shared.Exceptions;
using Services.Shared.Interfaces;
using Services.Shared.Models;

namespace Services.Shared
{
    public class ContentLoaderBase : IContentLoader
    {
        protected readonly ILogger<ContentLoaderBase> Logger;

        /// <summary>
        /// Compared against the department segment as is, so the match is case-sensitive: with
        /// these lower-case entries, a path with "RPN/" is refused while "rpn/" passes.
        /// </summary>
        protected virtual ICollection<string> AllowLoadingDepartmentNames { get; } = new List<string>
        {
            "rpn", "cyrovel", "fss", "socfund"
        };

        public ContentLoaderBase(ILogger<ContentLoaderBase> logger,
            IContentPreparer contentPreparer)
        {
            Logger = logger;
            ContentPreparer = contentPreparer;
        }

        protected virtual UrlEndpointInfo ParseUrlEndpoint(Uri uri)
            => new UrlEndpointInfo(uri.Segments[3].ToLower().TrimEnd('/'));

        /// <summary>
        /// Segment 4 holds the certificate id, carried in the MessageId slot that LoadCertInfo
        /// reads.
        /// </summary>
        protected virtual UrlEndpointInfo ParseCertUrlEndpoint(Uri uri)
        {
            var containerId = uri.Segments[4].ToLower().TrimEnd('/');
            return new UrlEndpointInfo(ParseUrlEndpoint(uri).Endpoint, MessageId: containerId);
        }

        protected virtual UrlEndpointInfo ParseVisualizationUrlEndpoint(Uri uri)
        {
            var visualizationId = uri.Segments[4].ToLower().TrimEnd('/');
            return new UrlEndpointInfo(ParseUrlEndpoint(uri).Endpoint, visualizationId);
        }

        protected virtual UrlEndpointInfo ParseContentUrlEndpoint(Uri uri)
        {
            // Segment 4 is read as the container id and segment 5 as the message id. A URL with
            // fewer than six segments throws IndexOutOfRangeException here, which LoadContent
            // turns into an error result.
            var containerId = uri.Segments[4].ToLower().TrimEnd('/');
            var messageId = uri.Segments[5].ToLower().TrimEnd('/');
            
            return new UrlEndpointInfo(ParseUrlEndpoint(uri).Endpoint, messageId, containerId);
        }

        protected virtual IContentPreparer ContentPreparer { get; }

        public virtual async Task<LoadContentInfo> LoadContent(string uri, string inputFileName)
        {
            try
            {
                var parsedUri = new Uri(uri);

                Logger.LogTrace($"Проверяем ссылку {parsedUri}");
                Logger.LogTrace($"Количество сегментов {parsedUri.Segments.Length}");

                // With fewer than four segments there is no endpoint segment, and ParseUrlEndpoint
                // would index past the array.
                if (parsedUri.Segments.Length < 4)
                {
                    return LoadContentInfo.NotAvailable();
                }

                // The path must start at the root segment "/" so that indexes 2 and 3 land on the
                // department and the endpoint.
                if (parsedUri.Segments[0].Equals("/") == false)
                {
                    return LoadContentInfo.NotAvailable();
                }

                Logger.LogTrace("Проверяем наименования департаментов");
                // Segment 2 without its trailing slash is the department, e.g. "rpn/" becomes
                // "rpn". Unlike the endpoint, it is not lower-cased.
                if (AllowLoadingDepartmentNames.Contains(parsedUri.Segments[2].TrimEnd('/')) == false)
                {
                    return LoadContentInfo.NotAvailable();
                }

                Logger.LogTrace("Проверки прошли успешно");
                
                Logger.LogInformation("Скачаем контент [" + uri + "]");

                return await EndpointParser(parsedUri, inputFileName);
            }
            catch (Exception e)
            {
                // Covers a malformed URL string, missing deeper segments and any failure from the
                // preparer. The cause is logged, and the caller gets a LoadContentException inside
                // an error result instead of the original exception.
                Logger.LogError(e, "Ошибка при попытке получить контент!");
                return LoadContentInfo.Error(new LoadContentException("Не удалось получить контент!"));
            }
        }

        protected virtual async Task<LoadContentInfo> EndpointParser(Uri url, string inputFileName)
        {
            var endpointInfo = ParseUrlEndpoint(url);
            
            Logger.LogTrace($"Проверяем endpoint: {endpointInfo}");
            
            // Both visualization endpoints go to the same loader. An unknown endpoint yields
            // NotAvailable rather than an error.
            return endpointInfo.Endpoint switch
            {
                "cert" => LoadCertInfo(url),
                "content" => await LoadContent(url),
                "contentwithsign" => await LoadArchiveWithSign(url, inputFileName),
                "visualization" => LoadVisualization(url),
                "docflowstatevisualization" => LoadVisualization(url),
                _ => LoadContentInfo.NotAvailable()
            };
        }

        protected LoadContentInfo LoadVisualization(Uri url)
        {
            var parsedUrl = ParseVisualizationUrlEndpoint(url);
            Logger.LogTrace("Вызываем LoadVisualization");
            Logger.LogTrace($"Проверяем endpoint: {parsedUrl}");

            return LoadContentInfo.Content(ContentPreparer.GetVisualizationResult(parsedUrl.ContainerId), false);
        }

        protected async Task<LoadContentInfo> LoadArchiveWithSign(Uri url, string inputFileName)
        {
            var endpointInfo = ParseContentUrlEndpoint(url);
            Logger.LogTrace("Вызываем LoadArchiveWithSign");
            Logger.LogTrace($"Проверяем endpoint: {endpointInfo}");
            
            var result = await ContentPreparer.GetArchiveWithSign(endpointInfo.MessageId,
                endpointInfo.ContainerId, inputFileName);

            // Only the stream is passed on; the file name from GetArchiveWithSign, which is just
            // inputFileName, is dropped.
            return LoadContentInfo.Content(result.Item2, true);
        }

        protected async Task<LoadContentInfo> LoadContent(Uri url)
        {
            var endpointInfo = ParseContentUrlEndpoint(url);
            Logger.LogTrace("Вызываем LoadContent");
            Logger.LogTrace($"Проверяем endpoint: {endpointInfo}");

            return LoadContentInfo.Content(await ContentPreparer.GetContent(endpointInfo.MessageId,
                endpointInfo.ContainerId), true);
        }

        protected LoadContentInfo LoadCertInfo(Uri url)
        {
            var endpointInfo = ParseCertUrlEndpoint(url);
            Logger.LogTrace("Вызываем LoadCertInfo");
            Logger.LogTrace($"Проверяем endpoint: {endpointInfo}");

            return LoadContentInfo.Content(ContentPreparer.GetCerInfo(endpointInfo.MessageId), false);
        }
    }
}
