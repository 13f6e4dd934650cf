using System;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.Helper
{
    internal static class LoggerHelper
    {
        /// <summary>
        /// Logs only the message and returns the same exception, so it can be thrown directly.
        /// </summary>
        public static Exception LogException(this Exception exception, ILoggerAdapter logger)
        {
            logger.LogError(exception.Message);
            return exception;
        }

        /// <summary>
        /// The same, callable by its simple name where LoggerHelper is imported with "using static".
        /// </summary>
        public static T LogException<T>(T exception, ILoggerAdapter logger) where T : Exception =>
            (T)LogException((Exception)exception, logger);
    }
}
