/*
 * Groups the application's settings into parts: ASP.NET service, folders, two databases, WebView2,
 * proxy, OS integration, MK-Online, statistics, product info and referent mode.
 */
using Config.Interfaces.Parts;
using Config.Interfaces.Parts.MkSettings;

namespace Config.Interfaces
{
    public interface IWebAppConfig
    {
        IAspNetServiceSettings AspNetServiceSettings { get; }

        IFolderSettings FoldersSettings { get; }

        /// <summary>
        /// MainRefDbSettings and DoverDbSettings share one type but describe two separate
        /// databases.
        /// </summary>
        IDbSettings MainRefDbSettings { get; }

        IDbSettings DoverDbSettings { get; }

        IWebView2Settings WebView2Settings { get; }

        IProxySettings ProxySettings { get; }

        IOsIntegrationSettings OsIntegrationSettings { get; }

        IMkOnlineSettings MkOnlineSettings { get; }

        IStatSettings StatCommonSettings { get; }

        IProductInfo ProductInfo { get; }

        IReferentSettings ReferentSettings { get; }
    }
}
