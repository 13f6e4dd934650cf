/*
 * Uploads a document to a remote content store as a gzip body, and skips the upload when the
 * server already holds content with the same name and hash. The Guid entry point first asks the
 * check endpoint through TryGetContentIdByNameAndHash. Only when that check does not report
 * success does it pull the stream from the stream provider and pass it to the Stream overload.
 * That overload sends the request through the auth service's retry wrapper, which calls
 * PrepareContentToSend. It then maps the HTTP result to a TxFileUploadResult and reports the
 * status code to the statistics service.
 */
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Helper.Interfaces.Zip;
using Microsoft.Extensions.Logging;
using OnlineMkProxy.Api.Constants;
using OnlineMkProxy.Api.Interfaces;
using OnlineMkProxy.Api.Interfaces.Models;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.CommonInterfaces.Services;
using OnlineMkProxy.Config.Interfaces;
using StreamProvider.Abstraction;
using System.IO;
using System.Net.Http;
using ApiContract.Common.Model;
using Helper.Static.Common.Models;
using Helper.Static.Common.Network;
using Helper.Static.Common.Serialization;
using Helper.Static.Common.Stream;
using MitaTro.Contracts.Resp;
#nullable enable

namespace OnlineMkProxy.Api
{
    public class MitaTroApiProxy : IMitaTroApiProxy
    {
        private readonly ILogger<MitaTroApiProxy> _logger;
        private readonly IOnlineMkAuthService _onlineMkAuthService;
        private readonly IGzipOperator _gzipOperator;
        private readonly IOnlineMkProxyCommonConfig _mkProxyCommonConfig;
        private readonly IOnlineMkProxyStatistik _onlineMkProxyStatistik;
        private readonly IApiCommonOperator _apiCommonOperator;
        private readonly IStreamProvider _streamProvider;

        public MitaTroApiProxy(ILogger<MitaTroApiProxy> logger,
            IOnlineMkAuthService onlineMkAuthService,
            IGzipOperator gzipOperator,
            IOnlineMkProxyCommonConfig mkProxyCommonConfig,
            IOnlineMkProxyStatistik onlineMkProxyStatistik,
            IApiCommonOperator apiCommonOperator,
            IStreamProvider streamProvider)
        {
            _logger = logger;
            _onlineMkAuthService = onlineMkAuthService;
            _gzipOperator = gzipOperator;
            _mkProxyCommonConfig = mkProxyCommonConfig;
            _onlineMkProxyStatistik = onlineMkProxyStatistik;
            _apiCommonOperator = apiCommonOperator;
            _streamProvider = streamProvider;
        }

        public async Task<TxFileUploadResult> LoadCompressDocToStorage(Guid fileId, string hash, string nameOfFile)
        {
            // A successful check already carries the stored content id, so it is returned as it
            // is. Its StatusCode stays at the default because the check result is built without
            // one.
            var checkResult = await TryGetContentIdByNameAndHash(nameOfFile, hash);
            if (checkResult.IsUploadSuccess)
            {
                _logger.LogTrace("Контент уже загружен повторно это делать не будем!");
                return checkResult;
            }

            var streamMain = _streamProvider.Get(fileId);
            streamMain.SeekToBeginIfCan();
            return await LoadCompressDocToStorage(streamMain, nameOfFile, hash);
        }

        public Task<TxFileUploadResult> LoadCompressDocToStorage(Stream dataToLoad, string nameOfFile, string hash)
            => _apiCommonOperator.CollectOrRethrowException("Ошибка при загрузке документа",
                async () =>
                {

                    // The whole request body, including the compression, is built inside the
                    // callback. Each call of the callback therefore rewinds the source and makes a
                    // fresh gzip stream instead of reusing a body that has already been consumed.
                    var reqRes = await _onlineMkAuthService.OperateServerWithAuthRetry(async client 
                        => await PrepareContentToSend(dataToLoad, nameOfFile, hash, client));
                    
                    // The exception wrapper rethrows ArgumentException unchanged and without
                    // logging, so a null result reaches the caller as this exception.
                    if (reqRes == null) throw new ArgumentException("Неожиданный результат работы модуля загрузки документов!");

                    if (reqRes.StatusCode.IsGoodHttpCode()) return OperateWithGoodResult(reqRes);

                    _logger.LogWarning($"Не нормальный статус код при попытке загрузки {reqRes.StatusCode}!{reqRes.StringOfResult}");

                    // Parsing the error body is best effort. For example, a 502 response with a
                    // plain-text body gives StatusCode 502, ErrorCode -1 and a null ErrorText.
                    var errDocument = _apiCommonOperator.TryDeserializeOrDefault<ResponseBase>(reqRes.StringOfResult);

                    await _onlineMkProxyStatistik.CollectApiCode(PartOfApiType.ChangingNote, ApiPartConstants.TxFileUpload, (int) reqRes.StatusCode, errDocument?.Code);

                    return new TxFileUploadResult
                    {
                        IsUploadSuccess = false,
                        ResultId = string.Empty,
                        StatusCode = (int)reqRes.StatusCode,
                        ErrorCode = errDocument?.Code ?? -1,
                        ErrorText = errDocument?.ErrMsg
                    };

                });

