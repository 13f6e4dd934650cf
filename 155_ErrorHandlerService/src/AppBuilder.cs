/*
 * Wires the error-handler module into DI: Application is registered as a singleton IManagedApp
 * under the assembly-derived Name, the IErrorHandler implementation is added as a singleton, and
 * the app is then resolved back by that same Name.
 */
using DepInj.Interfaces;
using System.Reflection;
using ErrorHandler.Service;

namespace ErrorHandler.Service
{
    public static class AppBuilder
    {
        /// <summary>
        /// Билдер
        /// </summary>
        /// <param name="services">DI</param>
        public static Common.Interfaces.IManagedApp Build(IServiceCollection services)
        {
            services
                .AddSingleton<Common.Interfaces.IManagedApp, Application>(Name)
                .AddErrorHandler();

            // Resolving by Name works only because the registration above used the same key.
            return services.Resolve<Common.Interfaces.IManagedApp>(Name);
        }

        /// <summary>
        /// Регистрация сервисов
        /// </summary>
        private static IServiceCollection AddErrorHandler(this IServiceCollection services)
        {
            return services.AddSingleton<global::ErrorHandler.Interfaces.IErrorHandler, ErrorHandler>();
        }

        /// <summary>
        /// Имя приложения
        /// Должна быть такая же в конфиге!
        /// </summary>
        public static string Name { get; } = Assembly.GetExecutingAssembly().GetName().Name;
    }
}
