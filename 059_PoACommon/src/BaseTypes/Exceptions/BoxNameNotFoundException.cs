/*
 * Signals a missing box name; derives from WebModuleSystemException.
 */
using Common.Interfaces.Exceptions;
using System;

namespace PoA.Common.BaseTypes.Exceptions
{
    /// <summary>
    /// No parameterless constructor, so every instance carries a message.
    /// </summary>
    public class BoxNameNotFoundException : WebModuleSystemException
    {
        public BoxNameNotFoundException(string message) : base(message) { }

        public BoxNameNotFoundException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
