using HashService.Sha256.Di.Microsoft.Di;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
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
using StreamProvider.Abstraction;
using StreamProvider.NetImpl;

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

		/// <summary>
		/// Регистратор для контейнера модульной системы: сервисы прокси зарегистрированы для Microsoft DI и берут его
		/// логгеры, которых у модульной системы нет. Прокси собирается своим контейнером (логгеры пишут в NullLogger)
		/// с сервисами хэша, сжатия и хранилищем потоков, как их добавляет веб-модуль, и с оператором временной папки
		/// модульной системы; в её контейнер попадают готовая прокси, её конфиг и хранилище потоков, в которое кладутся
		/// проверяемые документы.
		/// </summary>
		public static DepInj.Interfaces.IServiceCollection AddOnlineMKDescProxy(
			this DepInj.Interfaces.IServiceCollection serviceCollection,
			IOnlineMkProxyCommonConfig onlineMkProxyCommonConfig
		)
		{
			var proxy = new ServiceCollection()
				.AddSingleton(typeof(ILogger<>), typeof(NullLogger<>))
				.AddSha256HashService()
				.AddStreamNetProvider()
				.AddSingleton<Helper.Interfaces.Zip.IGzipOperator, ZipNetHelper.GzipOperator>()
				.AddSingleton(serviceCollection.Resolve<TempFldOperator.Interfaces.ITempFldOperator>())
				.AddOnlineMKDescProxy(onlineMkProxyCommonConfig)
				.BuildServiceProvider();
			return serviceCollection
				.AddSingleton<IMkOnlineProxy>(proxy.GetRequiredService<IMkOnlineProxy>())
				.AddSingleton<IStreamProvider>(proxy.GetRequiredService<IStreamProvider>())
				.AddSingleton<IOnlineMkProxyCommonConfig>(onlineMkProxyCommonConfig);
		}
	}
}
