/*
 * Aggregates every settings part of the web module into one object, which WebAppConfigBuilder
 * fills. Apart from OsIntegrationSettings, which the constructor presets with default service
 * URLs, every part stays null until assigned.
 */
using Config.Interfaces;
using Config.Interfaces.Parts;
using Config.Interfaces.Parts.MkSettings;
using Config.Parts;
using Config.Parts.MkSetting;
using Helper.Static.Common;
using IniParser;
using IniParser.Model;

namespace Config
{
    public class WebAppConfig : IWebAppConfig
    {
        public IAspNetServiceSettings AspNetServiceSettings { get; set; }

        public IFolderSettings FoldersSettings { get; set; }

        public IDbSettings MainRefDbSettings { get; set; }

        public IDbSettings DoverDbSettings { get; set; }

        public IWebView2Settings WebView2Settings { get; set; }

        public IProxySettings ProxySettings { get; set; }

        public IOsIntegrationSettings OsIntegrationSettings { get; set; }

        public IMkOnlineSettings MkOnlineSettings { get; set; }

        public IStatSettings StatCommonSettings { get; set; }

        public IProductInfo ProductInfo { get; set; }

        public IReferentSettings ReferentSettings { get; set; }

        /// <summary>
        /// Presetting the integration URLs gives defaults even to a config the builder did not
        /// produce. BuildOsIntegrationSettings later replaces this object.
        /// </summary>
        public WebAppConfig()
        {
            OsIntegrationSettings = new OsIntegrationSettings()
            {
                ApiServiceUrl = "https://api-online.vendor.example",
                RedirectServiceUrl = "https://online.vendor.example"
            };
        }

        public override string ToString() => this.TypeToString();
    }
}
