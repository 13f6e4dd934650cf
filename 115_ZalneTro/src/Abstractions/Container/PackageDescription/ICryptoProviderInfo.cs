/*
 * Holds the name of the crypto provider recorded in a package description.
 */
namespace ZalneTro.Abstractions.Container.PackageDescription
{
    public interface ICryptoProviderInfo
    {
        string CryptoProviderName { get; set; }
    }
}
