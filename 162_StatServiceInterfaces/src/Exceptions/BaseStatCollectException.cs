/*
 * Shared base exception for stat collection errors, so one catch of this type also catches derived
 * failures.
 */
using System;

namespace StatService.Interfaces.Exceptions
{
    public class BaseStatCollectException : Exception
    {
        public BaseStatCollectException(string message) : base(message)
        {
        }

        public BaseStatCollectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
