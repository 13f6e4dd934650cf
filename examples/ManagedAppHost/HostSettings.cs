using System;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using Settings.Interfaces;
using Settings.Interfaces.Sub;

namespace ManagedAppHost
{
    /// <summary>
    /// The settings that the host hands to the module system: the root folder (which holds ModuleSystem.config), the
    /// temp folder (the local document store and the statistics folder lie under it too), the Firebird database, given
    /// as a FirebirdClient connection string, and the addresses of the statistics server and MK-Online. No proxy.
    /// </summary>
    internal class HostSettings : IAppSettings, IFolderSettings, IDbSettings, ICryptoSettings, IStatSettings, IMkSettings,
        ICacheSettings, IMitaTroSettings
    {
        private readonly FbConnectionStringBuilder _db;

        public HostSettings(string root, string temp, string db, string statUri, string mkOnlineUri)
        {
            // Relative paths are resolved against the working directory at construction. Later
            // directory changes therefore do not move them.
            PathToRootRefDir = Path.GetFullPath(root);
            TempFileFolder = Path.GetFullPath(temp);
            // The storage folder is only named here and is not created.
            LocalStorageFolder = Path.Combine(TempFileFolder, "storage");
            // Creates Stat and any missing parent, including the temp folder, at construction. An
            // invalid path throws here.
            PathToStatFolder = Directory.CreateDirectory(Path.Combine(TempFileFolder, "Stat")).FullName;
            // The builder parses the connection string now, so a malformed one fails in the
            // constructor.
            _db = new FbConnectionStringBuilder(db);
            ServiceSendUri = statUri;
            ServiceConnectionAddress = mkOnlineUri;
        }

        public IFolderSettings FolderSettings => this;
        public IDbSettings DbSettings => this;
        public IStatSettings StatCommonSettings => this;
        public IProxySettings ProxySettings => null;
        public IMkSettings MkSettings => this;
        public ICryptoSettings CryptoSettings => this;

        /// <summary>
        /// The root folder must exist. The temp folder only needs a name, and the connection string
        /// must name a database.
        /// </summary>
        public bool IsSettingsNormal() =>
            Directory.Exists(PathToRootRefDir) && !string.IsNullOrEmpty(TempFileFolder) && !string.IsNullOrEmpty(DataBaseName);

        public string PathToRootRefDir { get; }
        public string TempFileFolder { get; }
        public string LocalStorageFolder { get; }
        public string PathToStatFolder { get; }

        public string UserId => _db.UserID;
        public string Password => _db.Password;
        public string DataBaseName => _db.Database;
        public string Role => _db.Role;
        public string ClientLib => _db.ClientLibrary;
        public int ConnectionLifeTime => _db.ConnectionLifeTime;
        public string Charset => _db.Charset;
        /// <summary>
        /// Always reported as a network server, reached at the data source and port from the
        /// connection string.
        /// </summary>
        public bool IsNetwork => true;
        public string NetworkAddress => _db.DataSource;
        public int ServerPort => _db.Port;

        public bool CheckChain => true;
        public bool CheckCrl => true;

        public bool NeedOperateWithStat => true;
        public TimeSpan TimeBetweenStatSend => TimeSpan.FromDays(1);
        public string ServiceSendUri { get; }

        public ICacheSettings CacheSettings => this;
        public IMitaTroSettings CloudStorageSettings => this;
        public string InitiatorName => "ManagedAppHost";
        public string InitiatorVersion => "1.0";
        public int CountOfTryGetResult => 10;
        public TimeSpan TimeOut => TimeSpan.FromSeconds(30);
        public TimeSpan TimeBtwReqRes => TimeSpan.FromMilliseconds(500);
        public string TempQueueName => "";
        public string ServiceConnectionAddress { get; }
        public bool IsCacheEnabled => false;
        public string CacheDbName => "mkcache";
        public string PathToDbFolder => TempFileFolder;
        public bool SendWithStorage => false;
        public bool SendWithZipIfError => false;
    }
}
