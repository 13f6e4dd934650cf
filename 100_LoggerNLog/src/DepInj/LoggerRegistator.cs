/*
 * Registers the NLog-backed logger and logger factory in the service collection as singletons, so
 * resolved instances are shared.
 */
using DepInj.Interfaces;
using Logger.Interfaces;
using Logger.NLog;

namespace Logger.NLog.DepInj
{
    public static class LoggerRegistator
    {
        /// <summary>
        /// Open generic mapping: each ILogger&lt;T&gt; resolves to Logger&lt;T&gt;.
        /// </summary>
        public static IServiceCollection AddLogger(this IServiceCollection serviceCollection) =>
            serviceCollection.AddSingleton(typeof(global::Logger.Interfaces.ILogger<>), typeof(Logger<>))
                .AddSingleton<ILoggerFactory, LoggerFactory>();
    }
}
