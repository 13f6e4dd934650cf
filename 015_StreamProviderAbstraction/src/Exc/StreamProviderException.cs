/*
 * Common base for stream provider errors, so callers can catch these failures, including the
 * not-found case, with one handler.
 */
using System;

namespace StreamProvider.Abstraction.Exc
{
    public class StreamProviderException : Exception
    {
        public StreamProviderException()
        {
        }

        public StreamProviderException(string message) : base(message)
        {
        }

        public StreamProviderException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
