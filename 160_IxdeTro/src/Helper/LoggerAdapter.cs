/*
 * Forwards error, information and warning messages to a Microsoft.Extensions.Logging logger
 * created from the injected factory; with a null factory the logger stays unset and every method
 * returns without logging.
 */
using Microsoft.Extensions.Logging;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.Helper
{
    internal class LoggerAdapter : ILoggerAdapter
    {
        private readonly ILogger _logger;

        public LoggerAdapter(ILoggerFactory loggerFactory)
        {
            // A null factory is accepted, which makes logging optional.
            if (loggerFactory != null)
                _logger = loggerFactory.CreateLogger<LoggerAdapter>();
        }

        public void LogError(string message)
        {
            if (_logger == null)
                return;

            this._logger.Log(LogLevel.Error, message);
        }

        public void LogInfo(string message)
        {
            if (_logger == null)
                return;

            this._logger.Log(LogLevel.Information, message);
        }

        public void LogWarning(string message)
        {
            if (_logger == null)
                return;

            this._logger.Log(LogLevel.Warning, message);
        }
    }
}
