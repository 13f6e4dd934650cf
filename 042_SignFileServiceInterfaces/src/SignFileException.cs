/*
 * Signing-specific exception that only passes a message, and optionally an inner cause, through to
 * its base exception type.
 */
using System;
using Common.Interfaces.Exceptions;

namespace SignFileService.Interfaces
{
    public class SignFileException : WebModuleSystemException
    {
        public SignFileException(string message) : base(message)
        {

        }

        public SignFileException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
