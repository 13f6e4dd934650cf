/*
 * Exception type that takes only a message and passes it to Exception.
 */
using System;

namespace DocumentSenderService.Interfaces.Exceptions
{
    public class DocumentSenderException : Exception
    {
        public DocumentSenderException(string message) : base(message)
        {
        }
    }
}
