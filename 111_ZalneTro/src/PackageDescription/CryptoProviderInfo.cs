/*
 * Holds the name of a crypto provider behind ICryptoProviderInfo.
 */
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.PackageDescription
{
    public class CryptoProviderInfo: ICryptoProviderInfo
    {
        public string CryptoProviderName { get; set; }
    }
}
