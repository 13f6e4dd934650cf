/*
 * Checks that a TestDatabases built with no extra services reports through IDbSettings that
 * connections are allowed.
 */
using Db.Interfaces.DbProvider;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class DbConnectionSettingsTests
    {
        [Test]
        public void ConnectionIsAllowedWhenBothDatabasesOpen()
        {
            using var db = new TestDatabases(_ => { });

            Assert.IsTrue(db.Get<IDbSettings>().IsConnectionAllowed);
        }
    }
}
