/*
 * Obtains and caches an access token for a remote server and runs callers' HTTP work with it.
 * Callers first hand in a list of logins through SetAndCheckAuthParams. GetActualAuthToken then
 * fetches the token lazily: it reuses the cached token, refreshes it, or logs in again with the
 * whole login list. OperateServerWithAuthRetry wraps a caller's request and, on an auth-error
 * status, forces a fresh token and repeats the request. Login and refresh requests go through
 * MakeNewRequest, retry on server errors and report each outcome to the statistics service, while
 * the logins and the cached token live in one shared AuthLocalContentInfo instance.
 */
using ApiContract.Common.Model;
using System;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Helper.Static.Common.Models;
using Helper.Static.Common.Network;
using Helper.Static.Common.Serialization;
using HashService.Abstraction;
using OnlineFc.Contract.Auth.Req;
using OnlineFc.Contract.Auth.Req.Base;
using OnlineFc.Contract.Auth.Res;
using OnlineMkProxy.Api.Constants;
using OnlineMkProxy.Api.Interfaces;
using OnlineMkProxy.CommonInterfaces;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Exc;
using OnlineMkProxy.CommonInterfaces.Services;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Db.Abstr.Entries;

namespace OnlineMkProxy.Api
{
    /// <summary>
    /// Keeps its mutable state only in _authLocalContentInfo; every other field is an injected
    /// collaborator.
    /// </summary>
    public class OnlineMkAuthService : IOnlineMkAuthService
    {
        private readonly ILogger<OnlineMkAuthService> _logger;
        private readonly IOnlineMkProxyCommonConfig _mkProxyCommonConfig;
        private readonly IOnlineMkProxyStatistik _onlineMkProxyStatistik;
        private readonly IApiCommonOperator _apiCommonOperator;
        private readonly IHttpClientResolver _httpClientResolver;
        /// <summary>
        /// Built in the constructor from the hash service; holds the configured logins and the
        /// currently cached token, and is read and written by every auth path in this class.
        /// </summary>
        private readonly AuthLocalContentInfo _authLocalContentInfo;

        public OnlineMkAuthService(ILogger<OnlineMkAuthService> logger, IOnlineMkProxyCommonConfig onlineMkConnectionSettings, IOnlineMkProxyStatistik onlineMkProxyStatistik, IApiCommonOperator apiCommonOperator, IHashService service, IHttpClientResolver httpClientResolver)
        {
            _logger = logger;
            _mkProxyCommonConfig = onlineMkConnectionSettings;
            _onlineMkProxyStatistik = onlineMkProxyStatistik;
            _apiCommonOperator = apiCommonOperator;
            _httpClientResolver = httpClientResolver;
            _authLocalContentInfo = new AuthLocalContentInfo(service);
        }

        /// <summary>
        /// Overload for a synchronous delegate, which receives a client carrying the current token
        /// and whose result is returned unchanged unless its status is an auth error. tryCount is
        /// checked before it is incremented, so the delegate runs at most four times. Auth errors
        /// on the passes with tryCount 0, 1 and 2 loop again, and a fourth auth error throws
        /// AuthFailedException.
        /// </summary>
        public Task<HttpResult> OperateServerWithAuthRetry(Func<HttpClient, HttpResult> actionToResult)
        {
            return _apiCommonOperator.CollectOrRethrowException("Ошибка при обработке запроса на авторизацию",
                async () =>
                {
                    var tryCount = 0;
                    var haveAuthError = false;

                    while (true)
                    {
                        // After the first auth error haveAuthError stays true, so every later pass
                        // skips the cached token and refreshes it from the server.
                        var client = await GetBaseHttpClient(haveAuthError);
                        var resOfAction = actionToResult(client);

                        if (!resOfAction.StatusCode.IsAuthError()) return resOfAction;

                        haveAuthError = true;
                        _logger.LogWarning($"Ошибка авторизации с кодом [{resOfAction.StatusCode}] и текстом [{resOfAction.StringOfResult}]");
                        if (tryCount > 2)
                            throw new AuthFailedException("Ошибка при попытке авторизоваться на сервере проверке.");

                        tryCount++;
                    }
                });
        }

