/*
 * Reports an output handler failure, passing the caller's message through unchanged.
 */
using System;

namespace EdoHandler.MessageHandler.Exceptions
{
    public class OutputHandlerException : Exception
    {
        public OutputHandlerException(string message) : base(message)
        {
        }
    }
}
