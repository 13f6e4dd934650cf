/*
 * Resolves the period and report dictionaries from a provider built the way the web module
 * registers them, rooted at the test output directory. A code is turned into its name for each
 * department, and a code or department with no entry comes back unchanged. A root folder that does
 * not exist makes resolving the service throw.
 */
using System;
using System.IO;
using System.Text;
using Common.Interfaces.MkDictionary;
using Common.MkHandler;
using Config;
using Config.Interfaces;
using Config.Parts;
using Microsoft.Extensions.DependencyInjection;
using NUnit.Framework;
using ZalneTro.Departments;

namespace WebModule.Tests
{
    /// <summary>
    /// Period and report names read from the dictionary files that ship with 083, registered as the web module does.
    /// </summary>
    public class MkDictionaryTests
    {
        private ServiceProvider _provider;

        /// <summary>
        /// Runs once before any test and makes code-page encodings such as windows-1251 available
        /// on .NET, beyond the built-in Unicode ones.
        /// </summary>
        [OneTimeSetUp]
        public void RegisterCodePages() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

        /// <summary>
        /// A new provider for each test, rooted where the test's dictionary files are copied.
        /// </summary>
        [SetUp]
        public void SetUp() => _provider = Build(TestContext.CurrentContext.TestDirectory);

        [TearDown]
        public void TearDown() => _provider.Dispose();

        /// <summary>
        /// The config singleton is registered ahead of AddMkHandler, and only its root dictionary
        /// folder is set. Build only registers the services; the folder is first used when a
        /// dictionary service is resolved.
        /// </summary>
        private static ServiceProvider Build(string rootRefDir)
        {
            IWebAppConfig config = new WebAppConfig { FoldersSettings = new FolderSettings { PathToRootRefDir = rootRefDir } };
            return Services.Build(s => s.AddSingleton(config).AddMkHandler());
        }

        [Test]
        public void PeriodNameIsReadFromEachDepartmentsFile()
        {
            var periods = _provider.GetRequiredService<IMkDictionaryPeriodNames>();

            // Each department reads its own file, so the same lookup gives names of different
            // kinds, such as "5" for Rpn and "1201" for Cyrovel.
            Assert.AreEqual("прогноз платы за год", periods.GetName(DepartmentType.Rpn, "5"));
            Assert.AreEqual("за январь при реорганизации (ликвидации) организации", periods.GetName(DepartmentType.Fns, "71"));
            Assert.AreEqual("январь", periods.GetName(DepartmentType.Cyrovel, "1201"));
            Assert.AreEqual("первый квартал", periods.GetName(DepartmentType.Fss, "03"));
        }

        [Test]
        public void UnknownPeriodCodeComesBackAsGiven()
        {
            var periods = _provider.GetRequiredService<IMkDictionaryPeriodNames>();

            // "71" has a name for Fns but not for Fss, so for Fss the code itself is returned.
            Assert.AreEqual("71", periods.GetName(DepartmentType.Fss, "71"));
            Assert.AreEqual("-", periods.GetName(DepartmentType.Fns, "-"));
            Assert.AreEqual("21", periods.GetName(DepartmentType.Pfr, "21"));
        }

        [Test]
        public void ReportNameIsReadForCyrovelOnly()
        {
            var reports = _provider.GetRequiredService<IMkDictionaryReportNames>();

            Assert.AreEqual("Основные сведения о деятельности организации", reports.GetName(DepartmentType.Cyrovel, "0601009"));
            // Only Cyrovel has report names; for any other department the code comes back as it
            // was given, as it does for a Cyrovel code with no entry.
            Assert.AreEqual("0601009", reports.GetName(DepartmentType.Fns, "0601009"));
            Assert.AreEqual("0000000", reports.GetName(DepartmentType.Cyrovel, "0000000"));
        }

        [Test]
        public void PensionFundPeriodIsReadByPeriodAndKnd()
        {
            var dictionary = _provider.GetRequiredService<IMkDictionaryEx>();

            // For Pfr the period name depends on the third argument too: "06" with EFS_4FSS has a
            // name, while "06" with EFS_SZP, or with any department other than Pfr, returns "06".
            Assert.AreEqual("полугодие", dictionary.GetValue(DepartmentType.Pfr, "06", "EFS_4FSS"));
            Assert.AreEqual("06", dictionary.GetValue(DepartmentType.Pfr, "06", "EFS_SZP"));
            Assert.AreEqual("06", dictionary.GetValue(DepartmentType.Fss, "06", "EFS_4FSS"));
        }

        [Test]
        public void MissingDictionaryFolderFailsTheResolve()
        {
            // The root is a new GUID folder under temp that nobody creates. The provider is still
            // built, and the failure comes when the service is resolved.
            using var provider = Build(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")));

            Assert.Throws<DirectoryNotFoundException>(() => provider.GetRequiredService<IMkDictionaryPeriodNames>());
        }
    }
}
