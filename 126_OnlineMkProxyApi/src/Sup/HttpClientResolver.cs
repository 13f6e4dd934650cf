/*
 * Finds an HttpClient that can reach the service's auth test endpoint, then hands that one client,
 * with an optional bearer token, to every caller. GetActualHttpClient builds the client once under
 * a semaphore. When proxy settings are configured, only a client using them is tried. Otherwise a
 * direct client and a default client send the test request at the same time, and the first to
 * succeed is kept while the other is disposed. Each wait is bounded by a 25-second budget, and any
 * failure to get a working client ends in an InternetNotExistException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Helper.Static.Common.Network;
using Microsoft.Extensions.Logging;
using OnlineMkProxy.Api.Interfaces;
using OnlineMkProxy.Api.Sup.Dto;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Exc;
using OnlineMkProxy.Config.Interfaces;

namespace OnlineMkProxy.Api.Sup
{
    /// <inheritdoc />
    public class HttpClientResolver : IHttpClientResolver
    {
        private readonly ILogger<HttpClientResolver> _logger;
        private readonly IOnlineMkProxyCommonConfig _onlineMkProxyCommonConfig;
        /// <summary>
        /// The shared client stays null until a build succeeds and is only written while
        /// _clientLock is held.
        /// </summary>
        private HttpClient _httpClient;
        /// <summary>
        /// Lets one caller at a time into GetActualHttpClient, even across its awaits, so the
        /// client is built once and header changes do not interleave.
        /// </summary>
        private readonly SemaphoreSlim _clientLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Bounds each wait on a test request; in the race path the fallback only gets what remains
        /// of it.
        /// </summary>
        private readonly TimeSpan _timeWaitTask = TimeSpan.FromSeconds(25);


        /// <inheritdoc />
        public HttpClientResolver(IOnlineMkProxyCommonConfig onlineMkProxyCommonConfig, ILogger<HttpClientResolver> logger)
        {
            _onlineMkProxyCommonConfig = onlineMkProxyCommonConfig;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task<HttpClient> GetActualHttpClient(string authToken = null)
        {
            // There is no timeout here, so callers queue while a first build runs its checks.
            await _clientLock.WaitAsync();
            try
            {
                // A failed build throws before anything is stored, so the next call tries again.
                if (_httpClient == null)
                {
                    _httpClient = await GetActualHttpClientInternal();
                }

                // The header lives on the shared instance, so an empty token clears one set by an
                // earlier caller, and a given token applies to every request through this client
                // until the next call.
                if (string.IsNullOrEmpty(authToken))
                {
                    _httpClient.DefaultRequestHeaders.Authorization = null;
                    return _httpClient;
                }
                _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", authToken);
                return _httpClient;
            }
            finally
            {
                _clientLock.Release();
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _httpClient?.Dispose();
        }

        /// <exception cref="InternetNotExistException"></exception>
        private async Task<HttpClient> GetActualHttpClientInternal()
        {
            try
            {
                // If any proxy field is configured, only the proxy path is tried and the race
                // below is skipped.
                if (CheckThatCanUseSettingsProxy())
                {
                    return await CheckClientWithSetProxy();
                }

#pragma warning disable CA2213 // Disposable fields should be disposed
                // Both test requests are already in flight when this returns, so the stopwatch
                // measures only the waiting.
                var resTasks = GenerateTask();
#pragma warning restore CA2213 // Disposable fields should be disposed
                var timeOfCheck = new Stopwatch();
                timeOfCheck.Start();
                var resOfWaitFirst = await WaitFirstTaskOfList(resTasks);
                if (resOfWaitFirst.IsTaskComplete)
                {
                    return resOfWaitFirst.CheckClient;
                }
                // With one request started there is no fallback; a repeated dispose of the already
                // disposed client is absorbed by DisposeHttpClient.
                if (resTasks.Count == 1)
                {
                    DisposeHttpClient(resOfWaitFirst.CheckClient);

                    throw new InternetNotExistException(resOfWaitFirst.ResOfCheck?.Exception);
                }

                // The first finished request failed, so the one with a different task Id becomes
                // the fallback.
                var taskThatNotCompleteYet = resTasks.FirstOrDefault(q => q.CheckTask.Id != resOfWaitFirst.ResOfCheck.TaskId);

                if (taskThatNotCompleteYet == null)
                {
                    throw new InternetNotExistException("При попытке проверить, что есть задачи помимо выполненной они были не найдены!");
                }

                // The fallback gets only the rest of the 25-second budget: if the first failed
                // after 10 s, it gets 15 s; after 25 s the wait is skipped and only its current
                // state counts.
                if (timeOfCheck.Elapsed < _timeWaitTask)
                {
                    var waitTimeSpan = _timeWaitTask - timeOfCheck.Elapsed;
                    if (!taskThatNotCompleteYet.CheckTask.Wait(waitTimeSpan))
                    {
                        throw new InternetNotExistException(resOfWaitFirst.ResOfCheck.Exception);
                    }
                }

                // This is also reached when the wait was skipped, so a fallback that is still
                // pending counts as no connection.
                if (!taskThatNotCompleteYet.CheckTask.IsCompleted)
                {
                    throw new InternetNotExistException(resOfWaitFirst.ResOfCheck.Exception);
                }

                var materializeResult = await MaterializeTask(taskThatNotCompleteYet.CheckTask);

                if (!materializeResult.IsCompletedCheckStatus)
                {
                    DisposeHttpClient(taskThatNotCompleteYet.CheckClient);
                    throw new InternetNotExistException(materializeResult.Exception);
                }

                _logger.LogInformation($"Будет использован клиент типа [{taskThatNotCompleteYet.ClientType}]");
                return taskThatNotCompleteYet.CheckClient;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при проверке клиента!");
                throw new InternetNotExistException(e);
            }
        }

        /// <summary>
        /// Blocks the thread in Task.WaitAny for up to the budget, then inspects whichever request
        /// finished first, whether it succeeded or not.
        /// </summary>
        private async Task<CheckTaskResult> WaitFirstTaskOfList(List<CheckStartData> taskInfo)
        {
            var taskArray = taskInfo.Select(q => q.CheckTask).Cast<Task>().ToArray();
            var checkAny = Task.WaitAny(taskArray, _timeWaitTask);
            if (checkAny == -1)
            {
                throw new InternetNotExistException($"Переданные задачи на пингование не были выполнены за [{_timeWaitTask}]");
            }

            // taskArray was built from taskInfo in the same order, so the WaitAny index selects
            // the matching entry.
            var taskThatComplete = taskInfo[checkAny];
            var materializeResult = await MaterializeTask(taskThatComplete.CheckTask);
            if (materializeResult.IsCompletedCheckStatus)
            {
                // On success the other client is disposed even if its request is still running.
                if (taskArray.Length != 1)
                {
                    var clientToDispose = taskInfo.FirstOrDefault(q => q.CheckTask.Id != materializeResult.TaskId);
                    DisposeHttpClient(clientToDispose?.CheckClient);
                }

                _logger.LogInformation($"Будет использован клиент типа [{taskThatComplete.ClientType}]");

                return new CheckTaskResult()
                {
                    CheckClient = taskThatComplete.CheckClient,
                    IsTaskComplete = true,
                    ResOfCheck = materializeResult
                };
            }

            // The failed client is disposed but still returned, so the caller can tell which task
            // finished.
            DisposeHttpClient(taskThatComplete.CheckClient);
            return new CheckTaskResult()
            {
                CheckClient = taskThatComplete.CheckClient,
                IsTaskComplete = false,
                ResOfCheck = materializeResult
            };
        }

        /// <summary>
        /// Starts the test request on a direct client and on a default client; the direct one is
        /// listed first when both start.
        /// </summary>
        private List<CheckStartData> GenerateTask()
        {
            var clientWithOutProxy = GenerateHttpClientWithOutProxy();
            var defaultHttpClient = GetDefaultHttpClient();

            var withOutProxyRes = CheckHttpClient(clientWithOutProxy);
            var withProxyRes = CheckHttpClient(defaultHttpClient);

            withOutProxyRes.ClientType = ClientType.WithOutProxy;
            withProxyRes.ClientType = ClientType.WithStandardProxy;

            var resTasks = new List<CheckStartData>(2);
            // A request that could not start is left out, so the list holds one or two entries.
            if (withOutProxyRes.StartChecking)
            {
                resTasks.Add(withOutProxyRes);
            }
            if (withProxyRes.StartChecking)
            {
                resTasks.Add(withProxyRes);
            }

            // If neither request started, both start exceptions are kept in one
            // AggregateException.
            if (!resTasks.Any())
            {
                throw new InternetNotExistException(
                    new AggregateException(new List<Exception>()
                    {
                        withOutProxyRes.Exception,
                        withProxyRes.Exception
                    }));
            }

            return resTasks;
        }

        /// <summary>
        /// This runs only when proxy settings exist; it has no fallback, so any failure ends the
        /// build.
        /// </summary>
        private async Task<HttpClient> CheckClientWithSetProxy()
        {
            var httpClient = new HttpClient(GetClientHandlerWithSetProxySettings());
            var checkRes = CheckHttpClient(httpClient);
            if (!checkRes.StartChecking)
            {
                throw new InternetNotExistException("При проверке доступности интернета по ссылке произошла ошибка при попытке работы через проксю.", checkRes.Exception);
            }

            var isAnswerCome = checkRes.CheckTask.Wait(_timeWaitTask);
            if (!isAnswerCome)
            {
                throw new InternetNotExistException($"С переданными настройками проксирования не может быть выполнена проверка доступности за [{_timeWaitTask}]!");
            }

            var materializeResult = await MaterializeTask(checkRes.CheckTask);
            if (materializeResult.IsCompletedCheckStatus)
            {
                _logger.LogInformation("Будут использованы переданные настройки проксирования!");
                return httpClient;
            }

            DisposeHttpClient(httpClient);
            throw new InternetNotExistException(materializeResult.Exception);
        }

        /// <summary>
        /// Turns a request into a result instead of an exception: a null, unfinished or faulted
        /// task, or a status rejected by IsGoodHttpCode, gives IsCompletedCheckStatus false with
        /// the exception attached.
        /// </summary>
        private async Task<InfoAboutCheckResult> MaterializeTask(Task<HttpResponseMessage> taskInfo)
        {
            try
            {
                if (taskInfo == null)
                {
                    throw new ArgumentException("Переданная задача пустая");
                }

                if (!taskInfo.IsCompleted)
                {
                    throw new ArgumentException("Переданная таска еще не завершилась!");
                }

                // The task has already completed, so this does not wait; it rethrows a request
                // failure, and the response is disposed when the method returns.
                using var res = await taskInfo;

                if (!res.StatusCode.IsGoodHttpCode())
                {
                    var mes = await res.Content.ReadAsStringAsync();
                    throw new Exception($"Статус код результат проверки не нормален [{(int)res.StatusCode}" +
                                        $"/{res.StatusCode}] текст результат при этом [{mes}]");
                }

                return new InfoAboutCheckResult()
                {
                    IsCompletedCheckStatus = true,
                    TaskId = taskInfo.Id
                };
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при проверке статуса подключения!");
                // TaskId becomes 0 only when no task was passed.
                return new InfoAboutCheckResult()
                {
                    Exception = e,
                    IsCompletedCheckStatus = false,
                    TaskId = taskInfo?.Id ?? 0
                };
            }
        }

        /// <summary>
        /// Returns true as soon as any of login, password or URL is set; a login alone is enough,
        /// and the proxy address then comes from the system proxy.
        /// </summary>
        private bool CheckThatCanUseSettingsProxy()
        {
            if (_onlineMkProxyCommonConfig.ProxySettings == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(_onlineMkProxyCommonConfig.ProxySettings.Login)
                && string.IsNullOrEmpty(_onlineMkProxyCommonConfig.ProxySettings.Password)
                && string.IsNullOrEmpty(_onlineMkProxyCommonConfig.ProxySettings.Url))
            {
                return false;
            }
            return true;
        }

        private CheckStartData CheckHttpClient(HttpClient client)
        {
            try
            {
                // BaseAddress and Timeout must be set before the first request; the relative test
                // path resolves against BaseAddress.
                client.BaseAddress = new Uri(_onlineMkProxyCommonConfig.OnlineMkConnectionSettings.ServiceConnectionAddress);
                client.Timeout = _onlineMkProxyCommonConfig.OnlineMkConnectionSettings.TimeOut;

                // The request is not awaited: it runs on while its task goes to the caller.
                var checkRes = client.GetAsync(Constants.ApiPartConstants.AuthTestMethod);

                return new CheckStartData()
                {
                    CheckTask = checkRes,
                    StartChecking = true,
                    CheckClient = client
                };
            }
            catch (Exception e)
            {
                // Failures while configuring or starting, such as an invalid service address, are
                // returned rather than thrown, with no client attached.
                _logger.LogError(e, "Ошибка при обработке запроса!");
                return new CheckStartData()
                {
                    StartChecking = false,
                    Exception = e
                };
            }
        }

        private HttpClient GenerateHttpClientWithOutProxy()
        {
            // With UseProxy false, the client connects directly and ignores any system proxy.
            return new HttpClient(new HttpClientHandler { UseProxy = false });
        }
        private HttpClient GetDefaultHttpClient()
        {
            // A default handler follows the system proxy settings, which gives the second route in
            // the race.
            return new HttpClient();
        }

        private HttpClientHandler GetClientHandlerWithSetProxySettings()
        {
            _logger.LogInformation($"Будет использован прокси [{_onlineMkProxyCommonConfig.ProxySettings.Url}" +
                                   $"/{_onlineMkProxyCommonConfig.ProxySettings.Login}" +
                                   $"/{GetStarProxyPassword()}]!");

            var webProxyHandler = new WebProxy();

            var defSysProxy = WebRequest.GetSystemWebProxy();
            var uri = new Uri(_onlineMkProxyCommonConfig.OnlineMkConnectionSettings.ServiceConnectionAddress);

            // Without a configured URL, the system proxy is asked which proxy it would use for the
            // service address.
            webProxyHandler.Address =
                !string.IsNullOrEmpty(_onlineMkProxyCommonConfig.ProxySettings.Url) ?
                    new Uri(_onlineMkProxyCommonConfig.ProxySettings.Url) : defSysProxy.GetProxy(uri);


            // A login or a password alone is enough to use the configured credentials; otherwise
            // the system proxy's credentials are used.
            if (!string.IsNullOrEmpty(_onlineMkProxyCommonConfig.ProxySettings.Login)
                                        || !string.IsNullOrEmpty(_onlineMkProxyCommonConfig.ProxySettings.Password))
            {
                webProxyHandler.Credentials = new NetworkCredential(
                    _onlineMkProxyCommonConfig.ProxySettings.Login,
                    _onlineMkProxyCommonConfig.ProxySettings.Password);
            }
            else
            {
                webProxyHandler.Credentials = defSysProxy.Credentials;
            }


            var httpProxyHandler = new HttpClientHandler()
            {
                UseProxy = true,
                Proxy = webProxyHandler
            };

            return httpProxyHandler;
        }

        /// <summary>
        /// Null is ignored and exceptions from Dispose are swallowed, so cleanup never replaces the
        /// error being reported.
        /// </summary>
        private void DisposeHttpClient(HttpClient clientToDispose)
        {
            try
            {
                clientToDispose?.Dispose();
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                // Exception ignore
            }
        }

        /// <summary>
        /// Masks the proxy password for logging: a 6-character password becomes its first character
        /// plus five asterisks, an empty one gives an empty string, and a 1-character one is
        /// returned as is.
        /// </summary>
        private string GetStarProxyPassword()
        {
            if (string.IsNullOrEmpty(_onlineMkProxyCommonConfig.ProxySettings.Password))
            {
                return string.Empty;
            }
            if (_onlineMkProxyCommonConfig.ProxySettings.Password.Length == 1)
            {
                return _onlineMkProxyCommonConfig.ProxySettings.Password;
            }

            return _onlineMkProxyCommonConfig.ProxySettings.Password.Substring(0, 1) +
                   new string('*', _onlineMkProxyCommonConfig.ProxySettings.Password.Length - 1);
        }
    }
}