        /// <summary>
        /// Same loop as the overload above, but the delegate's task is awaited before its status is
        /// checked.
        /// </summary>
        public Task<HttpResult> OperateServerWithAuthRetry(Func<HttpClient, Task<HttpResult>> actionToResult)
        {
            return _apiCommonOperator.CollectOrRethrowException("Ошибка при обработке запроса на авторизацию",
                async () =>
                {
                    var tryCount = 0;
                    var haveAuthError = false;

                    while (true)
                    {
                        var client = await GetBaseHttpClient(haveAuthError);
                        var resOfAction = await actionToResult(client);

                        if (!resOfAction.StatusCode.IsAuthError()) return resOfAction;

                        haveAuthError = true;
                        _logger.LogWarning($"Ошибка авторизации с кодом [{resOfAction.StatusCode}] и текстом [{resOfAction.StringOfResult}]");
                        if (tryCount > 2)
                            throw new AuthFailedException("Ошибка при попытке авторизоваться на сервере проверке.");

                        tryCount++;
                    }
                });
        }

        /// <summary>
        /// Replaces the stored logins and immediately fetches a token, so a failed login surfaces
        /// here rather than on the first request.
        /// </summary>
        public async Task SetAndCheckAuthParams(List<IAuthParams> authParams)
        {
            _authLocalContentInfo.SetNewLoginInfo(authParams);
            await GetActualAuthToken();
        }

        /// <summary>
        /// Throws AuthFailedException while no logins have been set. With refreshTokenFromServer
        /// true the cached token is bypassed and refreshed; otherwise a still-valid cached token is
        /// returned as is.
        /// </summary>
        public Task<string> GetActualAuthToken(bool refreshTokenFromServer = false)
        {
            if (_authLocalContentInfo.AuthParamsInternal == null)
                throw new AuthFailedException("Не удалось авторизоваться на серверах МК-Онлайн так как не найдено параметров для авторизации!");

            return MakeAuthOperation(refreshTokenFromServer);
        }

        /// <param name="refreshTokenFromServerWithOutUseLocal">Value to decide from which place will be perform of getting of new Actual auth token</param>
        private async Task<string> MakeAuthOperation(bool refreshTokenFromServerWithOutUseLocal)
        {
            // With no cached token there is nothing to refresh, so a full login with the whole
            // login list is done.
            var existAuthInfo = _authLocalContentInfo.LocalAuthParams;

            AuthByManyResult result;
            if (existAuthInfo == null)
            {
                result = await GetNewAuthData();
                return await SaveDataToStorageAndReturnActualCode(result);
            }

            // A cached token is reused only while more than five seconds of its life remain: with
            // six seconds left it is returned, with four it is refreshed. A forced refresh skips
            // this check entirely.
            if (!refreshTokenFromServerWithOutUseLocal) if (existAuthInfo.TimeOfEndTokenLife > DateTime.Now.AddSeconds(5)) return existAuthInfo.AuthToken;

            // Refresh sends the cached token pair and keeps the login that obtained it, because
            // the refresh result carries no login of its own.
            result = await UpdateAuthData(existAuthInfo.AuthToken, existAuthInfo.RefreshToken, existAuthInfo.Login);
            return await SaveDataToStorageAndReturnActualCode(result);
        }

        /// <summary>
        /// Records which login succeeded, reports the login set to statistics when
        /// NeedSaveAuthInfoToStat is set, and replaces the cached token. Any exception in these
        /// steps is logged and an empty string is returned in place of a token, so no exception
        /// leaves this method.
        /// </summary>
        private async Task<string> SaveDataToStorageAndReturnActualCode(AuthByManyResult authSuccessResult)
        {
            try
            {
                _authLocalContentInfo.SetLastLogInNameOfLogin(authSuccessResult.AuthSuccessLogin);

                if (_authLocalContentInfo.NeedSaveAuthInfoToStat)
                {
                    await _onlineMkProxyStatistik.CollectAuthCommonInfo(authSuccessResult.AuthSuccessLogin, _authLocalContentInfo.LocalLoginHash,
                        _authLocalContentInfo.LocalLoginListInJson, _authLocalContentInfo.LocalLogins.Count);
                }

                // A new IdAuthData is generated on every save. TokenExpireTime is parsed and
                // converted to local time so that MakeAuthOperation can compare it with
                // DateTime.Now.
                _authLocalContentInfo.LocalAuthParams = new OnlineMkAuthParams()
                {
                    AuthToken = authSuccessResult.AuthToken,
                    IdAuthData = Guid.NewGuid().ToString(),
                    Login = authSuccessResult.AuthSuccessLogin,
                    RefreshToken = authSuccessResult.RefreshToken,
                    TimeOfEndTokenLife = DateTime.Parse(authSuccessResult.TokenExpireTime).ToLocalTime(),
                    TimeOfGetData = DateTime.Now
                };
                return authSuccessResult.AuthToken;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при сохранение данных в БД");
                return string.Empty;
            }
        }

