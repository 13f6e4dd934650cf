/*
 * Keeps a local database cache of online check results, keyed by the trio of version, key hash and
 * file hash, along with a history of known versions. A result can be saved only when its version
 * is already recorded through SaveVersionInfoToHistory. An existing row for the same trio is
 * refused, and nothing is stored when the result JSON itself turns caching off. Reading returns a
 * result only for a matching record with a non-empty result. CheckThatNeedCollectToCache makes the
 * caching decision from the serialized result, and DeleteNotEqualsVersionLocal prunes data for
 * versions other than the given one.
 */
using System;
using System.Threading.Tasks;

namespace OnlineMkProxy.CacheOperator
{
    
    using System.Linq;

    using Helper.Static.Common.Serialization;
    using Microsoft.Extensions.Logging;

    using Newtonsoft.Json;

    using OnlineMK.Models.Out;

    using OnlineMkProxy.CacheOperator.Interfaces;
    using OnlineMkProxy.CacheOperator.Interfaces.Exc;
    using OnlineMkProxy.CommonInterfaces;
    using OnlineMkProxy.CommonInterfaces.Impl;
    using OnlineMkProxy.CommonInterfaces.Services;
    using OnlineMkProxy.Db.Abstr.Entries;
    using OnlineMkProxy.Db.Abstr.Interfaces;

    public class CacheOperator: ICacheOperator
    {
        private readonly ILogger<CacheOperator> _logger;
        /// <summary>
        /// Single entry point for both the result-cache table operations and the version-history
        /// operations; every database access in the class goes through it.
        /// </summary>
        private readonly ILocalDbOperation _localDbOperation;
        /// <summary>
        /// Receives one cache-set record per SaveDataToCache call that gets as far as the caching
        /// decision.
        /// </summary>
        private readonly IOnlineMkProxyStatistik _onlineMkProxyStatistik;

        public CacheOperator(ILogger<CacheOperator> logger, ILocalDbOperation localDbOperation, IOnlineMkProxyStatistik onlineMkProxyStatistik)
        {
            _logger = logger;
            _localDbOperation = localDbOperation;
            _onlineMkProxyStatistik = onlineMkProxyStatistik;
        }

