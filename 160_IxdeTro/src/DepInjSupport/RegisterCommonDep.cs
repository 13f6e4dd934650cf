using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NativeLibs.General;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.Init;
using IxdeTro.Helper;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.DepInjSupport;

/// <summary>
/// Регистрация общих зависимостей
/// </summary>
internal static class RegisterCommonDep
{
    /// <summary>
    /// Журнал, криптоядро (подключается в <see cref="CryptoInit.NativeApi"/> при первом обращении), кэш хэшей по блокам и внутренние сервисы
    /// </summary>
    /// <param name="services">коллекция сервисов</param>
    /// <param name="loggerFactory">фабрика логгеров (null - без журнала)</param>
    public static IServiceCollection AddCommonDepIng(this IServiceCollection services, ILoggerFactory loggerFactory)
    {
        services.AddSingleton<ILoggerAdapter>(new LoggerAdapter(loggerFactory));
        services.AddSingleton<ITxCryptoNativeApi>(_ => CryptoApi.NativeApi);
        services.AddMemoryCache();
        return services.AddInternalDep();
    }
}
