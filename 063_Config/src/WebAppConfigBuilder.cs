/*
 * Builds one WebAppConfig from INI files in the root reference folder. The constructor stores the
 * product info and folder settings. BuildWebAppConfig then parses Referent.ini and Referent0.ini,
 * plus dbconnection.ini for a network folder, and runs each Build step to set one part of the
 * config. Every step reads values through the GetIniData overloads, which try Referent.ini first,
 * then Referent0.ini, then a coded default, and convert the result to bool, int or string. Because
 * the parsed files live in fields, the steps work only after BuildWebAppConfig has read them.
 */
using Config.Interfaces;
using Config.Interfaces.Parts;
using Config.Parts;
using Config.Parts.MkSetting;
using IniParser;
using IniParser.Model;
using System;
using System.IO;

namespace Config
{
    public class WebAppConfigBuilder : IWebAppConfigBuilder
    {
        /// <summary>
        /// Parsed Referent.ini, consulted first for every key.
        /// </summary>
        IniData _data;

        /// <summary>
        /// Parsed Referent0.ini, used only when the key's value in Referent.ini is null.
        /// </summary>
        IniData _data0;

        /// <summary>
        /// Parsed dbconnection.ini. It stays null unless the folder is a network folder, and
        /// GetDbConnParameter checks for that.
        /// </summary>
        IniData _dataDbConnection;

        /// <summary>
        /// The single instance that each build fills and returns. A second BuildWebAppConfig call
        /// rereads the files and overwrites this same object's parts.
        /// </summary>
        WebAppConfig _webAppConfig = new WebAppConfig();

        FileIniDataParser _fileIniDataParser = new FileIniDataParser();

        /// <summary>
        /// folderSettings must carry PathToRootRefDir, and PathToDbFolder for the database paths,
        /// before BuildWebAppConfig runs, because every file path is built from them.
        /// </summary>
        public WebAppConfigBuilder(IProductInfo productInfo, IFolderSettings folderSettings)
        {
            _webAppConfig.ProductInfo = productInfo;
            _webAppConfig.FoldersSettings = folderSettings;
        }

        public IWebAppConfig BuildWebAppConfig()
        {
            // Paths are joined with a backslash, so a root of C:\Ref gives C:\Ref\Referent.ini.
            _data = _fileIniDataParser.ReadFile(_webAppConfig.FoldersSettings.PathToRootRefDir + @"\Referent.ini");
            _data0 = _fileIniDataParser.ReadFile(_webAppConfig.FoldersSettings.PathToRootRefDir + @"\Referent0.ini");
            if (_webAppConfig.FoldersSettings.IsNetWorkFolder)
            {
                _dataDbConnection = _fileIniDataParser.ReadFile(_webAppConfig.FoldersSettings.PathToRootRefDir + @"\dbconnection.ini");
            }
            // The steps do not depend on one another; each needs only the parsed files above.
            BuildView2Settings();
            BuildAspNetServiceSettings();
            BuildProxySettings();
            BuildOsIntegrationSettings();
            BuildMkOnlineSettings();
            BuildStatCommonSettings();
            BuildMainRefDbSettings();
            BuildDoverDbSettings();
            BuildReferentSettings();
            return _webAppConfig;
        }

        /// <summary>
        /// For a network folder the executable and user folders are left null. Otherwise the
        /// executable folder comes from WebModule/WebView2RuntimeDir or a default under the root's
        /// WebModuleSystem folder, and the user folder sits under the user's application data. The
        /// UI folder is read in both cases.
        /// </summary>
        void BuildView2Settings()
        {
            _webAppConfig.WebView2Settings = new WebView2Settings
            {
                ExecutableFolder = _webAppConfig.FoldersSettings.IsNetWorkFolder ? null : GetIniData("WebModule", "WebView2RuntimeDir", Path.Combine(_webAppConfig.FoldersSettings.PathToRootRefDir, "WebModuleSystem", "WebView2_runtime")),
                UserFolder = _webAppConfig.FoldersSettings.IsNetWorkFolder ? null : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Referent", "WebReferent", "WebApp"),
                FlutterWebFolder = GetIniData("WebModule", "UIDir", Path.Combine(_webAppConfig.FoldersSettings.PathToRootRefDir, "WebModuleSystem", "Web")),
            };
        }

        /// <summary>
        /// The module's HTTP service runs only where a port is given. Example: AspNetServicePort=8081.
        /// </summary>
        void BuildAspNetServiceSettings()
        {
            // A missing or empty key gives 0, and so does no negative value pass the check,
            // leaving the service disabled. A non-numeric value makes int.Parse throw.
            var port = GetIniData("WebModule", "AspNetServicePort", 0);
            _webAppConfig.AspNetServiceSettings = new AspNetServiceSettings { IsServiceEnabled = port > 0, Port = port };
        }

