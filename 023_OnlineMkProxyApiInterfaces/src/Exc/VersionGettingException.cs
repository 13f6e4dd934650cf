/*
 * Exception carrying only a message; it is the base type of VersionNotInstalledOnServerException.
 */
namespace OnlineMkProxy.Api.Interfaces.Exc
{
    using System;

    public class VersionGettingException : Exception
    {
        public VersionGettingException(string message)
            : base(message)
        {
        }
    }
}
