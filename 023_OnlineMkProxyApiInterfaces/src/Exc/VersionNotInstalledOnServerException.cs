/*
 * Derives from VersionGettingException, so handlers that catch the base type also catch this one.
 */
namespace OnlineMkProxy.Api.Interfaces.Exc
{
    public class VersionNotInstalledOnServerException : VersionGettingException
    {
        public VersionNotInstalledOnServerException(string message)
            : base(message)
        {
        }
    }
}
