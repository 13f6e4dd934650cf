/*
 * Runs one check operation on a set of documents by first generating a batch description.
 * Depending on the cache setting, the batch is then either sent straight to the online service or
 * first looked up in a cache. In the cached path, a hash built from the batch description, the
 * current version info and the file hash data is the cache key. A hit returns stored data without
 * uploading anything; a miss uploads the batch, sends it with the hash and saves the service
 * result under that key. Both paths tag their result with its source through ValidResultSrc.
 */
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Api.Interfaces;
using OnlineMkProxy.CacheOperator.Interfaces;
using OnlineMkProxy.CommonInterfaces;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.CommonInterfaces.Impl;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;
using OnlineMkProxy.InternalInterface;
using OnMkBatchCreationLite.Interface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OnlineMkProxy.Support
{
    public class MkOnlineProxyFcOperationExec : IMkOnlineProxyFcOperationExec
    {
        /// <summary>
        /// Typed with MkOnlineProxy, so entries from this class are logged under that category.
        /// </summary>
        private readonly ILogger<MkOnlineProxy> _logger;
        private readonly IMkOnlineProxySupport _mkOnlineProxySupport;
        private readonly IOnlineMkProxyCommonConfig _onlineMkProxyCommonConfig;
        private readonly ICacheOperator _cacheOperator;
        private readonly IOnlineMkApiProxy _omkApiProxy;
        private readonly IBatchCreatorLite _batchCreatorLite;
        private readonly IMkProxyExceptionHandler _proxyExceptionHandler;

        public MkOnlineProxyFcOperationExec(ILogger<MkOnlineProxy> logger, IMkOnlineProxySupport mkOnlineProxySupport, IOnlineMkProxyCommonConfig onlineMkProxyCommonConfig, ICacheOperator cacheOperator, IOnlineMkApiProxy omkApiProxy, IBatchCreatorLite batchCreatorLite, IMkProxyExceptionHandler proxyExceptionHandler)
        {
            _logger = logger;
            _mkOnlineProxySupport = mkOnlineProxySupport;
            _onlineMkProxyCommonConfig = onlineMkProxyCommonConfig;
            _cacheOperator = cacheOperator;
            _omkApiProxy = omkApiProxy;
            _batchCreatorLite = batchCreatorLite;
            _proxyExceptionHandler = proxyExceptionHandler;
        }

        public Task<IValidResult> ExecuteFcOperation(FcOperationType operationType, IEnumerable<Document> docToValidateInfo,
            CheckersSettings bathCheckersSettings = null)
        {
            return _proxyExceptionHandler.ProcessException(operationType, async () =>
            {
                var batchInfo = _mkOnlineProxySupport.GenerateBatchData(operationType, docToValidateInfo, bathCheckersSettings);

                _logger.LogTrace("Подготовлено описание пачки!");
                IValidResult checkResult;

                // The cache setting is read on every call rather than stored.
                if (!_onlineMkProxyCommonConfig.CacheConfig.IsCacheEnabled)
                {
                    checkResult = await CheckWithoutCache(batchInfo);
                }
                else
                {
                    checkResult = await CheckWithCache(batchInfo);
                }
                return checkResult;
            });
        }

        private async Task<IValidResult> CheckWithoutCache(IDataAfterGenBatch batchInfo)
        {
            // Document preparation is awaited before the batch is created from
            // PathToFilesToSendWithZip.
            await _mkOnlineProxySupport.PrepareAndLoadDocToSend(batchInfo);
            // No hash is sent in this path.
            var checkQueryId = await SendToValidateBatch(batchInfo, null);
            var fcCheckResult = await _omkApiProxy.GetValidateResult(checkQueryId);

            // The cache analysis is used here only to tell whether the result carries a technical
            // error; nothing is written to the cache.
            var resultAnalysis = _cacheOperator.CheckThatNeedCollectToCache(fcCheckResult);

            return _mkOnlineProxySupport.GetValidResult(new CacheSavedData()
            {
                IdOfCheck = checkQueryId,
                CheckResult = fcCheckResult
            }, resultAnalysis.HasTechnicalError ? ValidResultSrc.OriginalDataWithTechnicalError : ValidResultSrc.OriginalData);
        }

        private async Task<IValidResult> CheckWithCache(IDataAfterGenBatch batchInfo)
        {
            // The version info is one input of the hash, next to the batch description and the
            // file hash data.
            var actualVersionInfo = await _mkOnlineProxySupport.GetActualVersionInfo();
            var cacheCheckHash = _mkOnlineProxySupport.GenerateHashInfo(batchInfo.BatchInfo, actualVersionInfo, batchInfo.BatchFileHashInfo);
            _logger.LogTrace($"Описание пачки имеет хеш [{cacheCheckHash.CommonHash}]");
            var (cacheResult, cachedData) = await _cacheOperator.TryGetDataFromHash(cacheCheckHash);

            // On a hit, documents are neither prepared nor sent, and the stored check id and
            // result are returned with the Cache source.
            if (cacheResult)
            {
                return _mkOnlineProxySupport.GetValidResult(cachedData, ValidResultSrc.Cache);
            }

            await _mkOnlineProxySupport.PrepareAndLoadDocToSend(batchInfo);
            // Hash data is added to the batch description before SendToValidateBatch builds the
            // batch from it.
            _mkOnlineProxySupport.AppendBatchDataByHash(batchInfo.BatchInfo, cacheCheckHash);
            var checkResId = await SendToValidateBatch(batchInfo, cacheCheckHash.CommonHash);
            // The callback saves the service result under the same hash, paired with the check id
            // just sent; whether and when it runs is decided by GetValidateResultWithFuncForCache.
            var resultWithOperation = await _mkOnlineProxySupport.GetValidateResultWithFuncForCache(checkResId, async (fcCheckResult) =>
            {
                return await _cacheOperator.SaveDataToCache(cacheCheckHash, new CacheSavedData()
                {
                    IdOfCheck = checkResId,
                    CheckResult = fcCheckResult
                });
            });

            return resultWithOperation;
        }

        private async Task<Guid> SendToValidateBatch(IDataAfterGenBatch batchInfo, string hashInfo)
        {
            // await using disposes the created batch once the send completes or fails.
            await using var batchCreateInfo = await _batchCreatorLite.CreateDefaultBatchFromDescription(batchInfo.BatchInfo, batchInfo.PathToFilesToSendWithZip);

            // Rewinds the batch stream where possible so the upload reads it from the start.
            batchCreateInfo.SeekToBeginIfCan();
            // The batch size from the description and the hash, which is null when the cache is
            // off, are sent with the stream. Results are later fetched by the returned id.
            var checkQueryId = await _omkApiProxy.SendToValidate(batchCreateInfo, batchInfo.BatchInfo.AdditionalBatchInfo.BatchSize, hashInfo);
            _logger.LogInformation($"Запрос с id [{checkQueryId}] был отправлен на проверку!");
            return checkQueryId;
        }
    }
}
