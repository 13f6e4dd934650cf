/*
 * Base exception for the integration layer, adding a settable Reason to WebModuleSystemException;
 * every exception derived from it in this document calls one of its three constructors.
 */
using System;
using Common.Interfaces.Exceptions;

namespace ExternalService.Interface.BaseTypes.Exceptions
{
    public class OsIntegrationException : WebModuleSystemException
    {
        public string Reason { get; set; }

        public OsIntegrationException(string message, string reason) : base(message)
        {
            Reason = reason;
        }

        /// <summary>
        /// With no separate reason given, Reason takes the same text as message.
        /// </summary>
        public OsIntegrationException(string message) : base(message)
        {
            Reason = message;
        }

        public OsIntegrationException(string message, Exception innerException, string reason)
            : base(message, innerException)
        {
            Reason = reason;
        }
    }
}
