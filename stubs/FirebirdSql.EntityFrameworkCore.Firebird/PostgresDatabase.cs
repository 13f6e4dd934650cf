// Stand-in part of the EF Core Firebird provider (package FirebirdSql.EntityFrameworkCore.Firebird): maps a Firebird
// database file to a PostgreSQL database and creates that database with its schema (and Firebird's MIN over a BOOLEAN)
// when it is first opened.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Npgsql;

namespace FirebirdSql.EntityFrameworkCore.Firebird
{
    internal sealed class PostgresDatabase : DbConnectionInterceptor
    {
        /// <summary>
        /// Server address and account, as an Npgsql connection string (Host, Port, Username, Password).
        /// </summary>
        public const string ServerSetting = "TX_PG_CONNECTION";

        public static readonly PostgresDatabase Creator = new();

        private static readonly HashSet<string> Ready = new();
        private static readonly AsyncLocal<bool> Creating = new();

        /// <summary>
        /// The PostgreSQL connection string for the database file that a Firebird connection string names
        /// ("server:path" or a path), with dates read day first as Firebird's dd.MM.yyyy text.
        /// </summary>
        public static string ConnectionString(string firebirdConnectionString)
        {
            var server = Environment.GetEnvironmentVariable(ServerSetting);
            if (string.IsNullOrEmpty(server))
                throw new InvalidOperationException($"Переменная окружения {ServerSetting} не задана: нужен адрес и учётная запись сервера PostgreSQL");
            var file = new FbConnectionStringBuilder(firebirdConnectionString).Database;
            return new NpgsqlConnectionStringBuilder(server)
            {
                Database = DatabaseName(file),
                Options = "-c DateStyle=ISO,DMY"
            }.ToString();
        }

        /// <summary>
        /// The file's name without folder, host or extension, in lower case, with every other character than a
        /// latin letter, digit or underscore turned into an underscore.
        /// </summary>
        public static string DatabaseName(string file)
        {
            var name = Path.GetFileNameWithoutExtension(file.Split('/', '\\', ':').Last()).ToLowerInvariant();
            if (name.Length == 0)
                throw new ArgumentException($"В строке подключения не указан файл базы данных [{file}]");
            return new string(name.Select(c => c is >= 'a' and <= 'z' or >= '0' and <= '9' ? c : '_').ToArray());
        }

        public override InterceptionResult ConnectionOpening(DbConnection connection, ConnectionEventData eventData, InterceptionResult result)
        {
            EnsureCreated(connection, eventData.Context);
            return result;
        }

        public override ValueTask<InterceptionResult> ConnectionOpeningAsync(DbConnection connection, ConnectionEventData eventData,
            InterceptionResult result, CancellationToken cancellationToken = default)
        {
            EnsureCreated(connection, eventData.Context);
            return ValueTask.FromResult(result);
        }

        private static void EnsureCreated(DbConnection connection, DbContext context)
        {
            if (context == null || Creating.Value)
                return;
            lock (Ready)
            {
                if (Ready.Contains(connection.ConnectionString))
                    return;
                Creating.Value = true;
                // Test projects run side by side in processes of their own and may open one database file at once:
                // a server-wide advisory lock keyed by the database name lets one process create it at a time.
                using var server = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(connection.ConnectionString) { Database = "postgres", Pooling = false }.ToString());
                server.Open();
                using var lockCommand = new NpgsqlCommand("SELECT pg_advisory_lock(hashtext(@name))", server);
                lockCommand.Parameters.AddWithValue("name", connection.Database);
                lockCommand.ExecuteNonQuery();
                try
                {
                    context.Database.EnsureCreated();
                    // Firebird takes MIN over a BOOLEAN (false before true); PostgreSQL has it only as bool_and.
                    context.Database.ExecuteSqlRaw("CREATE OR REPLACE AGGREGATE min(boolean) (SFUNC = booland_statefunc, STYPE = boolean)");
                }
                finally
                {
                    Creating.Value = false;
                }
                Ready.Add(connection.ConnectionString);
            }
        }
    }
}
