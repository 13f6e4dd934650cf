using Settings.Interfaces.Sub;

namespace Settings.Interfaces
{
    /// <summary>
    /// Settings of the module system, handed in by the host to ManagedApp.AppBuilder.
    /// </summary>
    public interface IAppSettings
    {
        IFolderSettings FolderSettings { get; }

        IDbSettings DbSettings { get; }

        /// <summary>
        /// May be null: statistics are then off.
        /// </summary>
        IStatSettings StatCommonSettings { get; }

        /// <summary>
        /// May be null: no proxy is configured.
        /// </summary>
        IProxySettings ProxySettings { get; }

        IMkSettings MkSettings { get; }

        ICryptoSettings CryptoSettings { get; }

        /// <summary>
        /// False when a value that the module system needs to start is missing.
        /// </summary>
        bool IsSettingsNormal();
    }
}
