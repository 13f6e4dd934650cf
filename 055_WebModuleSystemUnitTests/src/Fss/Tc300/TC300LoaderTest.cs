/*
 * Feeds FSS notification XML files to the TC300 content loader, one test case per document type.
 * Each case gives the file path, the name of a static DocumentType field, and an expected
 * attachment name or null. The test opens the file, looks up the DocumentType by name through
 * reflection, and calls the loader inside a scope from BaseInitRegulation. It then asserts that
 * both parts of the returned tuple are non-null and the first is non-empty. When a name is given,
 * it also asserts that the first part contains it.
 */
using NUnit.Framework;
using System;
using System.IO;
using System.Threading.Tasks;
using Fss.Services.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Departments.FSS.DocFlow.Notification;
using WebModuleSystem.UnitTests.Base;

namespace WebModuleSystem.UnitTests.Fss.Tc300
{
    public class TC300LoaderTest : BaseInitRegulation
    {
        /// <summary>
        /// Paths are relative to the working directory; the enum name is passed as a string via
        /// nameof and resolved inside the test.
        /// </summary>
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\300.xml", nameof(DocumentType.ActDeskAudit), "акт1.pdf")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\301.xml", nameof(DocumentType.DecisionBringingResponsibilityDeskAudit), "решение 2.pdf")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\302.xml", nameof(DocumentType.RefusalBringingResponsibilityDeskAudit), "вложение_302")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\303.xml", nameof(DocumentType.RequirementDocumentsDeskAudit), "Вложение_303.zip")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\304.xml", nameof(DocumentType.DecisionReimbursementDeskAudit), "вложение_304")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\305.xml", nameof(DocumentType.ActOnSiteInspection), "вложение_305.pdf")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\306.xml", nameof(DocumentType.DecisionBringingResponsibilityOnSiteInspection), "вложение_306")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\307.xml", nameof(DocumentType.RefusalBringingResponsibilityOnSiteInspection), "вложение_307.pdf")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\308.xml", nameof(DocumentType.RequirementDocumentsOnSiteInspection), "вложение_308.pdf")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\309.xml", nameof(DocumentType.DecisionReimbursementOnSiteInspection), "вложение_309.pdf")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\310.xml", nameof(DocumentType.ClaimPaymentArrears), "недоимка.pdf")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\311.xml", nameof(DocumentType.DecisionPunishment), "взыскание-311.pdf")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\312.xml", nameof(DocumentType.ClaimReimbursement), "вложение_312.zip")]
        [TestCase(@"..\..\..\ReferentNet\WebModuleSystem\UnitTests\WebModuleSystem.UnitTests\Fss\Tc300\Data\319.xml", nameof(DocumentType.SettlementsCertificate), null)]
        [Test]
        public async Task TC300LoadSuccessful(string fileName, string enumName, string? expectedFileName)
        {
            var stream = new FileStream(fileName, FileMode.Open);

            // The async lambda binds to the Func-of-Task overload, so the scope stays open until
            // the loader's awaited call completes.
            await ScopedServiceProvider(async provider =>
            {
                // GetValue(null) reads a static field. An unknown name makes GetField return null,
                // and the next call then throws; a field of another type makes the as-cast yield
                // null.
                var documentType = typeof(ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType)
                    .GetField(enumName).GetValue(null) as ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;

                var result = await provider.GetService<IFssTC300ContentLoader>().GetContent(stream, documentType);

                Assert.IsNotNull(result.Item1);
                Assert.IsNotNull(result.Item2);

                // For example, with 300.xml the first part of the result must contain "акт1.pdf",
                // while 319.xml skips this check.
                if (!string.IsNullOrEmpty(expectedFileName))
                {
                    Assert.True(result.Item1.Contains(expectedFileName));
                }

                // Runs for every case, including those with a null expected name.
                Assert.IsNotEmpty(result.Item1);
            });
        }
    }
}
