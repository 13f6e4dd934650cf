/*
 * Exception type that accepts just a message, forwarded unchanged to Exception.
 */
using System;

namespace DocumentSenderService.Interfaces.Exceptions
{
    public class MKException : Exception
    {
        public MKException(string message) : base(message)
        {
        }
    }
}
