/*
 * Sets up the expected containers for a statistics report document flow and checks each one with
 * the shared ContainerTest. InitTest reads from the subtype0 sample folder and fills
 * ContainersInfo with three entries: the report, the confirmation and the confirmation quittance,
 * all on one DocFlowId. Each test passes one of these transaction types. The aliases make
 * TransactionType, DocFlowType and DocumentType refer to the CYROVEL report sets rather than the
 * RPN ones.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NUnit.Framework;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.PackageDescription;
using WebModuleSystem.UnitTests.ContainerInfos;
using TransactionType = ZalneTro.Departments.CYROVEL.DocFlow.Report.TransactionType;
using DocFlowType = ZalneTro.Departments.CYROVEL.DocFlow.DocFlowType;
using DocumentType = ZalneTro.Departments.CYROVEL.DocFlow.Report.DocumentType;

namespace WebModuleSystem.UnitTests.Regulation.TestContainerParsers.StatTests
{
    class TestContainerParserStatReport : TestContainerParserCommon
    {
        /// <summary>
        /// NUnit runs this before each test, so the dictionary and all its containers are built
        /// fresh for every case.
        /// </summary>
        [SetUp]
        public override async Task InitTest()
        {
            NameOfFolder = @"Docs\StatDocs\subtype0";

            await ScopedServiceProvider(async (IServiceProvider q) =>
            {
                var packageFactory = AppProvider.GetService<IPackageFactory>();
                var documentFactory = AppProvider.GetService<IDocumentFactory>();
                // Keys use the abstract TransactionType while the values added below come from the
                // alias; a repeated key would make Add throw.
                ContainersInfo = new Dictionary<ZalneTro.Abstractions.Abstract.TransactionType, ContainerInfo>();
                // Step 4_1: jalmevo.12345678 sends the report to 99-00, with jalmevo as the system
                // sender.
                var container = new ContainerInfo()
                {
                    Name = "STAT_JALMEVO.12345678_99-00_486948a0148ac453fd0332774e6de66f_4_1.zip"
                };

                container.Package = packageFactory.Create();
                container.Package.DocFlowId = "61f045b947b6ae3c029599acc5845f0b";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.Report;
                container.Package.Sender = new Subject { Id = "jalmevo.12345678", Type = "респондент" };
                // SystemSender is set for the report and the confirmation but not for the
                // quittance, which leaves it unset there.
                container.Package.SystemSender = new Subject { Id = "jalmevo", Type = "оператор" };
                container.Package.Receiver = new Subject { Id = "99-00", Type = "органФСГС" };

                var doc = documentFactory.Create(DocumentType.Report);

                doc.IdDoc = "33904ed8edbde88a5b8ddd07d94bfdd7";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;
                doc.OriginalFileName = "0601013_006_004_12345678_2020_0402_47f975be-c2bc-4e22-9648-ca53d9a80c2f.xml";

                container.Documents.Add(doc);

                // The description document gets no OriginalFileName, unlike the report document
                // added before it.
                doc = documentFactory.Create(DocumentType.ReportDescription);

                doc.IdDoc = "8e2b4980c89639e3c7150f6dcddca6e9";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.Report, container);

                // Step 4_5: test.seltator is both sender and system sender, and it addresses
                // test.seltator.12345678.
                container = new ContainerInfo()
                {
                    Name = "STAT_99-00_TEST.SELTATOR.12345678_d5ef424daf98ef65d4e0e9da4df84e88_4_5.zip"
                };

                container.Package = packageFactory.Create();
                container.Package.DocFlowId = "61f045b947b6ae3c029599acc5845f0b";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.Confirmation;
                container.Package.Sender = new Subject { Id = "test.seltator", Type = "оператор" };
                container.Package.SystemSender = new Subject { Id = "test.seltator", Type = "оператор" };
                container.Package.Receiver = new Subject { Id = "test.seltator.12345678", Type = "респондент" };

                doc = documentFactory.Create(DocumentType.OperatorConfirmation);

                doc.IdDoc = "eedf4ef13e8a5a1688eb0ce064cc228a";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.Confirmation, container);

                // Step 4_6: the direction reverses, with the respondent answering the operator.
                container = new ContainerInfo()
                {
                    Name = "STAT_JALMEVO.12345678_99-00_458349f46abe119962467994facb32b9_4_6.zip"
                };

                container.Package = packageFactory.Create();
                container.Package.DocFlowId = "61f045b947b6ae3c029599acc5845f0b";
                container.Package.DocFlowType = DocFlowType.Report;
                container.Package.TransactionType = TransactionType.ConfirmationQuittance;
                container.Package.Sender = new Subject { Id = "test.seltator.12345678", Type = "респондент" };
                container.Package.Receiver = new Subject { Id = "test.seltator", Type = "оператор" };

                // The quittance reuses DocumentType.OperatorConfirmation and the IdDoc of the step
                // 4_5 document, so both expected documents carry identical metadata.
                doc = documentFactory.Create(DocumentType.OperatorConfirmation);

                doc.IdDoc = "eedf4ef13e8a5a1688eb0ce064cc228a";
                doc.ContentType = "xml";
                doc.IsDocCompress = false;
                doc.IsDocEncrypted = false;

                container.Documents.Add(doc);

                ContainersInfo.Add(TransactionType.ConfirmationQuittance, container);

            });

         
        }

        /// <summary>
        /// The numeric suffixes 01_01, 04_05 and 04_06 label the steps; only the last two match the
        /// _4_n ending of their zip names.
        /// </summary>
        [Test]
        public async Task StatTestReport_01_01()
        {
            await ContainerTest(TransactionType.Report);
        }

        [Test]
        public async Task StatTestConfirmation_04_05()
        {
            await ContainerTest(TransactionType.Confirmation);
        }

        [Test]
        public async Task StatTestConfirmationQuittance_04_06()
        {
            await ContainerTest(TransactionType.ConfirmationQuittance);
        }

    }
}
