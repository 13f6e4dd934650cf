/*
 * Builds a fresh Firebird database file in a temporary folder before each test and runs the
 * dover.sql schema script on it. It then seeds two natural persons, one legal person and one proxy
 * that links them. The test reads the proxy through DoverContext and follows its person ids, INN
 * and KPP back to the seeded rows. TearDown clears the connection pools before deleting the
 * folder, so no pooled connection keeps the database file open.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DB;
using DBInterfaces;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using NUnit.Framework;

namespace Libraries.Tests
{
    /// <summary>
    /// The power-of-attorney database in Firebird's embedded server (the client library and engine that .ci/run installs
    /// with the Firebird server), made fresh from 076's schema for each run.
    /// </summary>
    public class DoverDatabaseTests
    {
        /// <summary>
        /// Per-test temporary folder that holds the database file; a new Guid in its name keeps
        /// runs apart.
        /// </summary>
        private string _dir;

        /// <summary>
        /// Connection parameters handed to ConnectionString: the client library, login and password
        /// are fixed, and only the database path changes per test.
        /// </summary>
        private class Parameters : IDbConnectionParametrs
        {
            public string PathFbClient => "libfbclient.so.2";
            public string DatabaseName { get; set; }
            public string Login => "TX";
            public string Password => "tx";
        }

        [SetUp]
        public void SetUp()
        {
            // The host registers the code pages at its start, as 119 does; the connection's WIN1251 needs them.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _dir = Path.Combine(Path.GetTempPath(), "dover-" + Guid.NewGuid());
            Directory.CreateDirectory(_dir);
            // The connection string is set first because CreateDatabase and the connection below
            // both take it from ConnectionString.ToString().
            ConnectionString.SetConnectionString(new Parameters { DatabaseName = Path.Combine(_dir, "dover.fdb") });
            FbConnection.CreateDatabase(ConnectionString.ToString());
            using var connection = new FbConnection(ConnectionString.ToString());
            connection.Open();
            // The schema is read from the Schema folder in the test output directory, parsed into
            // statements and run as one batch on the open connection.
            var script = new FbScript(File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "Schema", "dover.sql")));
            script.Parse();
            var batch = new FbBatchExecution(connection);
            batch.AppendSqlStatements(script);
            batch.Execute();
            // Seed data: n1 is the representative, n2 both signs the proxy and is the legal
            // person's POSTPERSID, and the proxy's INN and KPP match l1's.
            Insert(connection, "INSERT INTO PROXY_NATPERS (ID, INN, LASTNAME, FIRSTNAME, THIRDNAME, PERSTYPE) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                "n1", "770200000001", "Петров", "Пётр", "Петрович", 1);
            Insert(connection, "INSERT INTO PROXY_NATPERS (ID, INN, LASTNAME, FIRSTNAME, THIRDNAME, PERSTYPE) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                "n2", "770100000002", "Иванов", "Иван", "Иванович", 2);
            Insert(connection, "INSERT INTO PROXY_LEGPERS (ID, INN, KPP, NAME, POSTPERSID) VALUES (@p0, @p1, @p2, @p3, @p4)",
                "l1", "7701234567", "770101001", "ООО Ромашка", "n2");
            Insert(connection, "INSERT INTO PROXY_PROXY (ID, INN, KPP, NUMBER, DATES, DATE_FIN, ID_PERS_RPS, ID_PERSP_ROXY) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                "p1", "7701234567", "770101001", "77-1", "01.04.2024", "31.03.2025", "n2", "n1");
        }

        [TearDown]
        public void TearDown()
        {
            // Pooled connections can keep the database file open after dispose; clearing them
            // first lets the folder be deleted.
            FbConnection.ClearAllPools();
            Directory.Delete(_dir, true);
        }

        [Test]
        public void StoredProxiesAreReadWithTheirPersons()
        {
            using var db = new DoverContext();

            // The proxy is found by number, then each related row is looked up by the key the
            // proxy carries: the representative by IdPersProxy, the principal by INN and KPP, and
            // the signer by IdPersRps.
            var proxy = db.Proxy.Single(p => p.Number == "77-1");
            var representative = db.Natpers.Single(n => n.Id == proxy.IdPersProxy);
            var principal = db.Legpers.Single(l => l.Inn == proxy.Inn && l.Kpp == proxy.Kpp);
            var signer = db.Natpers.Single(n => n.Id == proxy.IdPersRps);

            Assert.AreEqual(("01.04.2024", "31.03.2025"), (proxy.Dates, proxy.DateFin));
            Assert.AreEqual(("Петров", "Пётр", "Петрович", 1), (representative.Lastname, representative.Firstname, representative.Thirdname, representative.PersType));
            // The legal person's PostPersId must point at the same row that was found as the
            // signer.
            Assert.AreEqual(("ООО Ромашка", signer.Id), (principal.Name, principal.PostPersId));
            Assert.AreEqual("Иванов", signer.Lastname);
        }

        private static void Insert(FbConnection connection, string sql, params object[] values)
        {
            using var command = new FbCommand(sql, connection);
            for (var i = 0; i < values.Length; i++)
                command.Parameters.Add(new FbParameter("@p" + i, values[i]));
            command.ExecuteNonQuery();
        }
    }
}
