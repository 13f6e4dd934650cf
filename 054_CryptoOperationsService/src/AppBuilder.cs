/*
 * Registers the application and its crypto services as singletons under one container, then
 * resolves the application from that container. All registrations must be added before Resolve
 * runs.
 */
using System.Reflection;
using CryptoOperations.CryptoAxPlugin;
using CryptoOperations.Interfaces;
using CryptoOperations.Interfaces.Base;
using CryptoOperations.Interfaces.Support;
using CryptoOperations.Support;
using DepInj;
using DepInj.Interfaces;
using Common.Interfaces;

namespace CryptoOperations.Service;

public static class AppBuilder
{
    /// <summary>
    /// Used as the key for both registration and resolution, so the two always match.
    /// </summary>
    public static string Name { get; } = Assembly.GetExecutingAssembly().GetName().Name!;

    public static IManagedApp Build(IServiceCollection services) =>
        services
            .AddSingleton<IManagedApp, Application>(Name)
            .AddCryptoAxPlagin()
            .Resolve<IManagedApp>(Name);

    /// <summary>
    /// ICrypto is the service that Application receives in its constructor.
    /// </summary>
    private static IServiceCollection AddCryptoAxPlagin(this IServiceCollection service) =>
        service.AddSingleton<ICryptoOperations, CryptoAxCrypto>()
               .AddSingleton<ICryptoSupport, CryptoSupport>()
               .AddSingleton<ICrypto, CryptoCommon>();
}