        void BuildProxySettings()
        {
            _webAppConfig.ProxySettings = new ProxySettings
            {
                Login = GetIniData("Proxy", "Login", string.Empty),
                Password = GetIniData("Proxy", "Password", string.Empty),
                Url = GetIniData("Proxy", "Url", string.Empty)
            };
        }

        void BuildOsIntegrationSettings()
        {
            // This replaces the object the WebAppConfig constructor created. Its defaults equal
            // the constructor's URLs, so the addresses stay the same when the keys are absent.
            _webAppConfig.OsIntegrationSettings = new OsIntegrationSettings()
            {
                ApiServiceUrl = GetIniData("WebModule", "ApiServiceUrl", "https://api-online.vendor.example"),
                RedirectServiceUrl = GetIniData("WebModule", "RedirectServiceUrl", "https://online.vendor.example")
            };
        }

        void BuildMkOnlineSettings()
        {
            // Every flag defaults to true except DisableMKOnline. CountOfTryGetResult is fixed at
            // 30, and the cache file name set here overrides the CacheSettings default.
            // timeout_second is read as whole seconds, so the default 30 gives 00:00:30;
            // TimeBtwReqRes is also in seconds, with a default of 1.
            _webAppConfig.MkOnlineSettings = new MkOnlineSettings
            {
                CloudStorageSettings = new MitaTroSettings
                {
                    SendWithStorage = GetIniData("MkOnlineProxy", "cloud_storage_enabled", true),
                    SendWithZipIfError = GetIniData("MkOnlineProxy", "load_with_zip_if_error", true),
                },
                CacheSettings = new CacheSettings
                {
                    CacheDbName = "RefMkCacheDb.db",
                    IsCacheEnabled = GetIniData("MkOnlineProxy", "cache_enabled", true)
                },
                NeedCollectStat = GetIniData("MkOnlineProxy", "send_stat", true),
                CountOfTryGetResult = 30,
                ServiceConnectionAddress = GetIniData("MkOnlineProxy", "OnlineMainAddress", string.Empty),
                TimeOut = TimeSpan.FromSeconds(GetIniData("MkOnlineProxy", "timeout_second", 30)),
                TimeBtwReqRes = TimeSpan.FromSeconds(GetIniData("MkOnlineProxy", "TimeBtwReqRes", 1)),
                TempQueueName = GetIniData("MkOnlineProxy", "temp_queue_name", string.Empty),
                IsDisabled = GetIniData("MkOnlineProxy", "DisableMKOnline", false)
            };
        }

        void BuildStatCommonSettings()
        {
            // TimeBetweenSendInfo is counted in hours, so the default 24 gives a one-day interval
            // and 6 gives six hours.
            _webAppConfig.StatCommonSettings = new StatSettings
            {
                ServiceSendUri = GetIniData("Referent", "SendInfoURL", "http://stats.vendor.example/CMService/v08/CMService.asmx/GetConfigDataVersionSTR"),
                NeedOperateWithStat = GetIniData("Referent", "NeedSendInfo", true),
                TimeBetweenStatSend = TimeSpan.FromHours(GetIniData("Referent", "TimeBetweenSendInfo", 24))
            };
        }

        void BuildMainRefDbSettings()
        {
            // For a network folder the address comes from ServerName in dbconnection.ini and the
            // port is fixed at 3050; a local folder gets a null address and port 0. The DB/DB file
            // name passes through GetFileNameDb and is joined to PathToDbFolder. Logging is on
            // only when IsLoggerEnabled is exactly 1.
            _webAppConfig.MainRefDbSettings = new DbSettings()
            {
                IsNetwork = _webAppConfig.FoldersSettings.IsNetWorkFolder,
                UserId = GetIniData("DB", "UserName", "sysdba"),
                Password = GetIniData("DB", "UserPwd", "masterkey"),
                Role = "RDB$ADMIN",
                ClientLib = Path.Combine(_webAppConfig.FoldersSettings.PathToRootRefDir, "fbclient.dll"),
                Charset = GetIniData("DB", "ConnectEncoding", "WIN1251"),
                ConnectionLifeTime = 60,
                NetworkAddress = _webAppConfig.FoldersSettings.IsNetWorkFolder ? GetDbConnParameter("ServerName") : null,
                ServerPort = _webAppConfig.FoldersSettings.IsNetWorkFolder ? 3050 : 0,
                DataBaseName = Path.Combine(_webAppConfig.FoldersSettings.PathToDbFolder, GetFileNameDb(GetIniData("DB", "DB", string.Empty))),
                IsLoggerEnabled = GetIniData("DB", "IsLoggerEnabled", 0) == 1
            };
        }

