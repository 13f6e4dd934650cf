/*
 * Builds the application from a service collection: registers Application as a named singleton,
 * adds zip operators and the online proxy configured from app settings, registers the proxy and
 * availability adapters, then resolves the app. Every registration runs before the single Resolve
 * call at the end.
 */
using System.Reflection;
using Helper.Zip.Net4.DI;
using DepInj.Interfaces;
using Common.Interfaces;

using MKAdapter.Service.Sup;
using MK;
using MK.Interfaces;

using OnlineMkProxy.Di;

using Settings.Interfaces;

namespace MKAdapter.Service
{
	// ReSharper disable once InconsistentNaming
	public static class AppBuilder
	{
		public static IManagedApp Build(IServiceCollection services, IAppSettings appSettings)
		{
			return services
				.AddSingleton<IManagedApp, Application>(Name)
				.InitMkOnline(appSettings)
				.InitInternalInterface()
				.Resolve<IManagedApp>(Name);
		}

		private static IServiceCollection InitMkOnline(this IServiceCollection serviceCollection, IAppSettings appSettings)
		{
			return serviceCollection
					.AddZipOperators()
				.AddOnlineMKDescProxy(appSettings.ConvertToProxyConfig());
		}

		private static IServiceCollection InitInternalInterface(this IServiceCollection serviceCollection)
		{
			return serviceCollection
				.AddSingleton<IMkProxy, MkModuleOnlineProxy>()
				.AddSingleton<IMkAvailableAdapter, MkAvailableAdapter>();


		}

		/// <summary>
		/// Registration and resolution both use this assembly name, so the two always refer to the
		/// same entry.
		/// </summary>
		private static string Name { get; } = Assembly.GetExecutingAssembly().GetName().Name;

	}
}
