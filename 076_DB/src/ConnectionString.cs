/*
 * Builds a Firebird embedded connection string from the supplied parameters and keeps it in static
 * state shared by the whole process. SetConnectionString must run before ToString, which otherwise
 * returns null.
 */
namespace DB
{
    using DBInterfaces;
    using FirebirdSql.Data.FirebirdClient;
    using System.IO;

    public class ConnectionString
    {
        private static string String { get; set; }

        public static void SetConnectionString(IDbConnectionParametrs connectionParametrs)
        {
            // DataSource is the directory part of the database path, e.g. C:\data\db.fdb gives
            // C:\data. Each call replaces the previously stored string.
            String = new FbConnectionStringBuilder
            {
                ClientLibrary = connectionParametrs.PathFbClient,
                Database = connectionParametrs.DatabaseName,
                DataSource = Path.GetDirectoryName(connectionParametrs.DatabaseName),
                UserID = connectionParametrs.Login,
                Password = connectionParametrs.Password,
                ConnectionLifeTime = 60,
                ServerType = FbServerType.Embedded,
                Dialect = 3,
                Role = "RDB$ADMIN",
                Charset = "WIN1251"
            }.ToString();
        }

        public new static string ToString()
        {
            return String;
        }
    }
}
