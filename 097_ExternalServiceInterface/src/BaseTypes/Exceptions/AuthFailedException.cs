/*
 * Integration exception that also records the login whose authentication failed, along with the
 * reason text held by the base OsIntegrationException.
 */
using System;
using Common.Interfaces.Exceptions;

namespace ExternalService.Interface.BaseTypes.Exceptions
{
    public class AuthFailedException : OsIntegrationException
    {
        /// <summary>
        /// Settable after construction, so a handler can change it before rethrowing.
        /// </summary>
        public string Login { get; set; }

        public AuthFailedException(string message, string login, string reason)
            : base(message, reason)
        {
            Login = login;
            Reason = reason;
        }

        public AuthFailedException(string message, Exception innerException, string login, string reason)
            : base(message, innerException, reason)
        {
            Login = login;
            Reason = reason;
        }
    }
}
