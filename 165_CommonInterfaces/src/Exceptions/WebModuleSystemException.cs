/*
 * Exception type for web module errors, built from a message and, if given, an inner exception
 * that is kept as the cause.
 */
using System;

namespace Common.Interfaces.Exceptions
{
    /// <summary>
    /// Базовое исключение веб-модуля.
    /// </summary>
    public class WebModuleSystemException : Exception
    {
        public WebModuleSystemException(string message) : base(message)
        {
        }

        public WebModuleSystemException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
