/*
 * Checks that IPackageNameParser, resolved from the application provider, turns container file
 * names into PackageNameInfo. One test only needs a non-null result for names from several
 * departments. The other checks the parsed fields of one RPN name against fixed expected values.
 */
using EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser;
using WebModuleSystem.UnitTests.Base;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using NUnit.Framework;
using ZalneTro;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Departments;
using ZalneTro.Departments.RPN.DocFlow.Report;
using ReportTransactionType = ZalneTro.Departments.RPN.DocFlow.Report.TransactionType;

namespace WebModuleSystem.UnitTests.Regulation
{
    /// <summary>
    /// Класс тестов парсинга имени контейнера
    /// </summary>
    public class PackageNameParserTest : BaseInitSystem
    {
        /// <summary>
        /// Each name goes through Parse, and only a non-null result is required; the parsed fields
        /// are not inspected.
        /// </summary>
        [Test]
        [TestCase("RPN_9977168781997701001_rpn_8eaf85e4ce634576b300ab0f4607ab9c_04_01.zip")]
        [TestCase("STAT_62-00_JALMEVO.46410559450003_5baa8b85131544c4ac61c10b182ccd4f_4_3.zip")]
        [TestCase("FNS_1AL_1AL-LES_4630833856e6431198f1ba5a84e16743_01_10_04.zip")]
        [TestCase("FSS_tax.3103275205_tax_740b493931babf28a90a38ea9af91021_3_4.zip")]
        [TestCase("RPN_tax.7713637902771301001_rpn_b8eb40c4bfe144818d627d956a182142_4_1.zip")]
        [TestCase("RPN_tax_tax.7713637901771301001_571203cc2f854b67a2f99f4cfefedb5f_2_1.zip")]
        public void ParseTestNowError(string packageName)
        {
            Assert.IsNotNull(Parse(packageName));
        }

        [Test]
        public void ParseRpnWithCheck()
        {
            // The expected values asserted below are substrings taken verbatim from this name.
            var packageName = "RPN_9977168781997701001_rpn_8eaf85e4ce634576b300ab0f4607ab9c_04_01.zip";

            var result = Parse(packageName);
            Assert.IsNotNull(result);

            // The transaction type must resolve to the RPN report type from ZalneTro.
            Assert.AreEqual(result.TransactionType, ReportTransactionType.ReportRPN);
            Assert.AreEqual(result.SenderId, "9977168781997701001");
            Assert.AreEqual(result.ReceiverId, "rpn");
            Assert.AreEqual(result.Id, "8eaf85e4ce634576b300ab0f4607ab9c");
        }

        /// <summary>
        /// Resolves the parser from AppProvider rather than a scope, asserts that it is registered
        /// and returns its result unchanged.
        /// </summary>
        private EdoHandler.Regulations.Models.Common.PackageNameInfo Parse(string packageName)
        {
            var service = AppProvider.GetService<IPackageNameParser>();
            Assert.IsNotNull(service);
            return service.ParseName(packageName);
        }
    }
}