        /// <summary>
        /// Logs in with every stored login in one request. A 403 gives
        /// UserHasAccessDeniedException, a client error gives AuthFailedException with the server's
        /// ErrMsg when the body parses, and any other non-success status gives a generic
        /// AuthFailedException. Three server errors in a row never reach this point, since
        /// MakeNewRequest throws instead.
        /// </summary>
        private Task<AuthByManyResult> GetNewAuthData()
        {
            return _apiCommonOperator.CollectOrRethrowException("При попытке авторизации произошла ошибка", async () =>
            {
                var apiPath = ApiPartConstants.AuthorizeByList;

                var resultOf = await MakeNewRequest(apiPath, JsonSerializerHelper.JsonSerialize(GenerateActualRequestLoginModel(), false));

                if (resultOf.StatusCode.IsGoodHttpCode())
                {
                    var res = JsonSerializerHelper.JsonDeserialize<AuthByManyResult>(resultOf.StringOfResult);

                    // Success is reported twice: once as an auth outcome with the response Code,
                    // and once as an API status code.
                    await _onlineMkProxyStatistik.CollectAuthInfo(AuthOperationType.Auth, true, res.Code);
                    await CollectStat(apiPath, resultOf.StatusCode, res);
                    _logger.LogTrace("Авторизационные данные получены!");
                    return res;
                }

                var isClientError = resultOf.StatusCode.IsClientError();

                // Later lines treat responseBase as possibly null: its Code is read with ?., and a
                // null value selects a message built from the status code alone.
                var responseBase = JsonSerializerHelper.JsonDeserialize<ResponseBase>(resultOf.StringOfResult);

                await _onlineMkProxyStatistik.CollectAuthInfo(AuthOperationType.Auth, !resultOf.StatusCode.IsGoodHttpCode(), responseBase?.Code);

                // Checked before the client-error branch so that a 403 always ends in
                // UserHasAccessDeniedException; this CollectStat overload parses the body again
                // itself.
                if (resultOf.StatusCode == HttpStatusCode.Forbidden)
                {
                    await CollectStat(apiPath, resultOf);
                    throw new UserHasAccessDeniedException();
                }

                if (isClientError)
                {
                    _logger.LogError($"Ошибка при авторизации с текстом [{resultOf.StringOfResult}] и кодом [{(int)(resultOf.StatusCode)}/{resultOf.StatusCode}]!");
                    await CollectStat(apiPath, resultOf.StatusCode, responseBase);
                    if (responseBase == null) throw new AuthFailedException($"Ошибка авторизации с кодом [{(int)(resultOf.StatusCode)}/{resultOf.StatusCode}]");
                    
                    throw new AuthFailedException(responseBase.ErrMsg);
                }

                throw new AuthFailedException($"Неожиданная ошибка при попытке авторизации. Статус код [{resultOf.StatusCode}]\n Текст ошибки [{resultOf.StringOfResult}]");
            });
        }

        /// <summary>
        /// Exchanges the cached access and refresh tokens for new ones and repackages a success as
        /// AuthByManyResult with the login passed in. On any non-success status the failure is
        /// reported and a full login is attempted instead.
        /// </summary>
        private Task<AuthByManyResult> UpdateAuthData(string existToken, string refreshToken, string loginToRefresh)
        {
            return _apiCommonOperator.CollectOrRethrowException("При попытке обновить авторизационный токен произошла ошибка", async () =>
            {
                var apiPath = ApiPartConstants.RefreshToken;

                var resOfRefresh = await MakeNewRequest(apiPath, JsonSerializerHelper.JsonSerialize(new RefreshTokenRequest()
                {
                    AcessToken = existToken,
                    RefreshToken = refreshToken
                }, true));

                if (resOfRefresh.StatusCode.IsGoodHttpCode())
                {
                    var refreshResult = JsonSerializerHelper.JsonDeserialize<AuthSuccesResult>(resOfRefresh.StringOfResult);

                    await _onlineMkProxyStatistik.CollectAuthInfo(AuthOperationType.Refresh, true, refreshResult.Code);
                    await CollectStat(apiPath, resOfRefresh.StatusCode, refreshResult);

                    return new AuthByManyResult()
                    {
                        AuthToken = refreshResult.AuthToken,
                        RefreshToken = refreshResult.RefreshToken,
                        TokenExpireTime = refreshResult.TokenExpireTime,
                        AuthSuccessLogin = loginToRefresh,
                    };
                }

                var respBase = JsonSerializerHelper.JsonDeserialize<ResponseBase>(resOfRefresh.StringOfResult);
                await CollectStat(apiPath, resOfRefresh.StatusCode, respBase);
                await _onlineMkProxyStatistik.CollectAuthInfo(AuthOperationType.Refresh, false, respBase?.Code);
                _logger.LogWarning($"При попытке обновления авторизационного токена произошла ошибка. Пробуем получить авторизационные данные заново [{resOfRefresh.StringOfResult}]");
                // The full login's result, or its exception, becomes the outcome of the refresh.
                return await GetNewAuthData();
            });
        }

