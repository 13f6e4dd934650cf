/*
 * Reports client environment details as strings: IP address, platform, browser and crypto
 * component versions.
 */
namespace RalleTro.WELTERIX.Common
{
    public interface IEnvironmentInfo
    {
        string GetClientIP();
        string GetPlatformVersion();
        string GetBrowserVersion();
        string GetCryptoProVersion();
        string GetCryptoAxVersion();
        string GetJsCryptoProviderName();
    }
}
