/*
 * Base exception for statistics collection errors, passing a message and an optional inner
 * exception to Exception.
 */
using System;

namespace StatService.Net.Interfaces.Exceptions
{
#nullable enable
    public class BaseStatCollectException : Exception
    {
        public BaseStatCollectException (string message) : base (message)
        {
        }

        public BaseStatCollectException (string message, Exception? innerException) : base (message, innerException)
        {
        }
    }
}
