/*
 * Builds one Firebird connection string from the injected database settings when the object is
 * constructed and returns it from ToString. The builder starts as an embedded-server configuration
 * with dialect 3. When the settings mark the database as networked, it switches to the default
 * server type, sets the port and prefixes the database path with the network address.
 */
namespace DbAbstr.Firebird.Config
{
    using FirebirdSql.Data.FirebirdClient;

    public class CommonDbConf
    {
        private string _connectionString;

        public CommonDbConf(Settings.Interfaces.Sub.IDbSettings settings)
        {
            SetConnectionStr(settings);
        }

        private void SetConnectionStr(Settings.Interfaces.Sub.IDbSettings settings)
        {
            FbConnectionStringBuilder sb = new FbConnectionStringBuilder
            {
                Role = settings.Role,
                ServerType = FirebirdSql.Data.FirebirdClient.FbServerType.Embedded,
                UserID = settings.UserId,
                Charset = settings.Charset,
                ClientLibrary = settings.ClientLib,
                Password = settings.Password,
                Dialect = 3,
                Database = settings.DataBaseName,
                ConnectionLifeTime = settings.ConnectionLifeTime
            };

            if (settings.IsNetwork)
            {
                sb.Port = settings.ServerPort;
                sb.ServerType = FirebirdSql.Data.FirebirdClient.FbServerType.Default;
                // For example, address "dbhost" and name "data.fdb" become "dbhost:data.fdb".
                sb.Database = settings.NetworkAddress + ":" + settings.DataBaseName;
            }

            // The string is cached here, so later changes to the settings object are not picked
            // up.
            _connectionString = sb.ToString();
        }

        public override string ToString()
        {
            return _connectionString;
        }
    }
}
