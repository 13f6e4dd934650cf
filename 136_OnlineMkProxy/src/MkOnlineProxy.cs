/*
 * Fronts the online checking service: InitMkProxy must run once to set up the local database and
 * statistics before checks or auth updates are accepted, and the _isDbInit flag holds that state.
 * Each public operation runs its work as a delegate passed to the injected exception handler under
 * a string key. Checks go to the operation executor and are timed, logged and reported to the
 * statistics service. Auth updates go to the auth service after the list is validated.
 * Availability is probed by requesting the auth test path over the resolved HTTP client.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Helper.Static.Common.Network;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Api.Interfaces;
using OnlineMkProxy.CommonInterfaces;
using OnlineMkProxy.CommonInterfaces.Services;
using OnlineMkProxy.Db.Abstr.Interfaces;
using OnlineMkProxy.Interfaces.Base;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;
using OnlineMkProxy.InternalInterface;

namespace OnlineMkProxy
{
    public class MkOnlineProxy : IMkOnlineProxy
    {
        private readonly ILogger<MkOnlineProxy> _logger;
        private readonly IOnlineMkAuthService _authService;
        private readonly ILocalDbOperation _localDbOperation;
        private readonly IMkProxyExceptionHandler _proxyExceptionHandler;
        private readonly IMkOnlineProxyFcOperationExec _executeFcOperation;
        private readonly IOnlineMkProxyStatistik _onlineMkProxyStatistik;
        private readonly IHttpClientResolver _httpClientResolver;
        /// <summary>
        /// Set only after both database and statistics initialisation succeed; read by CheckDbInit
        /// and IsProxyInit.
        /// </summary>
        private bool _isDbInit = false;

        public MkOnlineProxy(ILogger<MkOnlineProxy> logger, IOnlineMkAuthService authService, ILocalDbOperation localDbOperation, IMkOnlineProxyFcOperationExec executeFcOperation, IOnlineMkProxyStatistik onlineMkProxyStatistik, IMkProxyExceptionHandler proxyExceptionHandler, IHttpClientResolver httpClientResolver)
        {
            _logger = logger;
            _authService = authService;
            _localDbOperation = localDbOperation;
            _executeFcOperation = executeFcOperation;
            _onlineMkProxyStatistik = onlineMkProxyStatistik;
            _proxyExceptionHandler = proxyExceptionHandler;
            _httpClientResolver = httpClientResolver;
        }

        public bool IsProxyInit => _isDbInit;

        public async Task InitMkProxy()
        {
            try
            {
                // A second call throws here, and that exception also passes through the catch
                // below, so it is recorded under "init" and logged like any other initialisation
                // failure.
                if (_isDbInit)
                {
                    throw new System.ArgumentException("Не имеет смысла повторно вызывать инициализацию");
                }

                // The database is initialised before statistics, and if either step throws the
                // flag stays false, so InitMkProxy can be called again.
                _localDbOperation.InitDataBase();
                await _onlineMkProxyStatistik.InitStatInfo();
                _isDbInit = true;
            }
            catch (System.Exception ex)
            {
                await _onlineMkProxyStatistik.CollectException(ex, "init");
                _logger.LogError(ex, "Ошибка при инициализации прокси!");
                throw;
            }
        }

        /*
         * Метод позволяющий перезагрузить информацию по авторизации из вне и кеш существующий не восстанавлиает
         */
        public async Task<IResultBase> UpdateAuthInfo(List<IAuthParams> authParams)
        {
            // The delegate returns null because an auth update has no result of its own; any
            // exception from MakeAuthUpdate is thrown inside the handler's delegate.
            return await _proxyExceptionHandler.ProcessException("auth", async () =>
            {
                await MakeAuthUpdate(authParams);
                return null;
            });
        }

        //Реальная работа с выполнением операции и получение от него результата
        public Task<IValidResult> ExecuteFcOperation(FcOperationType operationType, IEnumerable<Document> docToValidateInfo, CheckersSettings bathCheckersSettings = null)
        {
            return _proxyExceptionHandler.ProcessException("checkAddressAvailable", async () =>
            {
                // The init check runs inside the handler's delegate, so a call made before
                // InitMkProxy raises its exception there.
                CheckDbInit();
                // The stopwatch spans only the executor call, so the logged and collected times
                // leave out the handler and the init check.
                var stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Start();
                var workResult = await _executeFcOperation.ExecuteFcOperation(operationType, docToValidateInfo, bathCheckersSettings);
                stopWatch.Stop();
                _logger.LogInformation($"Время проверки [{stopWatch.Elapsed}]." +
                    $" Результат работы по методу [{operationType}]." +
                    $" Идентификатор проверки на Онлайн [{workResult.ValidationId}]" +
                    $" источник данных [{workResult.ValidResultDesc}]" +
                    $" текст ошибки [{workResult.ErrorText}]"
                );
                // Statistics receive the elapsed time together with the operation type, the result
                // source description and the validation id of this check.
                await _onlineMkProxyStatistik.CollectStatusOfWorkAndTime(stopWatch.Elapsed, operationType, workResult.ValidResultDesc, workResult.ValidationId);
                return workResult;
            });
        }

        //проверка достуаности онлайн мк сервиса
        public async Task<bool> CheckMkOnlineAvailable()
        {//null - значит ошибок вообще не возникло
            // Returns true only when the handler's result is null. The delegate yields null for an
            // HTTP 200 reply and a new ValidResult for any other status code, so any non-200 reply
            // counts as unavailable.
            return await _proxyExceptionHandler.ProcessException("checkAddressAvailable", async () =>
            {
                var httpClient = await _httpClientResolver.GetActualHttpClient(null);
                var checkConRes = await httpClient.GetHttpStringResultAsync(Api.Constants.ApiPartConstants.AuthTestMethod);
                return checkConRes.StatusCode == System.Net.HttpStatusCode.OK ? null : new Model.ValidResult();
            }) == null;
        }

        private void CheckDbInit()
        {
            if (!_isDbInit)
            {
                throw new System.Exception("Необходимо проинициализировать программу методом [InitMkProxy]");
            }
        }

        private async Task MakeAuthUpdate(List<IAuthParams> authParams)
        {
            // Auth updates are refused until InitMkProxy has completed.
            CheckDbInit();
            // The null test must come before ToList, which would fail on a null list; null input
            // and an empty list both raise the same ArgumentException.
            if (authParams == null)
            {
                throw new System.ArgumentException("Переданы пустые авторизационные параметры authParams");
            }

            if (authParams.ToList().Count == 0)
            {
                throw new System.ArgumentException("Переданы пустые авторизационные параметры authParams");
            }

            await _authService.SetAndCheckAuthParams(authParams);
        }
    }
}