        /// <summary>
        /// Checks run in a fixed order: version, then duplicate row, then arguments, then the
        /// caching decision, then the insert. Because of this order, a missing version or an
        /// existing row is reported even when checkResult is null.
        /// </summary>
        public async Task<CacheResultFromOnline> SaveDataToCache(ICommonHashData commonHashData, ICacheSavedData checkResult)
        {
            try
            {
                // Проверяем что вообще есть запись о такой вресии
                await CheckVersionAndThrowExcNotFoundWithLog(commonHashData.VersionInfo, "получении данных");

                // Ищем данные по связке <хеш ключей, версия мк, хеш файла>
                var checkResultFromDb = await _localDbOperation.OnlineMkResultCacheOperation.Any(
                    q => q.VersionInfo.Equals(commonHashData.VersionInfo)
                         && q.KeyHash.Equals(commonHashData.KeyHash) && q.FileHash.Equals(commonHashData.FileHash));

                if (checkResultFromDb)
                {
                    throw new DataAlreadyExistException("Данные по переданным ключам уже есть в такой связке в бд");
                }

                if (checkResult == null)
                {
                    throw new ArgumentException(
                        "Информация о результате проверки должна быть заполнена не пустыми данными");
                }

                if (string.IsNullOrEmpty(checkResult.CheckResult))
                {
                    throw new ArgumentException(
                        "Информация о результате проверки должна быть заполнена не пустыми данными");
                }

                // Example: if the result JSON is unparsable, this returns IsCacheEnabled false and
                // HasTechnicalError true, so the branch below records a refusal and returns
                // without inserting.
                var cacheEnableInfo = CheckThatNeedCollectToCache(checkResult.CheckResult);
                if (!cacheEnableInfo.IsCacheEnabled)
                {
                    // The refusal is recorded with both flags as text, for example
                    // "HasTechnicalError:True IsCacheEnabled:False".
                    _onlineMkProxyStatistik.CollectCacheSetHistory(
                        false,
                        $"{nameof(cacheEnableInfo.HasTechnicalError)}:{cacheEnableInfo.HasTechnicalError} {nameof(cacheEnableInfo.IsCacheEnabled)}:{cacheEnableInfo.IsCacheEnabled}");
                    _logger.LogWarning(
                        $"Необходимость сохранять данные в кеш для пачки с id [{checkResult.IdOfCheck}] отключена!");

                    return cacheEnableInfo;
                }

                _onlineMkProxyStatistik.CollectCacheSetHistory(true);

                // Сохраняем данные в базу
                await _localDbOperation.OnlineMkResultCacheOperation.Insert(
                    new OnlineMkResultCache
                        {
                            DateOfAdd = DateTime.Now, // Ставим точную дату добавления
                            FileHash = commonHashData.FileHash,
                            KeyHash = commonHashData.KeyHash,

                            // Ставим актуальную (в момент проверки чел версию)
                            VersionInfo = commonHashData.VersionInfo,

                            // Сохраняем строку json
                            OnlineMkCheckResult = checkResult.CheckResult,

                            // Сохраняем Guid от мк унана сайте для удобства проверки в БД
                            IdOnlineCheck = checkResult.IdOfCheck.ToString(),
                            CommonHash = commonHashData.CommonHash
                        });

                _logger.LogTrace("Данные для хеша ключей [" + commonHashData.KeyHash + "] добавлены в кеш");

                // IsCacheEnabled is true on this path, so callers can tell a stored result from a
                // skipped one by the same returned object.
                return cacheEnableInfo;
            }
            catch (VersionNotSaveLocalException)
            {
                // These two exception types propagate without a log entry, while any other
                // exception is logged by the last catch before being rethrown.
                throw;
            }
            catch (DataAlreadyExistException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при сохранении данных в кеш!");
                throw;
            }
        }

        /// <summary>
        /// Пробует достать результат проверки переданных ключей на онлайн мк в прошлый раз
        /// </summary>
        /// <param name="commonHashData">Информация о ключах хеша</param>
        /// <returns>Успешно или неуспешно получены данные</returns>
        public async Task<(bool, ICacheSavedData)> TryGetDataFromHash(ICommonHashData commonHashData)
        {
            // This stays null on every miss or failure, so callers get (false, null) whenever the
            // flag is false.
            ICacheSavedData checkResult = null;
            try
            {
                // Ищем данные по связке <хеш ключей, версия мк, хеш файла>
                var checkResultFromDb = await _localDbOperation.OnlineMkResultCacheOperation.GetFirstWhere(
                    q => q.VersionInfo.Equals(commonHashData.VersionInfo)
                    && q.KeyHash.Equals(commonHashData.KeyHash) && q.FileHash.Equals(commonHashData.FileHash));

                if (checkResultFromDb == null)
                {
                    return (false, checkResult);
                }

                // A matching row whose result string is empty counts as a miss.
                if (string.IsNullOrEmpty(checkResultFromDb.OnlineMkCheckResult))
                {
                    return (false, checkResult);
                }

                // Отдаём наружу полученные данные
                checkResult = new CacheSavedData
                                  {
                                      CheckResult = checkResultFromDb.OnlineMkCheckResult,
                                      IdOfCheck = Guid.Parse(checkResultFromDb.IdOnlineCheck)
                                  };

                return (true, checkResult);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при попытке получить данные о хеше из БД!");
                // Any exception is logged and turned into a miss instead of being propagated. This
                // includes Guid.Parse rejecting a stored IdOnlineCheck that is not a valid GUID.
                return (false, checkResult);
            }
        }

