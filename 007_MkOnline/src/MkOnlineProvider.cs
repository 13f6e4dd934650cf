/*
 * Implements the online checker by delegating to the online proxy and translating its results into
 * the application's result model. Extract, Validate and ExtractWithValidate each send the batch's
 * documents and checker settings with a different operation type through TryExecute. TryExecute
 * caps the wait at 30 seconds and turns timeouts and exceptions into fixed bad results. Init sets
 * the SQLite native provider and starts proxy initialisation, and IsMkInit reports the proxy's own
 * flag.
 */
using System;
using System.Threading.Tasks;
using Helper.Static.Common;
using Microsoft.Extensions.Logging;
using MK.Interface;
using MK.Interface.Models;
using MK.Interface.Models.Enums;
using MK.Interface.Models.Impl;
using MK.Interface.Models.Result;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Interfaces.Base;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;
using OnlineMkProxy.CommonInterfaces.Impl;
using System.Collections.Generic;
using OnlineMkProxy.CommonInterfaces;
using ProxyValidResultSrc = OnlineMkProxy.CommonInterfaces.BaseTypes.Enums.ValidResultSrc;


namespace Mk.Online
{
    public class MkOnlineProvider : IMkOnline
    {
        private readonly IMkOnlineProxy _mkOnlineProxy;
        private readonly ILogger<MkOnlineProvider> _logger; 
        private readonly IOnlineMkProxyCommonConfig _onlineMkProxyCommonConfig;

        public MkOnlineProvider(IMkOnlineProxy mkOnlineProxy, ILogger<MkOnlineProvider> logger, IOnlineMkProxyCommonConfig onlineMkProxyCommonConfig)
        {
            _mkOnlineProxy = mkOnlineProxy;
            _logger = logger;
            _onlineMkProxyCommonConfig = onlineMkProxyCommonConfig;
        }

        public bool IsMkInit => _mkOnlineProxy.IsProxyInit;

        public MkType TypeOf => MkType.Online;
        public Task Init()
        {
            try
            {
                _logger.LogInformation($"Настройки для МК-Онлайн [{_onlineMkProxyCommonConfig.TypeToString()}]");
                // SQLitePCL needs a provider to be set before any SQLite call, so this runs before
                // InitMkProxy.
                SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
                // The task is returned without being awaited. The catch therefore sees only
                // exceptions thrown synchronously, and a fault inside the task reaches the caller
                // instead.
                return _mkOnlineProxy.InitMkProxy();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при инициализации прокси к Мк-Онлайн!");
                throw;
            }
        }

        public Task<IResult> Extract(IDocumentBatch documentBatch)
        {
            // The proxy call is wrapped in a lambda so that TryExecute starts it inside its try
            // block, which also catches exceptions thrown synchronously.
            return TryExecute(() =>_mkOnlineProxy.ExecuteFcOperation(FcOperationType.Extract, documentBatch.DocsToValidate,documentBatch.CheckersSettings));
        }
        
        public Task<IResult> Validate(IDocumentBatch documentBatch)
        {
            return TryExecute(() =>_mkOnlineProxy.ExecuteFcOperation(FcOperationType.Validate, documentBatch.DocsToValidate,documentBatch.CheckersSettings));
        }

        public Task<IResult> ExtractWithValidate(IDocumentBatch documentBatch)
        {
            return TryExecute(() => _mkOnlineProxy.ExecuteFcOperation(FcOperationType.ExtractWithValidate, documentBatch.DocsToValidate,documentBatch.CheckersSettings));
        }
        /// <summary>
        /// Получить информацию о представленном документе (электронная подпись или штамп ФНС)
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Task<IResult> GetDocCircInfo(string fileName)
        {
            // This always throws for this provider type, as does Visualize below.
            throw new NotSupportedException($"Провайдер типа [{TypeOf}] не поддерживает GetDocCircInfo");
        }
        /// <summary>
        ///Выполняет операцию визуализации для текущей операции экстракции
        /// </summary>
        /// <param name="documentBatch"></param>
        /// <param name="visualizationParams"></param>
        /// <returns></returns>
        public Task<IResult> Visualize(IDocumentBatch documentBatch, IVisualizationParams visualizationParams)
        {
            throw new NotSupportedException($"Провайдер типа [{TypeOf}] не поддерживает Visualize");
        }