        private async Task<HttpResult?> PrepareContentToSend(Stream dataToLoad, string nameOfFile, string hash, HttpClient client)
        {
            // Rewinding the stream here makes compression start at the first byte even if the
            // stream was read before.
            dataToLoad.SeekToBeginIfCan();
            // await using disposes the compressed stream when this method returns, and that
            // happens only after the awaited POST below has finished.
            await using var tempGzipStream = await _gzipOperator.Compress(dataToLoad);

            tempGzipStream.SeekToBeginIfCan();
            var sContent = new StreamContent(tempGzipStream);
            sContent.Headers.ContentType = new MediaTypeHeaderValue("application/gzip");

            // The query carries the escaped file name, the hash as given, both sizes in bytes and
            // the initiator as name:version from the configuration. A 1000-byte file compressed to
            // 400 bytes sends OriginalSize=1000&CompressSize=400. Reading dataToLoad.Length needs
            // a stream that supports Length.
            var link = $"{ApiPartConstants.TxFileUpload}?Name={Uri.EscapeDataString(nameOfFile)}&Hash={hash}&OriginalSize={dataToLoad.Length}&CompressSize={tempGzipStream.Length}&SourceOf={_mkProxyCommonConfig.InitiatorInfo.IntiatorName}:{_mkProxyCommonConfig.InitiatorInfo.InitiatorVerion}";

            return await client.PostHttpWithStringResultAsync(link, sContent);
        }

        private TxFileUploadResult OperateWithGoodResult(HttpResult reqRes)
        {
            // Success is reported even when the body deserializes to null, and ResultId and the
            // recorded code are then null.
            var docHash = reqRes.StringOfResult.JsonDeserialize<SaveContentResult>();

            _onlineMkProxyStatistik.CollectApiCode(PartOfApiType.ChangingNote,
                ApiPartConstants.TxFileUpload, (int)reqRes.StatusCode, docHash?.Code);

            return new TxFileUploadResult
            {
                IsUploadSuccess = true,
                ResultId = docHash?.ContentId,
                StatusCode = (int)reqRes.StatusCode
            };
        }

        /// <summary>
        /// Success needs all four conditions: a good status, a body that parses, Exist set to true
        /// and a non-empty InternalContentId. Every other outcome returns FailedUploadOrCheck with
        /// the raw body instead of throwing.
        /// </summary>
        private Task<TxFileUploadResult> TryGetContentIdByNameAndHash(string name, string hash)
            => _apiCommonOperator.CollectOrRethrowException("Ошибка при загрузке документа",
                async () =>
                {
                    var link = $"{ApiPartConstants.CheckContentExist}?contentName={Uri.EscapeDataString(name)}&contentHash={hash}";

                    var reqRes = await _onlineMkAuthService.OperateServerWithAuthRetry(client
                        => client.GetHttpStringResultAsync(link));

                    if (!reqRes.StatusCode.IsGoodHttpCode())
                    {
                        _logger.LogWarning($"Проверка файла на наличие не удалась [{(int)reqRes.StatusCode}/{reqRes.StatusCode}] [{reqRes.StringOfResult}]");
                        return TxFileUploadResult.FailedUploadOrCheck(reqRes.StringOfResult);
                    }

                    var checkResult = reqRes.StringOfResult.JsonDeserialize<ContentExistWithIdResponse>();
                    if (checkResult == null)
                    {
                        return TxFileUploadResult.FailedUploadOrCheck(reqRes.StringOfResult);
                    }

                    if (!checkResult.Exist)
                    {
                        return TxFileUploadResult.FailedUploadOrCheck(reqRes.StringOfResult);
                    }

                    // Exist alone is not enough, because without a stored id there is nothing to
                    // return as ResultId.
                    if (!string.IsNullOrEmpty(checkResult.InternalContentId))
                    {
                        return new TxFileUploadResult
                        {
                            IsUploadSuccess = true,
                            ResultId = checkResult.InternalContentId
                        };
                    }

                    return TxFileUploadResult.FailedUploadOrCheck(reqRes.StringOfResult);
                });
    }
}
