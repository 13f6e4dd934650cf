/*
 * Builds a new NLog-backed logger on every call and keeps no cache.
 */
using Logger.Interfaces;

namespace Logger.NLog
{
    public class LoggerFactory : ILoggerFactory
    {
        public ILogger<TCategoryName> CreateLogger<TCategoryName>() => new Logger<TCategoryName>();
    }
}