        /// <summary>
        /// Unlike the document operations, this call does not go through TryExecute. It has no
        /// timeout, and proxy exceptions propagate to the caller, where the worker catches them.
        /// </summary>
        public async Task<IResult> UpdateAuthInfo(List<Tuple<string, string>> authParams)
        {
            IResultBase resultBase =  await _mkOnlineProxy.UpdateAuthInfo(ParseAuthParam(authParams));
            if (resultBase == null)
            {
                return null;
            }
            // Only four fields are copied here; MkResult and ValidationId are left unset, unlike
            // in TryExecute.
            return new Result()
            {
                ValidResultDesc = ParseValidResultSrc(resultBase.ValidResultDesc),
                DisableAnotherCallForSession = resultBase.DisableAnotherCallForSession,
                ErrorText = resultBase.ErrorText,
                IsValidSuccess = resultBase.IsValidSuccess,
            };
        }

        public Task<bool> CheckIsAvailable()
        {
            return _mkOnlineProxy.CheckMkOnlineAvailable();
        }

        /// <summary>
        /// Выполнить задачу по запросу к МК-онлайн
        /// </summary>
        /// <param name="onlineExecuteResult"></param>
        /// <returns></returns>
        private async Task<IResult> TryExecute(Func<Task<IValidResult>> onlineExecuteResult)
        {
            try
            {
                const int timeoutInSecond = 30;
                // Wait blocks the calling thread for up to 30 seconds. For example, a proxy call
                // that takes 45 seconds returns BadOnlineResultLongWait after 30 seconds while the
                // task keeps running. If the task faults, Wait throws an AggregateException, which
                // the catch below turns into BadResult.
                var task = onlineExecuteResult();
                //result не дожидаться по причине того, что bool результат в случае неуспеха будет false
                if (!task.Wait(TimeSpan.FromSeconds(timeoutInSecond)))
                {
                    _logger.LogWarning("Результат работы по заданию не удалось получить!");
                    return Result.BadOnlineResultLongWait();
                }

                // Wait has already returned true, so the task is complete and this await only
                // unwraps its result.
                var res= await task;
                return new Result()
                {
                    ValidResultDesc = ParseValidResultSrc(res.ValidResultDesc),
                    DisableAnotherCallForSession = res.DisableAnotherCallForSession,
                    ErrorText = res.ErrorText,
                    IsValidSuccess = res.IsValidSuccess,
                    MkResult = res.OnlineMkResult,
                    ValidationId = res.ValidationId
                };
            }
            catch (Exception e)
            {
                // Every exception ends here as BadResult, including a faulted task and an unmapped
                // enum value from ParseValidResultSrc.
                _logger.LogError(e,"Ошибка при работе с мк-Онлайн");
                return Result.BadResult();
            }
        }

        /// <summary>
        /// Maps each proxy result source to the local member of the same name. Any value without a
        /// case throws ArgumentOutOfRangeException, which TryExecute converts to BadResult but
        /// UpdateAuthInfo lets propagate.
        /// </summary>
        private ValidResultSrc ParseValidResultSrc(ProxyValidResultSrc source)
        {
            switch (source)
            {
                case ProxyValidResultSrc.Error:
                    return ValidResultSrc.Error;  
                case ProxyValidResultSrc.NoInternet:
                    return ValidResultSrc.NoInternet;
                case ProxyValidResultSrc.ServiceUnavailable:
                    return ValidResultSrc.ServiceUnavailable;
                case ProxyValidResultSrc.StreamProviderError:
                    return ValidResultSrc.StreamProviderError;
                case ProxyValidResultSrc.VersionCollectError:
                    return ValidResultSrc.VersionCollectError;
                case ProxyValidResultSrc.OriginalDataWithTechnicalError:
                    return ValidResultSrc.OriginalDataWithTechnicalError;
                case ProxyValidResultSrc.UserCancelRequest:
                    return ValidResultSrc.UserCancelRequest;
                case ProxyValidResultSrc.Cache:
                    return ValidResultSrc.Cache;
                case ProxyValidResultSrc.OriginalData:
                    return ValidResultSrc.OriginalData;
                case ProxyValidResultSrc.BadAuthInfo:
                    return ValidResultSrc.BadAuthInfo;
                case ProxyValidResultSrc.AccessDenied:
                    return ValidResultSrc.AccessDenied;
                default:
                    throw new ArgumentOutOfRangeException(nameof(source), source, null);
            }
        }

        /// <summary>
        /// Keeps only pairs whose login (Item1) and password (Item2) are both non-empty. For
        /// example, [(a,b),(c,null)] yields a single AuthParams. The capacity is the input count,
        /// an upper bound, and a null list throws on Count.
        /// </summary>
        private List<IAuthParams> ParseAuthParam(List<Tuple<string, string>> authParams)
        {
            List<IAuthParams> result = new List<IAuthParams>(authParams.Count);
            foreach (var param in authParams)
            {
                if (!string.IsNullOrEmpty(param.Item1) && !string.IsNullOrEmpty(param.Item2))
                {
                    result.Add(new AuthParams()
                    {
                        Login = param.Item1,
                        Password = param.Item2
                    });
                }
            }
            return result;
        }
    }
}
