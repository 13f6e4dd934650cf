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
    }
}
