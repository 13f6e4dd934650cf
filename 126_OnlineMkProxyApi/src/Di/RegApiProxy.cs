using Microsoft.Extensions.DependencyInjection;
using OnlineMkProxy.Api.Interfaces;
using OnlineMkProxy.Api.Sup;

namespace OnlineMkProxy.Api.Di
{
    /// <summary>
    /// Class for reg proxy for api service
    /// </summary>
    public static class RegApiProxy
    {
        /// <summary>
        /// Reg for online fc proxy dependency
        /// </summary>
        /// <param name="serviceCollection">Service collection for reg</param>
        /// <returns>IServiceCollection</returns>
        public static IServiceCollection AddOnlineMkProxy(this IServiceCollection serviceCollection)
        {
            // Every service is a singleton, so the application shares one HttpClientResolver and
            // its cached HttpClient. Each GetActualHttpClient call overwrites that client's
            // Authorization header for every user.
            return serviceCollection
                .AddSingleton<IOnlineMkApiProxy, OnlineMkApiProxy>()
                .AddSingleton<IOnlineMkAuthService, OnlineMkAuthService>()
                .AddSingleton<IApiCommonOperator, ApiCallingCommon>()
                .AddSingleton<IHttpClientResolver, HttpClientResolver>()
                .AddSingleton<IMitaTroApiProxy, MitaTroApiProxy>();
        }
    }
}
