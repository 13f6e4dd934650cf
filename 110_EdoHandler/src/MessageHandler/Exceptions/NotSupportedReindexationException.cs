/*
 * Marks reindexation that isn't supported, passing the caller's message through unchanged.
 */
using System;

namespace EdoHandler.MessageHandler.Exceptions
{
    public class NotSupportedReindexationException : Exception
    {
        public NotSupportedReindexationException(string message)
            : base(message)
        {
        }
    }
}
