/*
 * Drives WebAppConfigBuilder over ini files written into a fresh temp tree and checks the settings
 * it produces. The tests cover how local and network installs derive folders and database
 * locations, how the database file name is defaulted, and how flag and number values are parsed.
 * Each test writes the two settings files through WriteIni, builds, then asserts. TearDown deletes
 * the whole tree, which also removes the files that land beside the root on Linux.
 */
using System;
using System.IO;
using Config;
using Config.Interfaces;
using Config.Parts;
using NUnit.Framework;

namespace WebModule.Tests
{
    public class WebAppConfigBuilderTests
    {
        private string _tmp;
        private string _root;
        private string _dbFolder;

        [SetUp]
        public void SetUp()
        {
            _tmp = Path.Combine(Path.GetTempPath(), "cfg-" + Guid.NewGuid());
            _root = Path.Combine(_tmp, "Referent");
            _dbFolder = Path.Combine(_root, "Db");
            Directory.CreateDirectory(_root);
        }

        [TearDown]
        public void TearDown()
        {
            if (Directory.Exists(_tmp)) Directory.Delete(_tmp, true);
        }

        // The builder reads PathToRootRefDir + @"\" + name; on Linux that names a file beside the root folder.
        private void WriteIni(string name, string text) => File.WriteAllText(_root + @"\" + name, text);

        private void WriteReferentIni(string db = "", string mkOnline = "")
        {
            // Referent.ini has no Password in [Proxy] while Referent0.ini supplies one. Login log
            // and password 123 are asserted together, so values are merged, and Referent.ini wins
            // for keys it does set (log over other, user over user0).
            WriteIni("Referent.ini", "[Proxy]\nLogin=log\n[MkOnlineProxy]\n" + mkOnline + "\n[DB]\nDB=" + db + "\nUserName=user\n");
            WriteIni("Referent0.ini", "[Proxy]\nLogin=other\nPassword=123\n[DB]\nUserName=user0\nConnectEncoding=UTF8\n");
        }

        /// <summary>
        /// Only IsNetWorkFolder varies between tests; the product info and folder layout stay
        /// fixed.
        /// </summary>
        private IWebAppConfig Build(bool isNetwork = false)
        {
            var folders = new FolderSettings
            {
                PathToRootRefDir = _root,
                PathToDbFolder = _dbFolder,
                StartUpFolder = Path.Combine(_root, "WebModuleSystem"),
                IsNetWorkFolder = isNetwork
            };
            return new WebAppConfigBuilder(new ProductInfo { InitiatorName = "Unit", InitiatorVersion = "1.1" }, folders).BuildWebAppConfig();
        }

        [Test]
        public void LocalInstallDerivesFoldersAndDatabasesFromRootAndIniFiles()
        {
            WriteReferentIni(db: "Main");

            var config = Build();

            Assert.AreEqual(Path.Combine(_root, "WebModuleSystem", "Web"), config.WebView2Settings.FlutterWebFolder);
            Assert.AreEqual(Path.Combine(_root, "WebModuleSystem", "WebView2_runtime"), config.WebView2Settings.ExecutableFolder);
            Assert.IsNotNull(config.WebView2Settings.UserFolder);
            Assert.AreEqual("log", config.ProxySettings.Login);
            Assert.AreEqual("123", config.ProxySettings.Password);
            Assert.AreEqual("", config.ProxySettings.Url);

            var main = config.MainRefDbSettings;
            Assert.AreEqual(Path.Combine(_dbFolder, "Main.fdb"), main.DataBaseName);
            Assert.AreEqual(Path.Combine(_root, "fbclient.dll"), main.ClientLib);
            Assert.AreEqual("user", main.UserId);
            Assert.AreEqual("masterkey", main.Password);
            Assert.AreEqual("UTF8", main.Charset);
            Assert.IsFalse(main.IsNetwork);
            Assert.IsNull(main.NetworkAddress);
            Assert.AreEqual(0, main.ServerPort);

            var dover = config.DoverDbSettings;
            Assert.AreEqual(Path.Combine(_dbFolder, "dover.fdb"), dover.DataBaseName);
            // The dover database keeps the default user sysdba even though [DB] names user, so
            // that section's UserName applies to the main database only.
            Assert.AreEqual("sysdba", dover.UserId);
            Assert.AreEqual("UTF8", dover.Charset);
        }

        [Test]
        public void NetworkInstallTakesServerFromDbConnectionIniAndLeavesLocalFoldersUnset()
        {
            // Neither ini gives a port, yet 3050 is asserted, and the server name comes only from
            // dbconnection.ini in network mode.
            WriteReferentIni();
            WriteIni("dbconnection.ini", "[DBConnectionSettings]\nServerName=dbhost\n");

            var config = Build(isNetwork: true);

            Assert.IsNull(config.WebView2Settings.ExecutableFolder);
            Assert.IsNull(config.WebView2Settings.UserFolder);
            Assert.AreEqual(Path.Combine(_root, "WebModuleSystem", "Web"), config.WebView2Settings.FlutterWebFolder);
            foreach (var db in new[] { config.MainRefDbSettings, config.DoverDbSettings })
            {
                Assert.IsTrue(db.IsNetwork);
                Assert.AreEqual("dbhost", db.NetworkAddress);
                Assert.AreEqual(3050, db.ServerPort);
            }
        }

        /// <summary>
        /// An empty DB value falls back to Referent.fdb, and a name that already has an extension
        /// is kept as is. By contrast, "Main" in the first test gets .fdb appended.
        /// </summary>
        [TestCase("", "Referent.fdb")]
        [TestCase("data.gdb", "data.gdb")]
        public void DatabaseFileNameDefaultsOrKeepsItsExtension(string db, string fileName)
        {
            WriteReferentIni(db: db);

            Assert.AreEqual(Path.Combine(_dbFolder, fileName), Build().MainRefDbSettings.DataBaseName);
        }

        [Test]
        public void FlagsAcceptYesNoAndDigits()
        {
            // The values mix no/YES and 0/1, so yes/no in any case and digits are both accepted as
            // flags. timeout_second 45 becomes a 45-second TimeSpan.
            WriteReferentIni(mkOnline: "cloud_storage_enabled=no\nload_with_zip_if_error=YES\nsend_stat=0\nDisableMKOnline=1\ntimeout_second=45");

            var mk = Build().MkOnlineSettings;

            Assert.IsFalse(mk.CloudStorageSettings.SendWithStorage);
            Assert.IsTrue(mk.CloudStorageSettings.SendWithZipIfError);
            Assert.IsFalse(mk.NeedCollectStat);
            Assert.IsTrue(mk.IsDisabled);
            Assert.AreEqual(TimeSpan.FromSeconds(45), mk.TimeOut);
        }

        /// <summary>
        /// "on" is not an accepted flag word and "abc" is not a number. Either one makes the build
        /// throw FormatException instead of falling back to a default.
        /// </summary>
        [TestCase("cloud_storage_enabled=on")]
        [TestCase("timeout_second=abc")]
        public void UnreadableFlagOrNumberFailsTheBuild(string line)
        {
            WriteReferentIni(mkOnline: line);

            Assert.Throws<FormatException>(() => Build());
        }
    }
}
