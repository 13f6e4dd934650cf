/*
 * Exception carrying a message plus the raw result text returned by the server, exposed read-only
 * as ResultFromServer.
 */
using System;
using System.Linq.Expressions;

namespace OnlineMkProxy.Api.Interfaces.Exc
{
    public class ServiceUnavailableException : Exception
    {
        public string ResultFromServer { get; }

        public ServiceUnavailableException(string message, string resultFromServer) : base(message)
        {
            ResultFromServer = resultFromServer;
        }
    }
}
