/*
 * Registers the integration services, the HTTP client factory and its resolver in the DI
 * container. Each is added as a singleton, so one HttpClientFactory and its per-URI client cache
 * serve the whole process. The public AddServiceIntegration only passes through to the private
 * registration method.
 */
using ExternalService.Interface;
using ExternalService.Services.Base;
using ExternalService.Interface.OsIntegration;
using ExternalService.Services.OsIntegration;
using Microsoft.Extensions.DependencyInjection;

namespace ExternalService.Services.Di
{
  /// <summary>
  /// DI для сервисов интеграции
  /// </summary>
  public static class ServiceIntegrationDi
  {
    public static IServiceCollection AddServiceIntegration(this IServiceCollection serviceCollection)
    {
      return serviceCollection.AddOsIntegrationService();
    }

    private static IServiceCollection AddOsIntegrationService(this IServiceCollection serviceCollection)
    {
      return serviceCollection
        .AddSingleton<IIntegrationSupport, IntegrationSupport>()
        .AddSingleton<IOsAuthService, OsAuthService>()
        .AddSingleton<IOsContainerProvider, OsContainerProvider>()
        .AddSingleton<IHttpClientFactory, HttpClientFactory>()
        .AddSingleton<IHttpClientResolver, HttpClientResolver>()
        .AddSingleton<IOsImportProvider, OsImportProvider>()
        .AddSingleton<IOsExport, OsExport>()
        .AddSingleton<IOsImport, OsImport>();
    }
  }
}
