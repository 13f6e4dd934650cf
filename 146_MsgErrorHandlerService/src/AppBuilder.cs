/*
 * Sets up the service's dependency container and returns the application built from it. Build
 * registers Application under the assembly name, then adds the error handler, the internal
 * relative-transaction detector and the transaction-status updater, each common implementation
 * paired with a named Fss-specific dependency. It resolves the application last, by that same
 * name.
 */
using System.Reflection;
using Logger.Interfaces;
using MessageBroker.Interfaces;
using MessageBroker.Messages.Base;
using Common.Interfaces;
using DepInj.Interfaces;
using MsgErrorHandler.Dep.Fss;
using MsgErrorHandler.Interfaces;
using MsgErrorHandler.Interfaces.Base;
using MsgErrorHandler.Interfaces.Internal;

namespace MsgErrorHandler.Service
{
  public static class AppBuilder
  {
    public static IManagedApp Build(IServiceCollection services)
    {
      
      // Resolve must stay at the end of the chain, because the Application constructor takes
      // IMsgErrorHandler, which is registered inside AddCommonInfo.
      return services
          .AddSingleton<IManagedApp, Application>( Name)
          .AddCommonInfo()
          .Resolve<IManagedApp>(Name);
    }
    
    private static IServiceCollection AddCommonInfo(this IServiceCollection serviceCollection)
    {
      return
      serviceCollection
        .AddErrorMsgHandler()
        .AddInternalTransRelativeSea()
        .AddTransStatusUpdater();
    }
    private static IServiceCollection AddErrorMsgHandler(this IServiceCollection serviceCollection)
    {
      return
      serviceCollection
        .AddSingleton<IMsgErrorHandler, ComMsgErrorHandler>();
    }
    private static IServiceCollection AddInternalTransRelativeSea(this IServiceCollection serviceCollection)
    {
      return
      serviceCollection
        .AddSingleton<IInternalRelativeTransDetector, Dep.InteRelTransDeteCommon>()
        .AddSingleton<IDepInternalRelativeTransDetector, FssInternalTransRelative>(name: nameof(FssInternalTransRelative));
    }

    private static IServiceCollection AddTransStatusUpdater(this IServiceCollection serviceCollection)
    {
      return
        serviceCollection
          .AddSingleton<IUpadeTransStatus, UpadeTransStatusCommon>()
          .AddSingleton<IUpadeTransStatusDep, FssUpadeTransStatusDep>(name: nameof(FssUpadeTransStatusDep));
    }
    /// <summary>
    /// This is computed once, when the type is first used, and the same value is the key for both
    /// AddSingleton and Resolve in Build.
    /// </summary>
    public static string Name { get; } = Assembly.GetExecutingAssembly().GetName().Name;
  }
}
