/*
 * Sends data to an online checking service and reads its results over HTTP, turning responses into
 * typed results or exceptions. Each public method runs its work through
 * `_apiCommonOperator.CollectOrRethrowException` and makes each request through
 * `_onlineMkAuthService.OperateServerWithAuthRetry`, which supplies the client. A successful body
 * is deserialized and returned, and every outcome is reported to the statistics service through
 * `CollectStat`. `SendToValidate` uploads a batch and returns a message id. `GetValidateResult`
 * polls for that id's result up to a configured number of attempts, pausing between them.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ApiContract.Common.Model;
using Helper.Static.Common.Models;
using Helper.Static.Common.Network;
using Helper.Static.Common.Serialization;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using OnlineFc.Contract.Response;
using OnlineMkProxy.Api.Constants;
using OnlineMkProxy.Api.Interfaces;
using OnlineMkProxy.Api.Interfaces.Exc;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Exc;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.CommonInterfaces.Services;
using OnlineMkProxy.Config.Interfaces;

namespace OnlineMkProxy.Api
{
    /// <summary>
    /// Класс для работы с API онлайн мк
    /// </summary>
    public class OnlineMkApiProxy : IOnlineMkApiProxy
    {
        /// <summary>
        /// Логгер
        /// </summary>
        private readonly ILogger<OnlineMkApiProxy> _logger;

        /// <summary>
        /// Конфигурация
        /// </summary>
        private readonly IOnlineMkProxyCommonConfig _onlineMkProxyCommonConfig;

        /// <summary>
        /// Сервис для работы с аутентификацией
        /// </summary>
        private readonly IOnlineMkAuthService _onlineMkAuthService;

        /// <summary>
        /// Сервис для сборки статистики
        /// </summary>
        private readonly IOnlineMkProxyStatistik _onlineMkProxyStatistik;

        /// <summary>
        /// Оператор работы с API для сбора статистики
        /// </summary>
        private readonly IApiCommonOperator _apiCommonOperator;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="onlineMkProxyCommonConfig">Конфигурация</param>
        /// <param name="logger">Логгер</param>
        /// <param name="onlineMkAuthService">Сервис для работы с аутентификацией</param>
        /// <param name="onlineMkProxyStatistik">Сервис для сбора статистики</param>
        /// <param name="apiCommonOperator">Оператор работы с API для сбора статистики</param>
        public OnlineMkApiProxy(IOnlineMkProxyCommonConfig onlineMkProxyCommonConfig, ILogger<OnlineMkApiProxy> logger, IOnlineMkAuthService onlineMkAuthService, IOnlineMkProxyStatistik onlineMkProxyStatistik, IApiCommonOperator apiCommonOperator)
        {
            _onlineMkProxyCommonConfig = onlineMkProxyCommonConfig;
            _logger = logger;
            _onlineMkAuthService = onlineMkAuthService;
            _onlineMkProxyStatistik = onlineMkProxyStatistik;
            _apiCommonOperator = apiCommonOperator;
        }

        /// <inheritdoc cref="IOnlineMkApiProxy.GetFcVersion"/>
        public Task<VersionInfoResponse> GetFcVersion()
        {
            // The message passed here goes to the common operator; which exceptions reach the
            // caller unchanged is decided there, not in this method.
            return _apiCommonOperator.CollectOrRethrowException("Неожиданная ошибка при получении данных из OnlineMK", async () =>
            {
                // One request with no local retry loop; any retry on authentication happens inside
                // `OperateServerWithAuthRetry`.
                var res = await _onlineMkAuthService.OperateServerWithAuthRetry((client) => client.GetHttpStringResult(ApiPartConstants.GetFcVersion));
                if (res.StatusCode.IsGoodHttpCode())
                {
                    var contentString = res.StringOfResult;
                    var result = JsonSerializerHelper.JsonDeserialize<VersionInfoResponse>(contentString);
                    CollectStat(ApiPartConstants.GetFcVersion, res.StatusCode, result);
                    return result;
                }

                // The failure path uses the overload that parses the body itself and logs parse
                // errors, so a non-JSON error body still lets the status-specific exceptions below
                // be thrown.
                CollectStat(ApiPartConstants.GetFcVersion, res);
                // Among client errors only 404 gets its own exception; other 4xx codes fall
                // through to the generic exception. For example, 401 ends in
                // `VersionGettingException` with the code and body text.
                if (res.StatusCode.IsClientError())
                {
                    if (res.StatusCode == HttpStatusCode.NotFound)
                    {
                        throw new VersionNotInstalledOnServerException("Версия не установлена на сервере, дальнейшая проверка не возможна!");
                    }
                }

                if (res.StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    throw new ServiceUnavailableException("На текущий момент сервис не доступен.", res.StringOfResult);
                }

                throw new VersionGettingException($"Ошибка при работе с api. Код ошибки [{res.StatusCode}] с текстом [{res.StringOfResult}]");
            });
        }

        /// <inheritdoc cref="IOnlineMkApiProxy.GetValidateResult(Guid)"/>
        public Task<string> GetValidateResult(Guid idDocBatch)
        {
            return _apiCommonOperator.CollectOrRethrowException("Неожиданная ошибка при получении данных из OnlineMK", async () =>
            {
                // The attempt budget comes from config. If it is zero or negative the loop body
                // never runs and the method goes straight to `OutOfCountBeforeGetResultException`.
                var getResultTryingCount = _onlineMkProxyCommonConfig.OnlineMkConnectionSettings.CountOfTryGetResult;
                // Set just before the successful body is deserialized, so an exception while
                // parsing or reading a good response is rethrown by the general catch instead of
                // being retried.
                var isSuccesResult = false;

                while (getResultTryingCount > 0)
                {
                    try
                    {
                        // The counter drops before the request, so logs show the remaining count.
                        // With `CountOfTryGetResult` = 5, a failure on the first attempt logs "[4]
                        // of [5]".
                        getResultTryingCount--;
                        var res = await _onlineMkAuthService.OperateServerWithAuthRetry(client => client.GetHttpStringResult($"{ApiPartConstants.GetResult}?messageId={idDocBatch}"));

                        if (res.StatusCode.IsGoodHttpCode())
                        {
                            isSuccesResult = true;
                            var contentString = res.StringOfResult;
                            var result = JsonSerializerHelper.JsonDeserialize<CheckResultResponse>(contentString);
                            CollectStat(ApiPartConstants.GetResult, res.StatusCode, result);
                            return result.Result;
                        }

                        // Server errors are always recorded and logged, and polling continues
                        // after the pause.
                        if (res.StatusCode.IsServerError())
                        {
                            CollectStat(ApiPartConstants.GetResult, res);
                            _logger.LogWarning($"Сервер вернул ошибочный код [{res.StatusCode}] [{res.StringOfResult}], запрашиваем данные дальше");
                        }
                        else if (getResultTryingCount % 2 == 0)
                        {
                            // Other non-success codes are recorded only when the remaining count
                            // is even. With 5 attempts, that is after the 1st, 3rd and 5th
                            // attempts (remaining 4, 2, 0), which thins repeated not-ready
                            // responses in the statistics.
                            CollectStat(ApiPartConstants.GetResult, res);
                        }
                        
                        // A 400 means the id itself was rejected, so polling stops. The
                        // `ArgumentException` is caught below and rethrown, not counted as a
                        // failed attempt. Its statistic is recorded only if the even-count branch
                        // above ran.
                        if (res.StatusCode == HttpStatusCode.BadRequest)
                        {
                            throw new ArgumentException($"Данные для поиска переданны не корректно [{res.StringOfResult}] [{idDocBatch}]");
                        }

                        // Waits `TimeBtwReqRes` before the next attempt. The wait also runs after
                        // the last attempt, before the loop exits and the out-of-attempts
                        // exception is thrown.
                        Thread.Sleep(_onlineMkProxyCommonConfig.OnlineMkConnectionSettings.TimeBtwReqRes);
                    }
                    catch (InternetNotExistException)
                    {
                        // This and the next four catch blocks end polling at once for
                        // connectivity, access, authentication and bad-argument errors. These
                        // types must stay ahead of the general `Exception` catch, or they would be
                        // retried.
                        throw;
                    }
                    catch (WebException)
                    {
                        throw;
                    }
                    catch (UserHasAccessDeniedException)
                    {
                        throw;
                    }
                    catch (AuthFailedException)
                    {
                        throw;
                    }
                    catch (ArgumentException)
                    {
                        throw;
                    }
                    catch (Exception expWhileGetResult)
                    {
                        // Any other exception uses up one attempt and is logged with the remaining
                        // count. The loop then continues unless a good response had already been
                        // reached.
                        _logger.LogError(expWhileGetResult, $"Ошибка при получении данных из OnlineMK. Попытка [{getResultTryingCount}] из [{_onlineMkProxyCommonConfig.OnlineMkConnectionSettings.CountOfTryGetResult}]");
                        if (isSuccesResult)
                        {
                            throw; 
                        }
                    }
                }

                // Reached only when every attempt finished without a good response, a 400 or one
                // of the rethrown exceptions. The message includes the configured count and pause.
                throw new OutOfCountBeforeGetResultException($"Данные по результатам работы по id [{idDocBatch}] не найдены за отведенные попытки [{_onlineMkProxyCommonConfig.OnlineMkConnectionSettings.CountOfTryGetResult}] " +
                                                       $"[{_onlineMkProxyCommonConfig.OnlineMkConnectionSettings.TimeBtwReqRes}]", idDocBatch);
            });
        }

        /// <inheritdoc cref="IOnlineMkApiProxy.SendToValidate(Stream, long, string)"/>
        public Task<Guid> SendToValidate(Stream dateAboutBatch, long batchSize, string batchHash)
        {
            return _apiCommonOperator.CollectOrRethrowException("Неожиданная ошибка при получении данных из OnlineMK", async () =>
            {
                // The stream is rewound before each attempt when it supports seeking, so the body is
                // sent from its first byte even if it was read before.
                var res = await _onlineMkAuthService.OperateServerWithAuthRetry(client =>
                {
                    dateAboutBatch.SeekToBeginIfCan();
                    // Each attempt wraps the same stream in a new `StreamContent`. The URL depends
                    // on config and on whether a hash was given; see
                    // `GenerateValidateRequestString`.
                    return client.PostHttpWithStringResult(GenerateValidateRequestString(batchSize, batchHash),
                                                                new StreamContent(dateAboutBatch));
                });
                if (res.StatusCode.IsGoodHttpCode())
                {
                    var contentString = res.StringOfResult;
                    var eventWorkForSend = JsonSerializerHelper.JsonDeserialize<ResultUploadRespose>(contentString);
                    CollectStat(ApiPartConstants.SendToValidate, res.StatusCode, eventWorkForSend);
                    // The returned `MessageId` is the value later passed to `GetValidateResult` as
                    // `idDocBatch`.
                    return eventWorkForSend.MessageId;
                }

                // On failure the body is parsed as `ResponseBase` so its code reaches the
                // statistics. The status and raw body are then put into the thrown exception.
                CollectStat(ApiPartConstants.SendToValidate, res.StatusCode, JsonSerializerHelper.JsonDeserialize<ResponseBase>(res.StringOfResult));
                throw new Exception($"Ошибка при отправке запроса на проверку [{res.StatusCode}] [{res.StringOfResult}]");
            });
        }
        

        /// <summary>
        /// Собрать статистику
        /// </summary>
        /// <param name="path">Путь по которому осуществлялась работа</param>
        /// <param name="statusCode">Код ответа</param>
        /// <param name="responseBase">Объект при ответе с информацией (если есть)</param>
        private void CollectStat(string path, HttpStatusCode statusCode, ResponseBase responseBase)
        {
            // Records every call under `PartOfApiType.PrimaryChecker`, with the HTTP status as an
            // int. The service's own `Code` is passed as null when there is no response object,
            // for example when a deserialized body was null.
            _onlineMkProxyStatistik.CollectApiCode(PartOfApiType.PrimaryChecker, path, (int) statusCode, responseBase?.Code);
        }

        /// <summary>
        /// Собрать статистику
        /// </summary>
        /// <param name="path">Путь по которому осуществлялась работа</param>
        /// <param name="res">Результат работы по запросу</param>
        private void CollectStat(string path, HttpResult res)
        {
            try
            {
                // Parse or statistics failures are logged and swallowed here. This way the
                // caller's own status handling, and the exception it throws next, always runs.
                var errorContentObj = JsonSerializerHelper.JsonDeserialize<ResponseBase>(res.StringOfResult);
                CollectStat(path, res.StatusCode, errorContentObj);
            }
            catch (Exception exp)
            {
                _logger.LogError(exp, "Ошибка при сборе статистики!");
            }
        }

        /// <summary>
        /// Сгенерировать строку запроса для отправки запроса на проверки
        /// </summary>
        /// <param name="batchSize">Размер пачки</param>
        /// <param name="batchHash">Хеш пачки</param>
        /// <returns>Строка запроса</returns>
        private string GenerateValidateRequestString(long batchSize, string batchHash)
        {
            // With no test queue configured, the normal endpoint is used and the hash is added
            // only when present. For example, size 10 with an empty hash gives
            // `"{SendToValidate}?documentBatchSize=10"`.
            if (string.IsNullOrEmpty(_onlineMkProxyCommonConfig.OnlineMkConnectionSettings.TestQueueName))
            {
                if (string.IsNullOrEmpty(batchHash))
                {
                    return $"{ApiPartConstants.SendToValidate}?documentBatchSize={batchSize}";
                }

                return $"{ApiPartConstants.SendToValidate}?documentBatchSize={batchSize}&batchHash={batchHash}";
            }

            // A configured test queue switches to the custom-queue endpoint. Here `batchSize` and
            // `batchHash` are not sent at all; only the queue name is.
            return $"{ApiPartConstants.SendToValidateInCustomQueue}?nameOfQueue={_onlineMkProxyCommonConfig.OnlineMkConnectionSettings.TestQueueName}";
        }
    }
}
