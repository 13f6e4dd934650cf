/*
 * Contract for setting and checking auth parameters, getting a token (refreshed from the server
 * only on request), and running server calls through sync or async delegates that receive an
 * HttpClient.
 */
using Helper.Static.Common.Models;
using OnlineMkProxy.CommonInterfaces;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace OnlineMkProxy.Api.Interfaces
{
    public interface IOnlineMkAuthService
    {
        Task SetAndCheckAuthParams(List<IAuthParams> authParams);

        Task<string> GetActualAuthToken(bool refreshTokenFromServer = false);

        Task<HttpResult> OperateServerWithAuthRetry(
            Func<HttpClient, HttpResult> actionToResult);

        Task<HttpResult> OperateServerWithAuthRetry(
            Func<HttpClient, Task<HttpResult>> actionToResult);
    }
}