        public async Task SaveVersionInfoToHistory(string version, DateTime dateOfUpdate)
        {
            try
            {
                // The lookup ignores case, so saving "1.2.a" after "1.2.A" is rejected as a
                // duplicate.
                if (await CheckVersionExistLocal(version))
                {
                    throw new VersionAlreadyExistException("Данные о версии уже записаны в базу данных [" + version + "]");
                }

                await _localDbOperation.VersionHistoryOperation.Insert(
                    new VersionHistory { DateOfVersionUpdate = dateOfUpdate, Version = version });
                _logger.LogInformation($"Данные о версии сохранены локально [{version}/{dateOfUpdate:g}]");
            }
            catch (VersionAlreadyExistException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при сохранение данных о версии локально!");
                throw;
            }
        }

        /// <summary>
        /// Public form of the same case-ignoring lookup, with error logging added.
        /// </summary>
        public async Task<bool> CheckVersionLocal(string version)
        {
            try
            {
                return await CheckVersionExistLocal(version);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при проверке версии на локали!");
                throw;
            }
        }

        public async Task DeleteNotEqualsVersionLocal(string mkOnlineVersion)
        {
            // Deletion and its log lines are skipped when the history is empty or holds only the
            // given version. This check uses Equals rather than the lowercased match used by
            // CheckVersionExistLocal.
            if (
                !await _localDbOperation.VersionHistoryOperation.Any(q => !q.Version.Equals(mkOnlineVersion)))
            {
                return;
            }

            _logger.LogInformation("Удаляем данные о результатах проверок НЕ по версии " + mkOnlineVersion);

            // What counts as old data, and how it is removed, is decided by the operations object
            // from mkOnlineVersion.
            _localDbOperation.VersionHistoryOperation.DeleteOldVersionCheck(mkOnlineVersion);

            _logger.LogInformation("Удаление завершено!");
        }

        public CacheResultFromOnline CheckThatNeedCollectToCache(string onlineMkResultObject)
        {
            try
            {
                // Only the EnableCache and HasTechnicalError flags of the base result type are
                // read from the JSON.
                var globalCheckResult =
                    JsonSerializerHelper.JsonDeserialize<OnlineMkResultDtoBase>(onlineMkResultObject);

                // A null result from the helper is treated as a technical error, with caching
                // turned off.
                if (globalCheckResult == null)
                {
                    return new CacheResultFromOnline { IsCacheEnabled = false, HasTechnicalError = true };
                }

                return new CacheResultFromOnline
                           {
                               HasTechnicalError = globalCheckResult.HasTechnicalError,
                               IsCacheEnabled = globalCheckResult.EnableCache
                           }; 
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при проверке необходимости сохранять данные в кеш!");
                // Parse failures give the same disabled, technical-error answer, so
                // SaveDataToCache stores nothing instead of failing.
                return new CacheResultFromOnline { IsCacheEnabled = false, HasTechnicalError = true };
            }
        }

        /// <summary>
        /// Matches ignoring case, so "1.2.A" matches "1.2.a".
        /// </summary>
        private Task<bool> CheckVersionExistLocal(string mkOnlineVersion)
        {
            return _localDbOperation.VersionHistoryOperation.Any(
                q => q.Version.ToLower() == mkOnlineVersion.ToLower());
        }

        /// <summary>
        /// The from text names the calling operation inside the error message; SaveDataToCache
        /// passes its own phrase.
        /// </summary>
        private async Task CheckVersionAndThrowExcNotFoundWithLog(string mkOnlineVersion, string from)
        {
            if (!await CheckVersionExistLocal(mkOnlineVersion))
            {
                ThrowVersionNotFound(mkOnlineVersion, from);
            }
        }

        private void ThrowVersionNotFound(string mkOnlineVersion, string errorSource)
        {
            var excMessage = "При [" + errorSource + "]. Верия " + mkOnlineVersion
                             + " не найдена в базе данных, хотя должна быть там! ";

            _logger.LogError(excMessage);

            // The exception is logged here. It then reaches SaveDataToCache's general catch, which
            // logs it and rethrows it.
            throw new System.Data.VersionNotFoundException(excMessage);
        }
    }
}
