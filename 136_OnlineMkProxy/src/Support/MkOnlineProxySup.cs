/*
 * Turns a set of documents into a batch for an online check, uploads or queues their files,
 * computes the hashes that identify the batch, and wraps check outcomes into result objects.
 * GenerateBatchData runs first: it validates the documents, sizes and hashes the checkable files,
 * and returns the data object that PrepareAndLoadDocToSend then reads. PrepareAndLoadDocToSend
 * looks up each file's hash by file name, then either uploads the file to cloud storage or adds it
 * to the zip map. GenerateHashInfo and AppendBatchDataByHash derive the batch hashes and copy them
 * onto the Batch. The other methods resolve the current version through a local cache and build
 * IValidResult objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Common;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Api.Interfaces;
using OnlineMkProxy.CacheOperator.Interfaces;
using OnlineMkProxy.CommonInterfaces;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Exc;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;
using OnlineMkProxy.Model;
using OnlineMkProxy.InternalInterface;
using OnlineMkProxy.Support.Extension;
using Dahomey.Json;
using HashService.Abstraction;
using OnlineMkProxy.CommonInterfaces.Impl;
using System.Text.Json;
using StreamProvider.Abstraction;
using Helper.Static.Common;
using Helper.Static.Common.Stream;
using Array = System.Array;
using Exception = System.Exception;
using Path = System.IO.Path;

namespace OnlineMkProxy.Support
{
    public class MkOnlineProxySup : IMkOnlineProxySupport
    {
        /// <summary>
        /// The limit equals 15 * 1024 * 1024 bytes. It applies to each single file and also to the
        /// sum of all loaded files in a batch.
        /// </summary>
        private const long MaxBatchSize = 15728640; // 15 Mb

        private readonly ILogger<MkOnlineProxySup> _logger;
        private readonly IOnlineMkProxyCommonConfig _onlineMkProxyCommonConfig;
        private readonly IHashService _hashService;
        private readonly ICacheOperator _cacheOperator;
        private readonly IOnlineMkApiProxy _omkApiProxy;
        private readonly IMitaTroApiProxy _cloudStorageApiProxy;
        private readonly ILocalVersionCache _localVersionCache;
        private readonly IStreamProvider _streamProvider;

        public MkOnlineProxySup(ILogger<MkOnlineProxySup> logger, IOnlineMkProxyCommonConfig onlineMkProxyCommonConfig,
            IHashService hashService, ICacheOperator cacheOperator, IOnlineMkApiProxy omkApiProxy,
            IMitaTroApiProxy cloudStorageApiProxy, ILocalVersionCache localVersionCache,
            IStreamProvider streamProvider)
        {
            _logger = logger;
            _onlineMkProxyCommonConfig = onlineMkProxyCommonConfig;
            _hashService = hashService;
            _cacheOperator = cacheOperator;
            _omkApiProxy = omkApiProxy;
            _cloudStorageApiProxy = cloudStorageApiProxy;
            _localVersionCache = localVersionCache;
            _streamProvider = streamProvider;
        }

        /// <summary>
        /// Ignored documents are still added to Documents but get no size or hash entry. The method
        /// throws if a document is null, if a file name is empty, if a file or the total is too
        /// large, or if no file remains to load.
        /// </summary>
        public IDataAfterGenBatch GenerateBatchData(FcOperationType operationType,
            IEnumerable<Document> docToValidateInfo, CheckersSettings? checkersSettings = null)
        {
            var retObj = new DataAfterGenBatch
            {
                BatchInfo = new Batch
                {
                    OperationType = operationType,
                    BatchCheckerSettings = checkersSettings,
                    AdditionalBatchInfo = new AdditionalBatchInfo
                    {
                        InitiatoVersion = _onlineMkProxyCommonConfig.InitiatorInfo.InitiatorVerion,
                        NameOfInitiator = _onlineMkProxyCommonConfig.InitiatorInfo.IntiatorName
                    },
                    Documents = new List<Document>()
                }
            };
            // Reuses the input when it is already an array; otherwise it enumerates it once, so
            // the loop and InputDocInfo see the same documents.
            var docToValidateArr = docToValidateInfo as Document[] ?? docToValidateInfo.ToArray();
            int loadedDocCounter = 0;
            foreach (Document doc in docToValidateArr)
            {
                if (doc is null)
                    throw new EmptyDocInfoException();

                if (string.IsNullOrEmpty(doc.FileName))
                    throw new FileNameIsNullException(doc.IdDocument);

                // Only non-ignored .xml or .txt files are opened, counted toward the batch size
                // and hashed.
                if (!CheckDocToIgnore(doc))
                {
                    var stream = _streamProvider.Get(doc.IdDocument);
                    // Each file is checked on its own before being added to the total. For
                    // example, files of 10 MB and 6 MB each pass here, but together they make 16
                    // MB, and the check after the loop rejects the batch.
                    if (stream.Length > MaxBatchSize)
                        throw new NotSupportedException(
                            $"Переданная файл имеет слишком большой размер [{stream.Length}] ее проверка в текущих реалиях не возможна.!");

                    // Rewinds before hashing so the whole stream is hashed, even if the provider
                    // returned it at a later position.
                    stream.SeekToBeginIfCan();
                    retObj.BatchInfo.AdditionalBatchInfo.BatchSize += stream.Length;
                    // Hashes are stored in a list keyed by file name, so two documents with the
                    // same name add two entries. PrepareAndLoadDocToSend reads only the first of
                    // them.
                    retObj.BatchFileHashInfo.Add(new KeyValuePair<string, string>(doc.FileName,
                        _hashService.HashFile(stream)));
                    loadedDocCounter++;
                }

                retObj.BatchInfo.Documents.Add(doc);
            }

            if (retObj.BatchInfo.AdditionalBatchInfo.BatchSize > MaxBatchSize)
                throw new NotSupportedException(
                    $"Переданная пачка имеет слишком большой размер [{retObj.BatchInfo.AdditionalBatchInfo.BatchSize}] ее проверка в текущих реалиях не возможна!");

            _logger.LogTrace(
                $"Размер пачки [{retObj.BatchInfo.AdditionalBatchInfo.BatchSize}] при этом максимальное для отправки [{MaxBatchSize}]");

            // A batch made up only of ignored documents counts zero and is rejected here, after
            // the size checks.
            if (loadedDocCounter == 0)
                throw new ZeroDocumentToLoadException("Не найдено не одного документа для загрузки!");

            retObj.InputDocInfo = docToValidateArr;
            return retObj;
        }

        /// <summary>
        /// The version kept in the local version cache is returned without any remote call.
        /// Otherwise the version is fetched and cached. If the cache operator does not already know
        /// it, entries for other versions are deleted and the new one is written to history.
        /// </summary>
        public async Task<string> GetActualVersionInfo()
        {
            try
            {
                var fcCachedVersion = _localVersionCache.FcCachedVersion;
                if (fcCachedVersion != null)
                    return fcCachedVersion.Version;

                var versionInfo = await _omkApiProxy.GetFcVersion();
                _localVersionCache.FcCachedVersion = versionInfo;
                if (await _cacheOperator.CheckVersionLocal(versionInfo.Version))
                    return versionInfo.Version;

                await _cacheOperator.DeleteNotEqualsVersionLocal(versionInfo.Version);
                await _cacheOperator.SaveVersionInfoToHistory(versionInfo.Version, versionInfo.TimeOfAdd);
                return versionInfo.Version;
            }
            catch (OnlineMkProxy.CommonInterfaces.BaseTypes.Exc.InternetNotExistException)
            {
                throw;
            }
            catch (OnlineMkProxy.Api.Interfaces.Exc.ServiceUnavailableException)
            {
                throw;
            }
            catch (OnlineMkProxy.Api.Interfaces.Exc.VersionGettingException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Ошибка при работе с версией");
                throw;
            }
        }

        /// <summary>
        /// Must run after GenerateBatchData, because it needs the BatchFileHashInfo entries that
        /// method filled. Each non-ignored document ends up with either a cloud storage id or a zip
        /// entry.
        /// </summary>
        public async Task PrepareAndLoadDocToSend(IDataAfterGenBatch batchGenInfo)
        {
            foreach (var internalDoc in batchGenInfo.BatchInfo.Documents)
            {
                if (CheckDocToIgnore(internalDoc))
                {
                    _logger.LogInformation("Документ не будет загружен так как игнорируется [" + internalDoc.FileName +
                                           "]");
                    continue;
                }

                // The lookup is by file name. When names repeat, the first stored hash is used for
                // every document with that name.
                var fileHash = batchGenInfo.BatchFileHashInfo
                    .FirstOrDefault(q => q.Key == internalDoc.FileName).Value;
                if (string.IsNullOrEmpty(fileHash))
                    throw new ArgumentException("Не найдено хеша файла в объекте описания хеша!");

                // When cloud storage is enabled and the upload returns an id, the document points
                // at that id and skips the zip path. An empty id falls through to zip below.
                if (_onlineMkProxyCommonConfig.MitaTroSettings.LoadFileWithCloudStorage)
                {
                    var resultFileId = await LoadWithCloudStorage(internalDoc.FileName, fileHash, internalDoc.IdDocument);
                    if (!string.IsNullOrEmpty(resultFileId))
                    {
                        internalDoc.DocumentProviderType = SourceFileProviderType.MitaTro;
                        internalDoc.SourceOfFileToCheck=resultFileId;
                        continue;
                    }
                    _logger.LogWarning(
                        "В результате загрузки файла [" + internalDoc.FileName +
                        "] в MitaTro не был получен результирующий id! Загрузим через zip!");
                }

                internalDoc.DocumentProviderType = SourceFileProviderType.Zip;
                // The guard prevents a duplicate-key exception on repeated file names; the first
                // document id for a name is kept.
                if (!batchGenInfo.PathToFilesToSendWithZip.ContainsKey(internalDoc.FileName))
                    batchGenInfo.PathToFilesToSendWithZip.Add(internalDoc.FileName, internalDoc.IdDocument);
            }
        }

        /// <summary>
        /// Returns an empty string when cloud loading is disabled, or when an upload fails and
        /// falling back to zip is allowed. In both cases the caller sends the file by zip. A failed
        /// upload without that fallback throws FailedToLoadFileToCloudStorageException.
        /// </summary>
        private async Task<string> LoadWithCloudStorage(string fileName, string fileHash, Guid fileId)
        {
            try
            {
                if (!_onlineMkProxyCommonConfig.MitaTroSettings.LoadFileWithCloudStorage)
                    return string.Empty;

                _logger.LogInformation("Загружаем файл " + fileName + " в MitaTro!");
                var txFileUploadResult = await _cloudStorageApiProxy.LoadCompressDocToStorage(fileId, fileHash, fileName);
                if (!txFileUploadResult.IsUploadSuccess)
                {
                    if (_onlineMkProxyCommonConfig.MitaTroSettings.SendWithZipIfCloudError)
                    {
                        _logger.LogWarning("Файл " + fileName + " не удалось загрузить в хранилище! Отравим его через zip!");
                        return string.Empty;
                    }

                    throw new FailedToLoadFileToCloudStorageException(fileName, txFileUploadResult.ErrorText);
                }

                _logger.LogTrace("Загрузка файла закончена " + fileName);
                return txFileUploadResult.ResultId;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при загрузке файлов!");
                throw;
            }
        }

        public IValidResult GetValidResult(ICacheSavedData? validResult, ValidResultSrc sourceOfResult) => GetValidResult(validResult,sourceOfResult,null);

        /// <summary>
        /// A null validResult yields an empty ValidationId and a null OnlineMkResult. The error
        /// text is filled only when an exception is passed.
        /// </summary>
        public IValidResult GetValidResult(ICacheSavedData? validResult, ValidResultSrc sourceOfResult,
            System.Exception? ex) => new ValidResult
        {
            ValidResultDesc = sourceOfResult,
            IsValidSuccess = IsValidSuccess(sourceOfResult),
            ValidationId = validResult?.IdOfCheck ?? Guid.Empty,
            OnlineMkResult = validResult?.CheckResult,
            ErrorText = ex != null ? ExceptionHelper.GetAllInnerExceptionMessage(ex) : null,
            DisableAnotherCallForSession = IsDisableProxy(sourceOfResult),
        };

        /// <summary>
        /// Builds a result without any check data, so ValidationId is always Guid.Empty and
        /// OnlineMkResult is left unset.
        /// </summary>
        public IValidResult GetValidResult(ValidResultSrc sourceOfResult,Exception exception) => new ValidResult
        {
            ValidResultDesc = sourceOfResult,
            IsValidSuccess = IsValidSuccess(sourceOfResult),
            ValidationId = Guid.Empty,
            ErrorText = exception != null ? ExceptionHelper.GetAllInnerExceptionMessage(exception) : null,
            DisableAnotherCallForSession = IsDisableProxy(sourceOfResult),
        };

        /// <summary>
        /// Fetches the raw result string, hands it to the caller's cache function, and marks the
        /// result as OriginalDataWithTechnicalError when that function reports a technical error.
        /// That source is not counted as a success by IsValidSuccess.
        /// </summary>
        public async Task<IValidResult> GetValidateResultWithFuncForCache(Guid idCheck,
            Func<string, CacheResultFromOnline> cacheLocalFunc)
        {
            var validateResultAsString = await _omkApiProxy.GetValidateResult(idCheck);
            var cacheResult = cacheLocalFunc.Invoke(validateResultAsString);
            return GetValidResult(new CacheSavedData { IdOfCheck = idCheck, CheckResult = validateResultAsString },
                cacheResult.HasTechnicalError ? ValidResultSrc.OriginalDataWithTechnicalError : ValidResultSrc.OriginalData);
        }

        /// <summary>
        /// Same flow as the synchronous overload, but it awaits the caller's cache function before
        /// choosing the result source.
        /// </summary>
        public async Task<IValidResult> GetValidateResultWithFuncForCache(
            Guid idCheck, Func<string, Task<CacheResultFromOnline>> cacheLocalFunc)
        {
            var validateResultAsString = await _omkApiProxy.GetValidateResult(idCheck);
            var cacheResult = await cacheLocalFunc.Invoke(validateResultAsString);
            return GetValidResult(new CacheSavedData { IdOfCheck = idCheck, CheckResult = validateResultAsString },
                cacheResult.HasTechnicalError ? ValidResultSrc.OriginalDataWithTechnicalError : ValidResultSrc.OriginalData);
        }

        /// <summary>
        /// KeyHash depends on the batch JSON produced with the selective convention built from
        /// Batch.HashIgnoredParams. FileHash depends on the file hashes. CommonHash combines the
        /// version, KeyHash and FileHash in that order.
        /// </summary>
        public ICommonHashData GenerateHashInfo(Batch batchInfo, string versionInfo,
            List<KeyValuePair<string, string>> fileHashDesc)
        {
            JsonSerializerOptions serializerOptions = new JsonSerializerOptions();
            serializerOptions.SetupExtensions();
            // The same convention is registered for Batch and for the Documents it contains, so
            // both are serialized with Batch.HashIgnoredParams.
            serializerOptions.GetObjectMappingConventionRegistry()
                .RegisterConvention(typeof(Batch), new SelectiveSerializer(Batch.HashIgnoredParams));
            serializerOptions.GetObjectMappingConventionRegistry()
                .RegisterConvention(typeof(Document), new SelectiveSerializer(Batch.HashIgnoredParams));

            var batchAsJson = JsonSerializer.Serialize(batchInfo, serializerOptions);

            var batch = new CommonHashData
            {
                VersionInfo = versionInfo,
                KeyHash = _hashService.HashString(batchAsJson),
                FileHash = _hashService.HashStringCollection(fileHashDesc.OrderBy(x => x.Key)
                    .Select(q => q.Value).ToList())
            };

            batch.CommonHash =
                _hashService.HashStringCollection(new List<string>(3)
                    { batch.VersionInfo, batch.KeyHash, batch.FileHash });
            return batch;
        }

        /// <summary>
        /// Replaces any existing BatchHashInfo with a copy of the four computed hash values.
        /// </summary>
        public void AppendBatchDataByHash(Batch batchInfo, ICommonHashData commonHashData)
        {
            batchInfo.BatchHashInfo = new BatchHashInfo()
            {
                VersionInfo = commonHashData.VersionInfo,
                KeyHash = commonHashData.KeyHash,
                CommonHash = commonHashData.CommonHash,
                FileHash = commonHashData.FileHash
            };
        }

        private bool CheckDocToIgnore(Document docToValidate)
        {
            // Because && binds tighter than ||, a document is ignored if it is flagged, or if its
            // extension is neither .xml nor .txt, compared case-insensitively. So a.XML is kept,
            // a.pdf is ignored, and a name without an extension gives an empty extension and is
            // ignored.
            var ext = Path.GetExtension(docToValidate.FileName);
            return docToValidate.IsIgnored || !ext.Equals(".xml",StringComparison.InvariantCultureIgnoreCase) && !ext.Equals(".txt",StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Only OriginalData and Cache count as success. OriginalDataWithTechnicalError and all
        /// other sources do not.
        /// </summary>
        private bool IsValidSuccess(ValidResultSrc validResultSrc)
            => validResultSrc is ValidResultSrc.OriginalData or ValidResultSrc.Cache;

        /// <summary>
        /// Only NoInternet and ServiceUnavailable set DisableAnotherCallForSession on the result.
        /// </summary>
        private bool IsDisableProxy(ValidResultSrc validResultSrc)
            => validResultSrc is ValidResultSrc.NoInternet or ValidResultSrc.ServiceUnavailable;
    }
}
