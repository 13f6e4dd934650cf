/*
 * A single object answers every settings interface the host asks for, returning itself from each
 * section property. The database values are read through an FbConnectionStringBuilder that is
 * parsed when ConnectionString is set. Reading any of those values before that throws
 * NullReferenceException. The remaining MK, cache and cloud values are fixed for tests, while the
 * folder, statistics, proxy and crypto values are settable.
 */
using System;
using FirebirdSql.Data.FirebirdClient;
using Settings.Interfaces;
using Settings.Interfaces.Sub;

namespace ModuleSystem.Tests
{
    /// <summary>
    /// The host's settings as the tests hand them in. The database settings are there once a connection string is
    /// set, the statistics settings once a send address is set, the MK settings once the MK-Online address is set.
    /// </summary>
    internal class TestAppSettings : IAppSettings, IFolderSettings, IDbSettings, IStatSettings, IProxySettings, ICryptoSettings,
        IMkSettings, ICacheSettings, IMitaTroSettings
    {
        /// <summary>
        /// Environment variable that holds the Firebird connection string.
        /// </summary>
        private const string ServerSetting = "TX_FB_DATABASE";
        private FbConnectionStringBuilder _db;

        /// <summary>
        /// The Firebird server that .ci/run starts.
        /// </summary>
        public static string FirebirdConnectionString =>
            Environment.GetEnvironmentVariable(ServerSetting)
            ?? throw new InvalidOperationException($"{ServerSetting} is not set: .ci/run starts the Firebird server and sets it");

        public IFolderSettings FolderSettings => this;
        /// <summary>
        /// Null until ConnectionString has been set.
        /// </summary>
        public IDbSettings DbSettings => _db == null ? null : this;
        public IStatSettings StatCommonSettings => ServiceSendUri == null ? null : this;
        public IProxySettings ProxySettings => this;
        public IMkSettings MkSettings => ServiceConnectionAddress == null ? null : this;
        public ICryptoSettings CryptoSettings => this;
        public bool IsSettingsNormal() => true;

        public string PathToRootRefDir { get; set; }
        public string TempFileFolder { get; set; }
        public string LocalStorageFolder { get; set; }
        public string PathToStatFolder { get; set; }

        public string ConnectionString
        {
            // The getter returns the builder's string, which is rebuilt from the parsed keys, so
            // it may differ in spelling or order from the value that was set.
            get => _db?.ToString();
            set => _db = new FbConnectionStringBuilder(value);
        }

        /// <summary>
        /// These members dereference _db directly, so they are valid only after ConnectionString is
        /// set.
        /// </summary>
        public string UserId => _db.UserID;
        /// <summary>
        /// Explicit implementation, because the public Password belongs to the proxy settings and
        /// both interfaces declare one.
        /// </summary>
        string IDbSettings.Password => _db.Password;
        public string DataBaseName => _db.Database;
        public string Role => _db.Role;
        public string ClientLib => _db.ClientLibrary;
        public int ConnectionLifeTime => _db.ConnectionLifeTime;
        public string Charset => _db.Charset;
        public bool IsNetwork => true;
        public string NetworkAddress => _db.DataSource;
        public int ServerPort => _db.Port;

        /// <summary>
        /// Defaults to true, so a test only writes it to switch statistics off.
        /// </summary>
        public bool NeedOperateWithStat { get; set; } = true;
        public TimeSpan TimeBetweenStatSend { get; set; } = TimeSpan.FromHours(24);
        public string ServiceSendUri { get; set; }

        public string Url { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        public ICacheSettings CacheSettings => this;
        public IMitaTroSettings CloudStorageSettings => this;
        public string InitiatorName => "tests";
        public string InitiatorVersion => "1";
        public int CountOfTryGetResult => 5;
        public TimeSpan TimeOut => TimeSpan.FromSeconds(10);
        public TimeSpan TimeBtwReqRes => TimeSpan.FromMilliseconds(100);
        public string TempQueueName => "";
        public string ServiceConnectionAddress { get; set; }
        public bool IsCacheEnabled => false;
        public string CacheDbName => "mkcache";
        /// <summary>
        /// Follows PathToRootRefDir, so the cache database folder moves with the root folder.
        /// </summary>
        public string PathToDbFolder => PathToRootRefDir;
        public bool SendWithStorage => false;
        public bool SendWithZipIfError => false;

        public bool CheckChain { get; set; }
        public bool CheckCrl { get; set; }
    }
}
