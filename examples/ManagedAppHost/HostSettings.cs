using System.IO;
using FirebirdSql.Data.FirebirdClient;
using Settings.Interfaces;
using Settings.Interfaces.Sub;

namespace ManagedAppHost
{
    /// <summary>
    /// The settings that the host hands to the module system: the root folder (which holds ModuleSystem.config), the
    /// temp folder (the local document store lies under it too) and the Firebird database, given as a FirebirdClient
    /// connection string. Statistics, proxy and MK settings are not set.
    /// </summary>
    internal class HostSettings : IAppSettings, IFolderSettings, IDbSettings, ICryptoSettings
    {
        private readonly FbConnectionStringBuilder _db;

        public HostSettings(string root, string temp, string db)
        {
            PathToRootRefDir = Path.GetFullPath(root);
            TempFileFolder = Path.GetFullPath(temp);
            LocalStorageFolder = Path.Combine(TempFileFolder, "storage");
            _db = new FbConnectionStringBuilder(db);
        }

        public IFolderSettings FolderSettings => this;
        public IDbSettings DbSettings => this;
        public IStatSettings StatCommonSettings => null;
        public IProxySettings ProxySettings => null;
        public IMkSettings MkSettings => null;
        public ICryptoSettings CryptoSettings => this;

        public bool IsSettingsNormal() =>
            Directory.Exists(PathToRootRefDir) && !string.IsNullOrEmpty(TempFileFolder) && !string.IsNullOrEmpty(DataBaseName);

        public string PathToRootRefDir { get; }
        public string TempFileFolder { get; }
        public string LocalStorageFolder { get; }
        public string PathToStatFolder => null;

        public string UserId => _db.UserID;
        public string Password => _db.Password;
        public string DataBaseName => _db.Database;
        public string Role => _db.Role;
        public string ClientLib => _db.ClientLibrary;
        public int ConnectionLifeTime => _db.ConnectionLifeTime;
        public string Charset => _db.Charset;
        public bool IsNetwork => true;
        public string NetworkAddress => _db.DataSource;
        public int ServerPort => _db.Port;

        public bool CheckChain => true;
        public bool CheckCrl => true;
    }
}
