/*
 * Builds a Firebird connection string from IDbSettings. It defaults to an embedded server with SQL
 * dialect 3 and switches to a network server only when IsNetwork is set.
 */
using Config.Interfaces.Parts;
using FirebirdSql.Data.FirebirdClient;

namespace Db.Firebird.Config;

public static class FirebirdDbConfig
{
    public static string GenerateConnectionString(IDbSettings settings)
    {
        var builder = new FbConnectionStringBuilder
        {
            Role = settings.Role,
            ServerType = FbServerType.Embedded,
            UserID = settings.UserId,
            Charset = settings.Charset,
            ClientLibrary = settings.ClientLib,
            Password = settings.Password,
            Dialect = 3,
            Database = settings.DataBaseName,
            ConnectionLifeTime = settings.ConnectionLifeTime
        };
        // For network access the database path gets the host as a prefix and ServerType goes back
        // to Default. For example, NetworkAddress "srv" and DataBaseName "main.fdb" give Database
        // "srv:main.fdb".
        if (!settings.IsNetwork) return builder.ToString();
        builder.Port = settings.ServerPort;
        builder.ServerType = FbServerType.Default;
        builder.Database = settings.NetworkAddress + ":" + settings.DataBaseName;
        return builder.ToString();
    }
}