        /// <summary>
        /// Posts a JSON body to an auth endpoint with a client built without a token. Any response
        /// that is not a server error, including client errors, is returned for the caller to
        /// interpret. Server errors are retried at once with no delay: tryCount becomes 1, 2 and 3
        /// after the first, second and third failures. The loop stops when it exceeds 2, so at most
        /// three posts are made before AuthFailedException.
        /// </summary>
        private async Task<HttpResult> MakeNewRequest(string address, string contentToAsk)
        {
            try
            {
                var client = await GetDefaultAuthHttpClient();
                var tryCount = 0;
                HttpResult resM;
                do
                {
                    resM = await client.PostHttpWithStringResultAsync(address, new StringContent(contentToAsk, Encoding.UTF8, "application/json"));
                    if (!resM.StatusCode.IsServerError()) return resM;

                    tryCount++;
                    _logger.LogError($"При попытке авторизации была получена ошибка сервера, попытка авторизации повториться позднее! Описание ошибки[{resM.StringOfResult}]");
                } while (tryCount <= 2);

                throw new AuthFailedException($"Ошибка сервера при попытке авторизации. Повторите попытку позже![{resM.StringOfResult}]");
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при попытке авторизации");
                throw;
            }
        }

        /// <summary>
        /// Used for login and refresh requests, which have no valid token yet; null takes the place
        /// of the token that GetBaseHttpClient passes to the resolver.
        /// </summary>
        private Task<HttpClient> GetDefaultAuthHttpClient()
        {
            _logger.LogTrace("Подготовка к работе с авторизационными данными!");
            return _httpClientResolver.GetActualHttpClient(null);
        }

        /// <summary>
        /// Gets a token first, forcing a server refresh when haveAuthError is true, then asks the
        /// resolver for a client built with that token.
        /// </summary>
        private async Task<HttpClient> GetBaseHttpClient(bool haveAuthError = false)
        {
            var actualAuthToken = await GetActualAuthToken(haveAuthError);

            return await _httpClientResolver.GetActualHttpClient(actualAuthToken);
        }

        /// <summary>
        /// Builds the login request from every stored login and password pair, in stored order,
        /// with a resource name made of the initiator name, a dash and the initiator version. The
        /// list is presized from the stored list's Capacity, which only affects allocation.
        /// </summary>
        private AuthByOneOfManyLogin GenerateActualRequestLoginModel()
        {
            var res = new AuthByOneOfManyLogin
            {
                AuthInfo = new List<AuthRequestBase>(_authLocalContentInfo.AuthParamsInternal.Capacity),
                ResourceName = _mkProxyCommonConfig.InitiatorInfo.IntiatorName + " — " + _mkProxyCommonConfig.InitiatorInfo.InitiatorVerion,
            };

            foreach (var authParam in _authLocalContentInfo.AuthParamsInternal)
                res.AuthInfo.Add(new AuthRequestBase() { Login = authParam.Login, Password = authParam.Password });

            return res;
        }

        /// <summary>
        /// Reports the HTTP status and the response Code, or a null Code when responseBase is null,
        /// under the Api_V3_Auth category.
        /// </summary>
        private async Task CollectStat(string path, HttpStatusCode statusCode, ResponseBase responseBase)
        {
            await _onlineMkProxyStatistik.CollectApiCode(PartOfApiType.Api_V3_Auth, path, (int)statusCode, responseBase?.Code);
        }

        /// <summary>
        /// Overload that deserializes the raw body itself, for callers that have not parsed it yet.
        /// </summary>
        private async Task CollectStat(string path, HttpResult respRes)
        {
            await CollectStat(path, respRes.StatusCode, JsonSerializerHelper.JsonDeserialize<ResponseBase>(respRes.StringOfResult));
        }
    }
}
