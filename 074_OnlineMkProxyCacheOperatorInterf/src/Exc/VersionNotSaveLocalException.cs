/*
 * Distinct exception type that callers can catch on its own; it carries only the message text.
 */
using System;

namespace OnlineMkProxy.CacheOperator.Interfaces.Exc
{
    public class VersionNotSaveLocalException : Exception
    {
        public VersionNotSaveLocalException(string message)
            : base(message)
        {

        }
    }
}
