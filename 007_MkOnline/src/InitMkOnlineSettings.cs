/*
 * Maps the web application's settings into the proxy's common configuration. If the online section
 * or the statistics section is missing, every part is built with its default constructor.
 * Otherwise the cache, initiator, connection, cloud-storage, statistics and proxy parts are each
 * filled from the matching settings. Helper methods build the parts that combine paths, set values
 * only under a condition or convert between interfaces.
 */
using Config.Interfaces;
using OnlineMkProxy.Config;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Config.Interfaces.PartSett;
using OnlineMkProxy.Config.PartSett;
using Config.Interfaces.Parts;
using System.IO;
using IProxySettings = OnlineMkProxy.Config.Interfaces.PartSett.IProxySettings;

namespace Mk.Online
{
    public static class InitMkOnlineSettings
    {
        public static IOnlineMkProxyCommonConfig ConvertToProxyConfig(this IWebAppConfig appSettings)
        {
            // Only these two sections are checked here. The full path below also reads
            // ProductInfo, FoldersSettings and the cloud-storage and cache subsections directly,
            // so those must be set whenever these two are.
            if (appSettings.MkOnlineSettings == null || appSettings.StatCommonSettings == null)
            {
                // In this fallback config ProxySettings is an empty object, whereas the full path
                // returns null for it when no proxy section is configured.
                return new OnlineMkProxyCommonConfig
                {
                    CacheConfig = new CacheConfig(),
                    CommonStatConfig = new CommonStatConfig(),
                    InitiatorInfo = new InitiatorSettings(),
                    OnlineMkConnectionSettings = new OnlineMkConnectionSettings(),
                    ProxySettings = new ProxySettings(),
                    MitaTroSettings = new MitaTroSettings()
                };
            }

            return new OnlineMkProxyCommonConfig
            {
                CacheConfig = GetCacheConfig(appSettings),
                InitiatorInfo = new InitiatorSettings
                {
                    InitiatorVerion = appSettings.ProductInfo.InitiatorVersion,
                    IntiatorName = appSettings.ProductInfo.InitiatorName
                },
                OnlineMkConnectionSettings = GenerateOnlineMKConnectionSettings(appSettings),
                MitaTroSettings = new MitaTroSettings
                {
                    LoadFileWithCloudStorage = appSettings.MkOnlineSettings.CloudStorageSettings.SendWithStorage,
                    SendWithZipIfCloudError = appSettings.MkOnlineSettings.CloudStorageSettings.SendWithZipIfError
                },
                CommonStatConfig = new CommonStatConfig
                {
                    FormatNameOfDb = "onlineMkProxyStat_{0}.db",
                    NeedWorkWithStat = appSettings.MkOnlineSettings.NeedCollectStat,
                    PathToDb = appSettings.FoldersSettings.PathToStatFolder
                }
                ,
                ProxySettings = GetActualProxySettings(appSettings.ProxySettings)
            };
        }

        /// <summary>
        /// Places the cache database in a DB subfolder of the root reference directory. For
        /// example, a root of /data/ref gives /data/ref/DB, and the file name comes from
        /// CacheDbName.
        /// </summary>
        private static CacheConfig GetCacheConfig(IWebAppConfig appSettings)
        {
            return new CacheConfig()
            {
                DbSettings = new DbSettings
                {
                    NameOfDb = appSettings.MkOnlineSettings.CacheSettings.CacheDbName,
                    PathToDirOfDb = Path.Combine(appSettings.FoldersSettings.PathToRootRefDir,"DB")
                },
                IsCacheEnabled = appSettings.MkOnlineSettings.CacheSettings.IsCacheEnabled

            }; 
        }

        /// <summary>
        /// Copies the retry count and timing values unchanged. The TempQueueName setting is
        /// assigned to TestQueueName.
        /// </summary>
        private static OnlineMkConnectionSettings
            GenerateOnlineMKConnectionSettings(IWebAppConfig appSettings)
        {
            var settings = new OnlineMkConnectionSettings
            {
                CountOfTryGetResult = appSettings.MkOnlineSettings.CountOfTryGetResult,
                TimeOut = appSettings.MkOnlineSettings.TimeOut,
                TimeBtwReqRes = appSettings.MkOnlineSettings.TimeBtwReqRes,
                TestQueueName = appSettings.MkOnlineSettings.TempQueueName
            };
            // The address is assigned only when it is non-empty, so a null or empty setting leaves
            // the property's own initial value in place.
            if (!string.IsNullOrEmpty(appSettings.MkOnlineSettings.ServiceConnectionAddress))
            {
                settings.ServiceConnectionAddress = appSettings.MkOnlineSettings.ServiceConnectionAddress;
            }
            return settings;
        }

        /// <summary>
        /// Converts the application's Parts.IProxySettings into the proxy's IProxySettings by
        /// copying the login, password and URL. A missing proxy section yields null, not an empty
        /// object.
        /// </summary>
        private static IProxySettings GetActualProxySettings(Config.Interfaces.Parts.IProxySettings proxyIntSettings)
        {
            if (proxyIntSettings == null)
            {
                return null;
            }

            return new ProxySettings
            {
                Login = proxyIntSettings.Login,
                Password = proxyIntSettings.Password,
                Url = proxyIntSettings.Url
            };
        }
    }
}
