/*
 * Authenticates against the remote API over HTTP. A login and password are posted as JSON to
 * obtain a token, and a session token can be exchanged for a one-time code. Both methods build
 * their client through IIntegrationSupport from the same configured base URL and ping setting.
 * Only the second passes a session token, which that overload sends as a Session-token header. Any
 * non-2xx reply is logged with its body and turned into AuthFailedException, so callers get either
 * a string or that exception.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Config.Interfaces;
using ExternalService.Interface;
using ExternalService.Interface.BaseTypes.Exceptions;
using ExternalService.Interface.OsIntegration;
using ExternalService.Services.OsIntegration.Models;
using Helper.Static.Common.Serialization;
using Microsoft.Extensions.Logging;

namespace ExternalService.Services.OsIntegration
{
    public class OsAuthService : IOsAuthService
    {
        private readonly IIntegrationSupport _integrationSupport;
        private readonly ILogger<OsAuthService> _logger;
        private readonly IWebAppConfig _webAppConfig;

        public OsAuthService(IIntegrationSupport integrationSupport, ILogger<OsAuthService> logger, IWebAppConfig webAppConfig)
        {
            _integrationSupport = integrationSupport;
            _logger = logger;
            _webAppConfig = webAppConfig;
        }

        public async Task<string> AuthByLoginAndPassword(string login, string password)
        {
            _logger.LogTrace("Начинаем процесс авторизации!");

            // The overload without a token is used because this call is the one that obtains a
            // token, so no Session-token header is added.
            var client = _integrationSupport.GetBaseHttpClient(
                new Uri(_webAppConfig.OsIntegrationSettings.ApiServiceUrl),
                _webAppConfig.OsIntegrationSettings.ApiPartPingAddress

            );

            // The route has no leading slash, so it is resolved under the base address path: with
            // a base path of /svc/ (trailing slash included) the request goes to
            // /svc/api/v1/auth/login, whereas a route starting with / would replace /svc/.
            const string methodRoute = "api/v1/auth/login";
            
            using var response = await client.PostAsync(methodRoute, new StringContent(
                JsonSerializerHelper.JsonSerialize(new
                {
                    UserName = login,
                    Password = password
                }), Encoding.UTF8, "application/json"));

            // Any 2xx code passes this check, not only the 200 named in the exception message.
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogError($"Авторизация не удалась [{(int)response.StatusCode}/{response.StatusCode}] {await response.Content.ReadAsStringAsync()}");
                throw new AuthFailedException($"Авторизация по методу [{methodRoute}] не удалась! Ожидался код возрата 200 однако был получен [{(int)response.StatusCode}/{response.StatusCode}]", login, $"Ожидался код возрата 200 однако был получен [{(int)response.StatusCode}/{response.StatusCode}]"){};
            }

            _logger.LogInformation("Авторизация выполнена успешно");
            
            // The body is parsed only after the status check, so a failed reply never reaches the
            // AuthSuccessResult deserializer.
            var authSuccessResult = await JsonSerializerHelper.JsonDeserialize<AuthSuccessResult>(await response.Content.ReadAsStreamAsync());

            return authSuccessResult.Token;
        }

        public async Task<string> GenerateAuthOnceToken(string sessionToken, string login)
        {
            _logger.LogInformation("Начинаем процесс получения одноразового токена доступа!");

            var client = _integrationSupport.GetBaseHttpClient(
                new Uri(_webAppConfig.OsIntegrationSettings.ApiServiceUrl),
                _webAppConfig.OsIntegrationSettings.ApiPartPingAddress,
                sessionToken
            );

            const string methodName = "api/v1/desktop/authCode";
            
            // The POST has no body (null content); the caller is identified only by the
            // Session-token header that the client adds.
            using var response = await client.PostAsync(methodName, null);

            if (!response.IsSuccessStatusCode)
            {
                _logger.LogError($"Авторизация не удалась [{(int)response.StatusCode}/{response.StatusCode}] {await response.Content.ReadAsStringAsync()}");
                throw new AuthFailedException($"Авторизация по методу [{methodName}] не удалась! Ожидался код возрата 200 однако был получен [{(int)response.StatusCode}/{response.StatusCode}]", login, $"Ожидался код возрата 200 однако был получен [{(int)response.StatusCode}/{response.StatusCode}]"){};
            }
            
            _logger.LogInformation("Одноразовый токен доступа получен");

            var authOnceToken = await JsonSerializerHelper.JsonDeserialize<TempTokenResponse>(await response.Content.ReadAsStreamAsync());

            return authOnceToken.Code;
        }
    }
}
