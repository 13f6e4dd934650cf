using Microsoft.Extensions.DependencyInjection;
using OnlineMkProxy.Api.Di;
using OnlineMkProxy.CacheOperator.Di;
using OnlineMkProxy.CommonInterfaces.Services;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Db.SqlLite.Di;
using OnlineMkProxy.Interfaces.Base;
using OnlineMkProxy.InternalInterface;
using OnlineMkProxy.Support;
using OnlineMkProxy.Support.Statistik;
using OnMkBatchCreationLite.Di;
using Helper.Zip.DepInj;

namespace OnlineMkProxy.Di
{
	/// <summary>
	/// Регистратор зависимости для основной либы
	/// </summary>
	public static class OnMkDeskDepReg
	{
		/// <summary>
		/// Регистратор IoC
		/// </summary>
		/// <param name="serviceCollection">Существующая коллекция сервис</param>
		/// <param name="onlineMkProxyCommonConfig">Конфиг для работы</param>
		/// <returns>Существующая коллекция сервис</returns>
		public static IServiceCollection AddOnlineMKDescProxy(
			this IServiceCollection serviceCollection,
			IOnlineMkProxyCommonConfig onlineMkProxyCommonConfig
		)
		{
			// All services are singletons, so the whole container shares one statistics instance,
			// whose identity is read once, and one exception handler. The config object is
			// registered as passed, so later changes to it are seen by every consumer.
			return serviceCollection
				.AddSingleton<IMkOnlineProxy, MkOnlineProxy>()
				.AddSingleton<IMkOnlineProxySupport, MkOnlineProxySup>()
				.AddSingleton<ILocalVersionCache, LocalVersionCache>()
				.AddSingleton<IOnlineMkProxyStatistik, OnlineMkProxyStatistik>()
				.AddSingleton<IMkProxyExceptionHandler, MkProxyExceptionHandler>()
				.AddSingleton<IMkOnlineProxyFcOperationExec, MkOnlineProxyFcOperationExec>()
				.AddSingleton<IOnlineMkProxyCommonConfig>(onlineMkProxyCommonConfig)
				.AddZipOperators()
				.AddOnlineMkProxy()
				.AddDbOperation()
				.AddLiteBatchCreator()
				.AddCacheOperator();
		}
	}
}