        void BuildDoverDbSettings()
        {
            // Same shape as the main database settings, but with fixed credentials and the fixed
            // file dover.fdb. It still shares the main database's encoding, logger flag and
            // network address.
            _webAppConfig.DoverDbSettings = new DbSettings()
            {
                IsNetwork = _webAppConfig.FoldersSettings.IsNetWorkFolder,
                UserId = "sysdba",
                Password = "masterkey",
                Role = "RDB$ADMIN",
                ClientLib = Path.Combine(_webAppConfig.FoldersSettings.PathToRootRefDir, "fbclient.dll"),
                Charset = GetIniData("DB", "ConnectEncoding", "WIN1251"),
                ConnectionLifeTime = 60,
                NetworkAddress = _webAppConfig.FoldersSettings.IsNetWorkFolder ? GetDbConnParameter("ServerName") : null,
                ServerPort = _webAppConfig.FoldersSettings.IsNetWorkFolder ? 3050 : 0,
                DataBaseName = Path.Combine(_webAppConfig.FoldersSettings.PathToDbFolder, GetFileNameDb("dover.fdb")),
                IsLoggerEnabled = GetIniData("DB", "IsLoggerEnabled", 0) == 1
            };
        }

        void BuildReferentSettings()
        {
            // True only for one exact integer under Referent/Ackom. A missing key reads as 0 and
            // gives false, and a non-numeric value throws from int.Parse.
            _webAppConfig.ReferentSettings = new ReferentSettings
            {
                TellarixMode = GetIniData("Referent", "Ackom", 0) == 2024
            };
        }

        /// <summary>
        /// Normalises a database file name. A null or empty name gives Referent.fdb, a name without
        /// an extension gets .fdb (main becomes main.fdb), and a name with any extension, such as
        /// main.gdb, is kept.
        /// </summary>
        private string GetFileNameDb(string name)
        {
            if (string.IsNullOrEmpty(name))
                return "Referent.fdb";
            if (string.IsNullOrEmpty(Path.GetExtension(name)))
                return name + ".fdb";
            return name;
        }

        /// <summary>
        /// Parses a flag: 1 or yes (any case) is true, 0 or no is false, and an empty value gives
        /// the default. Any other text goes to bool.Parse, which accepts true or false in any case
        /// and throws otherwise.
        /// </summary>
        private bool GetIniData(string section, string key, bool defaultValue)
        {
            // Referent.ini wins whenever its value is non-null; Referent0.ini is read only as a
            // fallback.
            string iniValue = _data[section][key]
                                 ?? _data0[section][key];
            if (string.IsNullOrEmpty(iniValue))
                return defaultValue;
            if (iniValue == "1" || iniValue.Equals("yes", StringComparison.InvariantCultureIgnoreCase))
                return true;
            if (iniValue == "0" || iniValue.Equals("no", StringComparison.InvariantCultureIgnoreCase))
                return false;
            return bool.Parse(iniValue);
        }

        /// <summary>
        /// String lookup with the same file precedence. The default parameter itself defaults to an
        /// empty string.
        /// </summary>
        private string GetIniData(string section, string key, string defaultValue = "")
        {
            string val = _data[section][key]
                                 ?? _data0[section][key];
            // An empty value in Referent.ini is not null, so it does not fall through to
            // Referent0.ini; the default is returned instead.
            if (string.IsNullOrEmpty(val))
                return defaultValue;
            return val;
        }

        /// <summary>
        /// Integer lookup parsed with int.Parse under the current culture. Non-numeric or
        /// out-of-range text throws rather than falling back to the default.
        /// </summary>
        private int GetIniData(string section, string key, int defaultValue)
        {
            string val = _data[section][key]
                                 ?? _data0[section][key];
            if (string.IsNullOrEmpty(val))
                return defaultValue;
            else
                return int.Parse(val);
        }

        /// <summary>
        /// Returns an empty string when the folder is local or dbconnection.ini was not read.
        /// Otherwise it returns the raw value from that file's DBConnectionSettings section.
        /// </summary>
        string GetDbConnParameter(string key)
        {
            if (!_webAppConfig.FoldersSettings.IsNetWorkFolder || _dataDbConnection == null)
                return string.Empty;
            else
                return _dataDbConnection["DBConnectionSettings"][key];
        }

        /// <summary>
        /// Deletes every subfolder of the WebView2 user folder and leaves the files at its top
        /// level. It does nothing when the folder is null or empty, as it is for network folders.
        /// </summary>
        void ClearUserFolder()
        {
            if (string.IsNullOrEmpty(_webAppConfig.WebView2Settings.UserFolder))
                return;
            // The outer catch also absorbs a user folder that does not exist yet.
            try
            {
                foreach (string dirToDelete in Directory.EnumerateDirectories(_webAppConfig.WebView2Settings.UserFolder))
                {
                    try
                    {
                        // A failure on one folder, such as a locked file, is swallowed so the
                        // remaining folders are still tried.
                        Directory.Delete(dirToDelete, recursive: true);
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
        }
    }
}
