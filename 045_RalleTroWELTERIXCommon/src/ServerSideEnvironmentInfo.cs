/*
 * Implements the environment info contract for server-side code, where no client details are
 * available. Every method returns null, so callers must treat null as unknown.
 */
namespace RalleTro.WELTERIX.Common
{
    public class ServerSideEnvironmentInfo : IEnvironmentInfo
    {
        public string GetClientIP()
        {
            return null; // ServerSide can't get client ip
        }

        public string GetPlatformVersion()
        {
            return null;
        }

        public string GetBrowserVersion()
        {
            return null;
        }

        public string GetCryptoProVersion()
        {
            return null;
        }

        public string GetCryptoAxVersion()
        {
            return null;
        }

        public string GetJsCryptoProviderName()
        {
            return null;
        }
    }
}
