/*
 * Distinct exception type that callers can catch on its own; it carries only the message text.
 */
using System;

namespace OnlineMkProxy.CacheOperator.Interfaces.Exc
{
    public class DataAlreadyExistException : Exception
    {
        public DataAlreadyExistException(string message)
            : base(message)
        {

        }
    }
}
