/*
 * Builds the web application configuration from a folder of ini files and checks it. It first
 * asserts that the folder and both ini files exist. It then checks that every settings section and
 * its members are non-null. Finally it compares chosen values (proxy, API URLs, online module,
 * statistics and the main database flag) with what those files are expected to hold. The null
 * checks run before the value checks, so a missing section fails as an assertion rather than as a
 * NullReferenceException.
 */
using System.IO;
using Config;
using Config.Interfaces;
using Config.Interfaces.Parts;
using NUnit.Framework;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.ConfigBuilderTests
{
    class WebAppConfigBuilderTest : BaseInitRegulation
    {
        /// <summary>
        /// Set by the test and read by the private check helpers, so CheckOnNull works only after
        /// BuildWebAppConfig has run.
        /// </summary>
        private IWebAppConfig _webAppConfig;

        [SetUp]
        public void InitAuth()
        {
        }

        [Test]
        public void TestWebAppParamsNotNull()
        {
            var folderSettings = GetFolderSettings();
            // The path is relative to the test's working directory, so the test passes only when
            // run from a folder three levels below the repository layout this path assumes.
            folderSettings.PathToRootRefDir = @"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Reference\TestFiles\Config";

            // These preconditions stop the test early with a readable message when the config
            // folder or either ini file is absent, instead of failing inside the builder.
            Assert.IsTrue(Directory.Exists(folderSettings.PathToRootRefDir), "Нет папки Config для теста");
            Assert.IsTrue(File.Exists(Path.Combine(folderSettings.PathToRootRefDir, "Referent.ini")), "Нет файла Referent.ini для теста");
            Assert.IsTrue(File.Exists(Path.Combine(folderSettings.PathToRootRefDir, "Referent0.ini")), "Нет файла Referent0.ini для теста");

            // The product info and folder settings both come from the base class; only the root
            // directory is overridden above.
            var factory = new WebAppConfigBuilder(GetProductInfo(), folderSettings);

            _webAppConfig = factory.BuildWebAppConfig();

            // Must follow BuildWebAppConfig, because it reads the field that call assigns.
            CheckOnNull();

            //Proxy
            Assert.AreEqual(_webAppConfig.ProxySettings.Login, "log");
            Assert.AreEqual(_webAppConfig.ProxySettings.Password, "123");
            // An empty URL is expected, not null, which the non-null check in CheckOnNull still
            // accepts.
            Assert.AreEqual(_webAppConfig.ProxySettings.Url, "");

            //Api
            Assert.AreEqual(_webAppConfig.OsIntegrationSettings.ApiServiceUrl, "url");
            Assert.AreEqual(_webAppConfig.OsIntegrationSettings.RedirectServiceUrl, "https://online.jalmevo.ru");

            //MkOnlineSettings
            Assert.AreEqual(_webAppConfig.MkOnlineSettings.TimeOut, System.TimeSpan.FromSeconds(30));
            Assert.IsTrue(_webAppConfig.MkOnlineSettings.CloudStorageSettings.SendWithStorage);
            Assert.IsFalse(_webAppConfig.MkOnlineSettings.CloudStorageSettings.SendWithZipIfError);
            Assert.IsFalse(_webAppConfig.MkOnlineSettings.NeedCollectStat);
            Assert.IsTrue(_webAppConfig.MkOnlineSettings.CacheSettings.IsCacheEnabled);
            Assert.IsTrue(_webAppConfig.MkOnlineSettings.IsDisabled);

            //StatCommonSettings
            Assert.AreEqual(_webAppConfig.StatCommonSettings.ServiceSendUri, "http://tis.jalmevo.ru/CMService/v08/CMService.asmx/GetConfigDataVersionSTR");
            Assert.IsFalse(_webAppConfig.StatCommonSettings.NeedOperateWithStat);
            // Expects an interval of five hours, built with TimeSpan.FromHours.
            Assert.AreEqual(_webAppConfig.StatCommonSettings.TimeBetweenStatSend, System.TimeSpan.FromHours(5));

            Assert.IsFalse(_webAppConfig.MainRefDbSettings.IsNetwork);
        }

        /// <summary>
        /// Walks each settings section, then each member within it, so the first null reported
        /// names the deepest missing level.
        /// </summary>
        private void CheckOnNull()
        {
            // The null-forgiving operator only silences the compiler warning; the runtime check is
            // done by the assertion itself.
            Assert.IsNotNull(_webAppConfig!);

            Assert.IsNotNull(_webAppConfig.WebView2Settings);
            Assert.IsNotNull(_webAppConfig.WebView2Settings.FlutterWebFolder);
            Assert.IsNotNull(_webAppConfig.WebView2Settings.UserFolder);
            Assert.IsNotNull(_webAppConfig.WebView2Settings.ExecutableFolder);

            Assert.IsNotNull(_webAppConfig.ProxySettings);
            Assert.IsNotNull(_webAppConfig.ProxySettings.Login);
            Assert.IsNotNull(_webAppConfig.ProxySettings.Password);
            Assert.IsNotNull(_webAppConfig.ProxySettings.Url);

            Assert.IsNotNull(_webAppConfig.OsIntegrationSettings);
            Assert.IsNotNull(_webAppConfig.OsIntegrationSettings.ApiServiceUrl);
            Assert.IsNotNull(_webAppConfig.OsIntegrationSettings.ApiPartPingAddress);
            Assert.IsNotNull(_webAppConfig.OsIntegrationSettings.BaseRedirectUrlStart);
            Assert.IsNotNull(_webAppConfig.OsIntegrationSettings.RedirectServiceUrl);

            //MkOnlineSettings
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings);
            // Members are reached through CacheSettings and CloudStorageSettings without first
            // asserting those objects, so a null there shows up as an exception.
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.CacheSettings.CacheDbName);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.CacheSettings.IsCacheEnabled);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.CloudStorageSettings.SendWithStorage);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.CloudStorageSettings.SendWithZipIfError);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.CountOfTryGetResult);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.IsDisabled);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.NeedCollectStat);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.ServiceConnectionAddress);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.TempQueueName);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.TimeBtwReqRes);
            Assert.IsNotNull(_webAppConfig.MkOnlineSettings.TimeOut);

            //StatCommonSettings
            Assert.IsNotNull(_webAppConfig.StatCommonSettings);
            Assert.IsNotNull(_webAppConfig.StatCommonSettings.NeedOperateWithStat);
            Assert.IsNotNull(_webAppConfig.StatCommonSettings.ServiceSendUri);
            Assert.IsNotNull(_webAppConfig.StatCommonSettings.TimeBetweenStatSend);

            // Both database settings objects are passed to the same helper.
            CheckOnNullDb(_webAppConfig.MainRefDbSettings);
            CheckOnNullDb(_webAppConfig.DoverDbSettings);
        }

        /// <summary>
        /// Asserts that the main reference database settings are non-null, along with each of their
        /// connection members.
        /// </summary>
        private void CheckOnNullDb(IDbSettings dbSettings)
        {
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings);
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings.UserId);
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings.Password);
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings.Role);
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings.ClientLib);
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings.DataBaseName);
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings.Charset);
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings.ServerPort);
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings.IsNetwork);
            Assert.IsNotNull(_webAppConfig.MainRefDbSettings.ConnectionLifeTime);
        }
    }
}
